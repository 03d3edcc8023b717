using System;

namespace Galvira.FinModel
{
	/// <summary>
	/// The views of the banking window, as flags. The low byte holds the tabs of the selected account(s);
	/// each list of the detail area has its own bit. The names without suffix are the ones the views use,
	/// the *_V0 names the ones the detail area and the navigator use; the pairs have the same value.
	/// </summary>
	[Flags]
	public enum ViewID
	{
		/// <summary>No view</summary>
		None = 0,

		/// <summary>Account tab: the statement (booked entries)</summary>
		Statement = 0x1,
		/// <summary>Account tab: payments entered for the account</summary>
		Payments = 0x2,
		/// <summary>Account tab: standing orders</summary>
		StandingOrders = 0x4,
		/// <summary>Account tab: paychecks</summary>
		Checks = 0x8,
		/// <summary>Account tab: portfolio (depot positions)</summary>
		Portfolio = 0x10,
		/// <summary>Account tab: portfolio transactions</summary>
		PortfolioTxns = 0x20,
		/// <summary>Account tab: assets</summary>
		Assets = 0x40,
		/// <summary>Account tab: files kept with the account</summary>
		Files = 0x80,

		/// <summary>Every account tab: the tab bar of the selected account(s) (the detail area shows its tab container for these)</summary>
		NavigationLists_V0 = Statement | Payments | StandingOrders | Checks | Portfolio | PortfolioTxns | Assets | Files,
		/// <summary>The selected account(s) in their tab bar, on the last used tab</summary>
		NavAccounts_V0 = 0x100,
		/// <summary>The account tab bar, with the tab the flags name</summary>
		NavListAccounts_V0 = 0x200,
		/// <summary>The list of payees</summary>
		NavPayees_V0 = 0x400,
		/// <summary>The list of payers</summary>
		NavPayers_V0 = 0x800,
		/// <summary>The list of invoices</summary>
		NavInvoices_V0 = 0x1000,
		/// <summary>The list of mandates</summary>
		NavMandates_V0 = 0x2000,
		/// <summary>The list of bank contacts</summary>
		NavContacts_V0 = 0x4000,
		/// <summary>The outbox (orders waiting to be sent)</summary>
		NavOutbox_V0 = 0x8000,
		/// <summary>The list of accounts</summary>
		ListAccounts_V0 = 0x10000,
		/// <summary>The list of exchange rates</summary>
		NavExchangeRates_V0 = 0x20000,
		/// <summary>The category tree</summary>
		NavCategories_V0 = 0x40000,
		/// <summary>The category totals</summary>
		NavCategoryTotals_V0 = 0x80000,
		/// <summary>The welcome view</summary>
		Welcome_V0 = 0x100000,
		/// <summary>The search results</summary>
		Search_V0 = 0x200000,

		/// <summary>Same as <see cref="Checks"/></summary>
		PayChecks = Checks,
		/// <summary>Same as <see cref="Statement"/></summary>
		Statements = Statement,
		/// <summary>The selected account(s) (same as <see cref="NavAccounts_V0"/>)</summary>
		Account = NavAccounts_V0,
		/// <summary>The overview of all accounts (same as <see cref="NavAccounts_V0"/>)</summary>
		Overview = NavAccounts_V0,
		/// <summary>Same as <see cref="NavPayees_V0"/></summary>
		Payees = NavPayees_V0,
		/// <summary>Same as <see cref="NavPayers_V0"/></summary>
		PayersView = NavPayers_V0,
		/// <summary>Same as <see cref="NavInvoices_V0"/></summary>
		InvoicesView = NavInvoices_V0,
		/// <summary>Same as <see cref="NavMandates_V0"/></summary>
		Mandates = NavMandates_V0,
		/// <summary>Same as <see cref="NavOutbox_V0"/></summary>
		Outbox = NavOutbox_V0,
		/// <summary>Same as <see cref="ListAccounts_V0"/></summary>
		Accts = ListAccounts_V0,
		/// <summary>Same as <see cref="NavExchangeRates_V0"/></summary>
		ExchangeRates = NavExchangeRates_V0,
		/// <summary>Same as <see cref="NavCategories_V0"/></summary>
		Categories = NavCategories_V0,
		/// <summary>Same as <see cref="NavCategoryTotals_V0"/></summary>
		Totals = NavCategoryTotals_V0,
		/// <summary>Same as <see cref="Welcome_V0"/></summary>
		WelcomeView = Welcome_V0,
		/// <summary>Same as <see cref="Search_V0"/></summary>
		SearchResults = Search_V0
	}
}
