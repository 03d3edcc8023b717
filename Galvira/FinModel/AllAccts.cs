using System;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>The "all accounts" card of the sidebar: every shown account and their total.</summary>
	public class AllAccts : AcctChoice
	{
		/// <summary>The choice of all accounts of the model.</summary>
		internal AllAccts(Model aModel)
		{
			m_aModel = aModel;
			m_aParent = aModel.Accts;
		}


		/// <summary>All accounts.</summary>
		public override AcctChoiceType ChoiceType
		{
			get { return AcctChoiceType.All; }
		}


		/// <summary>"All accounts".</summary>
		public override string ListPrimaryText
		{
			get { return Txt.Get("AllAccts_Name"); }
		}


		/// <summary>How many accounts are shown.</summary>
		public override string ListSecondaryText
		{
			get { return Txt.Format("AcctGroup_AcctCount", GetChosenAccts().Length); }
		}


		/// <summary>The total of every account that counts towards totals.</summary>
		public decimal DecValue
		{
			get
			{
				string sCurrency;
				return SumBalances(Model, GetChosenAccts(), out sCurrency);
			}
		}


		/// <summary>The currency of <see cref="DecValue"/>.</summary>
		public string CurrencyCode
		{
			get
			{
				string sCurrency;
				SumBalances(Model, GetChosenAccts(), out sCurrency);
				return sCurrency;
			}
		}


		/// <summary>True when no account counts towards totals.</summary>
		public bool ExcludeFromTotals
		{
			get
			{
				Acct[] vAccts = GetChosenAccts();
				return vAccts.Length > 0 && vAccts.All(a => a.ExcludeFromTotals);
			}
		}


		/// <summary>A line per further currency: the total of the accounts in that currency which the exchange rates cannot convert.</summary>
		public override AcctSummaryItems GetSummaryItems()
		{
			AcctSummaryItems vItems = new AcctSummaryItems();
			string sCurrency;
			Acct[] vAccts = GetChosenAccts().Where(a => (a.Flags & AcctFlags.ExcludedFromSum) == 0).ToArray();
			SumBalances(Model, vAccts, out sCurrency);
			foreach (IGrouping<string, Acct> vOther in vAccts.Where(a => a.CurrencyCode != sCurrency).GroupBy(a => a.CurrencyCode))
			{
				if (ExchangeRate.Convert(Model, 1, vOther.Key, sCurrency).HasValue)
				{
					continue;
				}
				decimal dSum = vOther.Sum(a => a.Balance);
				vItems.Add(new AcctSummaryItem(vOther.Key, ModelAmount.FormatBalance(dSum, vOther.Key), null, (dSum < 0) ? AcctSummaryFlags.Negative : AcctSummaryFlags.None));
			}
			return vItems;
		}


		/// <summary>Every shown (not hidden) account.</summary>
		internal override Acct[] GetChosenAccts()
		{
			return Model.Accts.GetAccts(AcctTypes.All, false, true, AcctFlags.Visible);
		}
	}
}
