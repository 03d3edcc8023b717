using System;

namespace Galvira.FinModel
{
	/// <summary>The names of the views (tab and header labels).</summary>
	public static class ViewName
	{
		/// <summary>The label of a view as the user sees it.</summary>
		/// <param name="nViewID">The view</param>
		public static string GetViewDisplayName(ViewID nViewID)
		{
			// The text key is "ViewName_" followed by the internal name, so a combined view uses
			// its first flag's label.
			return Txt.Get("ViewName_" + GetViewName(nViewID));
		}


		/// <summary>The view's internal name (its first flag's name, e.g. "Statement", "Payees").</summary>
		/// <param name="nViewID">The view</param>
		public static string GetViewName(ViewID nViewID)
		{
			switch (nViewID)
			{
				case ViewID.Statement: return "Statement";
				case ViewID.Payments: return "Payments";
				case ViewID.StandingOrders: return "StandingOrders";
				case ViewID.Checks: return "Checks";
				case ViewID.Portfolio: return "Portfolio";
				case ViewID.PortfolioTxns: return "PortfolioTxns";
				case ViewID.Assets: return "Assets";
				case ViewID.Files: return "Files";
				case ViewID.NavAccounts_V0: return "Account";
				case ViewID.NavPayees_V0: return "Payees";
				case ViewID.NavPayers_V0: return "Payers";
				case ViewID.NavInvoices_V0: return "Invoices";
				case ViewID.NavMandates_V0: return "Mandates";
				case ViewID.NavContacts_V0: return "Contacts";
				case ViewID.NavOutbox_V0: return "Outbox";
				case ViewID.ListAccounts_V0: return "Accts";
				case ViewID.NavExchangeRates_V0: return "ExchangeRates";
				case ViewID.NavCategories_V0: return "Categories";
				case ViewID.NavCategoryTotals_V0: return "Totals";
				case ViewID.Welcome_V0: return "Welcome";
				case ViewID.Search_V0: return "Search";
			}
			// A combination takes the name of its lowest single flag. The check nFlag != nViewID
			// stops a call from recursing on the same value.
			foreach (ViewID nFlag in Enum.GetValues(typeof(ViewID)))
			{
				// Only single-bit flags pass x & (x - 1) == 0, so NavigationLists_V0 is never
				// picked. Enum.GetValues sorts by value, so 0x401 (Payees | Statement) gives
				// "Statement".
				if (nFlag != ViewID.None && nFlag != nViewID && (nViewID & nFlag) == nFlag && ((int)nFlag & ((int)nFlag - 1)) == 0)
				{
					return GetViewName(nFlag);
				}
			}
			// None and unnamed bits end here.
			return nViewID.ToString();
		}
	}
}
