using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>
	/// The accounts and groups in list order, for editing the grouping: first the accounts outside any group,
	/// then each group followed by its accounts (hidden accounts too).
	/// </summary>
	public class AcctChoices
	{
		private readonly Model m_aModel;
		private List<AcctChoice> m_vChoices;


		/// <summary>The model's accounts and groups, in list order.</summary>
		/// <param name="aModel">The model</param>
		public AcctChoices(Model aModel)
		{
			m_aModel = aModel;
			m_vChoices = Build(aModel, true);
		}


		/// <summary>How many rows the list has.</summary>
		public int Count
		{
			get { return m_vChoices.Count; }
		}


		/// <summary>The row at an index.</summary>
		/// <param name="nIndex">Row index</param>
		public AcctChoice GetAcctChoice(int nIndex)
		{
			return (nIndex >= 0 && nIndex < m_vChoices.Count) ? m_vChoices[nIndex] : null;
		}


		/// <summary>The row index of an account or group (-1 if it is not in the list).</summary>
		/// <param name="aChoice">Account or group</param>
		public int PositionOf(AcctChoice aChoice)
		{
			return m_vChoices.IndexOf(aChoice);
		}


		/// <summary>True for rows that can be dragged: accounts and groups.</summary>
		/// <param name="aChoice">The row</param>
		public bool CanDragAcctChoice(AcctChoice aChoice)
		{
			return aChoice is Acct || aChoice is AcctGroup;
		}


		/// <summary>Moves an account to a row: it joins the group whose rows it lands in (none above the first group) and takes that place in the order; the model is saved.</summary>
		/// <param name="aAcct">The account</param>
		/// <param name="nPosition">Target row (clamped to the list)</param>
		public void MoveAcctChoice(Acct aAcct, int nPosition)
		{
			if (aAcct == null || !m_vChoices.Remove(aAcct))
			{
				return;
			}
			nPosition = Math.Max(0, Math.Min(nPosition, m_vChoices.Count));
			m_vChoices.Insert(nPosition, aAcct);

			long nGroupOID = 0;
			for (int i = nPosition - 1; i >= 0; i--)
			{
				if (m_vChoices[i] is AcctGroup)
				{
					nGroupOID = m_vChoices[i].OID;
					break;
				}
			}

			m_aModel.BeginChange();
			aAcct.m_nGroupOID = nGroupOID;
			List<Acct> vOrder = m_vChoices.OfType<Acct>().ToList();
			m_aModel.Data.Accts.Clear();
			m_aModel.Data.Accts.AddRange(vOrder);
			m_aModel.OnModified();
			m_aModel.EndChange();
			m_vChoices = Build(m_aModel, true);
		}


		/// <summary>The rows: accounts outside groups, then each group with its accounts (collapsed groups without them unless fAll).</summary>
		internal static List<AcctChoice> Build(Model aModel, bool fAll)
		{
			List<AcctChoice> vChoices = new List<AcctChoice>();
			Func<Acct, bool> fShown = a => fAll || (a.Flags & AcctFlags.Excluded) == 0;
			HashSet<long> vGroupOIDs = new HashSet<long>(aModel.Data.Groups.Select(g => g.OID));
			vChoices.AddRange(aModel.Data.Accts.Where(a => !vGroupOIDs.Contains(a.GroupOID) && fShown(a)));
			foreach (AcctGroup aGroup in aModel.Data.Groups)
			{
				vChoices.Add(aGroup);
				if (fAll || !aGroup.IsCollapsed)
				{
					vChoices.AddRange(aModel.Data.Accts.Where(a => a.GroupOID == aGroup.OID && fShown(a)));
				}
			}
			return vChoices;
		}
	}
}
