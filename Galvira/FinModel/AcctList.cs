using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>The model's accounts (Model.Accts), in their sidebar order.</summary>
	public class AcctList : ModelObject
	{
		/// <summary>The accounts of the model.</summary>
		internal AcctList(Model aModel)
		{
			m_aModel = aModel;
		}


		/// <summary>How many accounts the model holds (hidden ones too).</summary>
		public int Count
		{
			get { return Model.Data.Accts.Count; }
		}


		/// <summary>The model's accounts of the given types.</summary>
		/// <param name="nTypes">Offline, online or all</param>
		/// <param name="fIncludeHidden">True to include hidden accounts (unless nFlags asks for Visible)</param>
		/// <param name="fInListOrder">True for the sidebar order, false sorted by name</param>
		/// <param name="nFlags">Visible: only accounts that are not hidden; ExcludedFromSum/OffDuty: only accounts with that flag</param>
		public Acct[] GetAccts(AcctTypes nTypes, bool fIncludeHidden, bool fInListOrder, AcctFlags nFlags = AcctFlags.None)
		{
			IEnumerable<Acct> vAccts = Model.Data.Accts.Where(a => (a.IsOnlineAccount ? (nTypes & AcctTypes.Online) != 0 : (nTypes & AcctTypes.Offline) != 0));
			if (!fIncludeHidden || (nFlags & AcctFlags.Visible) != 0)
			{
				vAccts = vAccts.Where(a => (a.Flags & AcctFlags.Excluded) == 0);
			}
			AcctFlags nRequired = nFlags & ~AcctFlags.Visible;
			if (nRequired != AcctFlags.None)
			{
				vAccts = vAccts.Where(a => (a.Flags & nRequired) == nRequired);
			}
			List<Acct> vResult = vAccts.ToList();
			if (!fInListOrder)
			{
				vResult.Sort();
			}
			return vResult.ToArray();
		}


		/// <summary>The account a new payment of the kind should use: the given one when it can, else the first shown account.</summary>
		/// <param name="nType">Credit transfer or direct debit</param>
		/// <param name="aPreferred">The account selected now (may be null)</param>
		public Acct ChooseDefaultPaymtAcct(PaymtType nType, Acct aPreferred)
		{
			if (aPreferred != null && aPreferred.Model == Model)
			{
				return aPreferred;
			}
			return GetAccts(AcctTypes.All, false, true).FirstOrDefault();
		}


		/// <summary>Deletes an account with everything it holds and its orders in the outbox.</summary>
		/// <param name="aAcct">The account</param>
		public void Remove(Acct aAcct)
		{
			if (aAcct == null || !Model.Data.Accts.Contains(aAcct))
			{
				return;
			}
			Model.BeginChange();
			Model.Data.Accts.Remove(aAcct);
			Model.Data.Outbox.RemoveAll(o => o.AcctOID == aAcct.OID);
			aAcct.m_aParent = null;
			Model.OnModified();
			Model.EndChange();
			Model.ProduceNotifications();
		}


		/// <summary>The account with the id (null if none).</summary>
		internal Acct Find(long nOID)
		{
			return Model.Data.Accts.FirstOrDefault(a => a.OID == nOID);
		}


		/// <summary>Puts the account after the others of its group (the list order inside a group).</summary>
		internal void MoveToGroupEnd(Acct aAcct)
		{
			List<Acct> vAccts = Model.Data.Accts;
			if (vAccts.Remove(aAcct))
			{
				vAccts.Add(aAcct);
			}
		}


		/// <summary>The list always belongs to the model.</summary>
		internal override bool IsAttached
		{
			get { return true; }
		}
	}
}
