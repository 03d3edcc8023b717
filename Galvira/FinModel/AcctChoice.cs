using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>
	/// What the sidebar offers to select: one account, a group, all accounts, or a set of selected accounts.
	/// The account views show the accounts of the selected choice.
	/// </summary>
	public abstract class AcctChoice : ModelObject
	{
		/// <summary>The kind of choice.</summary>
		public abstract AcctChoiceType ChoiceType { get; }

		/// <summary>The first line of the sidebar card (the name).</summary>
		public abstract string ListPrimaryText { get; }

		/// <summary>The second line of the sidebar card.</summary>
		public abstract string ListSecondaryText { get; }

		/// <summary>True when the divider below the sidebar row is indented (a row inside a group).</summary>
		public virtual bool IndentedDivider
		{
			get { return false; }
		}


		/// <summary>The extra lines of the sidebar card (label and value).</summary>
		public virtual AcctSummaryItems GetSummaryItems()
		{
			return new AcctSummaryItems();
		}


		/// <summary>The accounts this choice stands for (hidden accounts only when chosen alone).</summary>
		internal abstract Acct[] GetChosenAccts();


		/// <summary>The total of the accounts that count towards totals, in the currency most of the accounts have (others converted with the model's exchange rates where one is known).</summary>
		internal static decimal SumBalances(Model aModel, IEnumerable<Acct> vAccts, out string sCurrency)
		{
			List<Acct> vCounted = vAccts.Where(a => (a.Flags & (AcctFlags.ExcludedFromSum | AcctFlags.Excluded)) == 0).ToList();
			sCurrency = vAccts.GroupBy(a => a.CurrencyCode).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault() ?? Acct.DEFAULTCURRENCY;
			decimal dSum = 0;
			foreach (Acct aAcct in vCounted)
			{
				decimal dBalance = aAcct.Balance;
				if (aAcct.CurrencyCode == sCurrency)
				{
					dSum += dBalance;
				}
				else
				{
					decimal? dConverted = ExchangeRate.Convert(aModel, dBalance, aAcct.CurrencyCode, sCurrency);
					if (dConverted.HasValue)
					{
						dSum += dConverted.Value;
					}
				}
			}
			return dSum;
		}
	}
}
