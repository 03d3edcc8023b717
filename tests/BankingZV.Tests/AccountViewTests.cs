using System;
using System.Linq;
using Galvira.BankingViews;
using Galvira.FinModel;
using Xunit;
using Xunit.Abstractions;

namespace BankingZV.Tests
{
	/// <summary>
	/// Issue 7: the account tabs of the banking window, driven through the window (BankingHost) and the console's
	/// commands as a user would; then the rules the views rest on (balances, filters, quick search).
	/// </summary>
	public class AccountViewTests
	{
		readonly ITestOutputHelper m_aOut;
		public AccountViewTests(ITestOutputHelper aOut) { m_aOut = aOut; }

		/// <summary>The statement form's answers: date, name, purpose, amount, then OK.</summary>
		static string[] _Entry(string sDate, string sName, string sPurpose, string sAmount)
			=> new[] { "type \"Date:\" " + sDate, "type \"Name:\" \"" + sName + "\"", "type \"Purpose:\" \"" + sPurpose + "\"", "type \"Amount:\" " + sAmount, "click OK" };

		static BankingHost _CheckingWithTwoEntries(out Acct aAcct)
		{
			var aHost = BankingHost.Open();
			aAcct = aHost.AddOfflineAcct("Checking", 1000m);
			aHost.OpenAcct(aAcct, ViewID.Statement);
			aHost.Answer(_Entry("2026-01-15", "Employer Ltd", "Salary January", "2000").Concat(_Entry("2026-01-20", "Landlord", "Rent", "-800")).ToArray());
			aHost.Run("click \"New Entry…\"", "click \"New Entry…\"");
			return aHost;
		}

		[Fact]
		public void Statement_NewEntries_ListWithRunningBalanceAndStatusTexts_AndAreKeptInTheWallet()
		{
			using BankingHost aHost = _CheckingWithTwoEntries(out Acct aAcct);
			string sShown = aHost.Run("show");
			m_aOut.WriteLine(sShown);

			Assert.Contains("01/15/2026 | Employer Ltd | Salary January | Category: No category | 2,000.00 | 3,000.00", sShown.Replace("15/01/2026", "01/15/2026"));
			Assert.Contains("| Landlord | Rent | Category: No category | -800.00 | 2,200.00", sShown);
			Assert.Contains("NSTextView \"Balance 2,200.00 EUR\"", sShown);
			Assert.Contains("NSTextView \"Opening balance 1,000.00 EUR\"", sShown);
			Assert.Equal(2200m, aAcct.Balance);

			// the wallet keeps them
			Acct aAgain = aHost.ReopenModel().Accts.GetAccts(AcctTypes.All, true, true).Single();
			Assert.Equal(new[] { 3000m, 2200m }, new AcctStmtView(aAgain).GetObjects().Select(e => e.BookBalance));
		}

		[Fact]
		public void Statement_FlagCategoryAndFilter_ThroughTheWindow()
		{
			using BankingHost aHost = _CheckingWithTwoEntries(out Acct aAcct);

			// a flag from the context menu of the selected row
			aHost.Answer("pick Red");
			aHost.Run("select ModelTableView 1", "click \"More actions\"");
			// a category through the entry's form (double-click → show; the context menu's Edit edits)
			aHost.Answer("pick Edit…", "type \"Category:\" Housing", "click OK");
			aHost.Run("click \"More actions\"");
			var aView = new AcctStmtView(aAcct);
			AcctStmtEntry aRent = aView.GetObjects().Single(e => e.Name == "Landlord");
			Assert.Equal(AcctStmtEntryFlag.Red, aRent.Flag);
			Assert.Equal("Housing", aRent.UserCategory);

			// the preset "Money in" from the filter menu, then no filter
			aHost.Answer("pick \"Money in\"");
			string sShown = aHost.Run("rightclick \"Choose Filter\"", "show");
			Assert.Contains("ModelTableView (1 rows)", sShown);
			Assert.Contains("Employer Ltd", sShown);
			aHost.Answer("pick \"No Filter\"");
			sShown = aHost.Run("rightclick \"Choose Filter\"", "show");
			Assert.Contains("ModelTableView (2 rows)", sShown);

			m_aOut.WriteLine(sShown);
		}

		[Fact]
		public void Payments_NewPayment_WaitsInTheOutbox()
		{
			using var aHost = BankingHost.Open();
			Acct aAcct = aHost.AddOfflineAcct("Checking", 500m);
			aHost.OpenAcct(aAcct, ViewID.Payments);
			aHost.Answer("type \"Name:\" \"Power Co\"", "type \"IBAN:\" DE02120300000000202051", "type \"Purpose:\" \"Bill 42\"", "type \"Amount:\" 55.20", "click OK");
			string sShown = aHost.Run("click \"New Payment…\"", "show");
			m_aOut.WriteLine(sShown);

			Assert.Contains("| Power Co | DE02120300000000202051 | Bill 42 | Category: No category | -55.20", sShown);
			Assert.Contains("Total -55.20 EUR", sShown);
			OutboxOrder aOrder = ModelViewFactory.CreateModelView<OutboxView>(ViewID.Outbox, null, aHost.Model).GetObjects().Single();
			Assert.Equal((OutboxOrderType.Paymt, "Power Co", -55.20m), (aOrder.OrderType, aOrder.Name, aOrder.Amount));
			Assert.Equal(500m, aAcct.Balance);	// booked only when the bank books it
		}

		[Fact]
		public void StandingOrders_NewStandingOrder_IsListedAndWaitsInTheOutbox()
		{
			using var aHost = BankingHost.Open();
			Acct aAcct = aHost.AddOfflineAcct("Checking", 500m);
			aHost.OpenAcct(aAcct, ViewID.StandingOrders);
			aHost.Answer("type \"Name:\" \"Gym\"", "type \"IBAN:\" DE02120300000000202051", "type \"Purpose:\" Membership", "type \"Amount:\" 30", "type \"Every (months):\" 1", "click OK");
			string sShown = aHost.Run("click \"New Standing Order…\"", "show");
			m_aOut.WriteLine(sShown);

			Assert.Contains("Gym", sShown);
			Assert.Contains("-30.00 EUR", sShown);
			AcctSto aSto = new AcctStosView(aAcct).GetObjects().Single();
			Assert.True(aSto.IsInOutbox);
			Assert.Equal(OutboxOrderType.Sto, ModelViewFactory.CreateModelView<OutboxView>(ViewID.Outbox, null, aHost.Model).GetObjects().Single().OrderType);
		}

		[Fact]
		public void Rules_BalanceOpeningBalanceFiltersAndSearch()
		{
			using BankingHost aHost = _CheckingWithTwoEntries(out Acct aAcct);
			var aView = new AcctStmtView(aAcct);
			int nChanged = 0;
			aView.Changed += (s, e) => nChanged++;

			Assert.Equal((1000m, 2200m), (aView.OpeningBalanceValue, aView.StatusValue));
			Assert.Equal("2", aView.BadgeText);	// not yet read

			// filters: text, amount range, dates, flag; presets; clearing
			aView.Filter = new AcctStmtFilter(aHost.Model) { Text = "rent" };
			Assert.Equal(new[] { "Landlord" }, aView.GetObjects().Select(e => e.Name));
			aView.Filter = new AcctStmtFilter(aHost.Model) { MinAmount = -1000m, MaxAmount = -1m };
			Assert.Equal(new[] { "Landlord" }, aView.GetObjects().Select(e => e.Name));
			aView.Filter = new AcctStmtFilter(aHost.Model) { FromDate = new DateTime(2026, 1, 1), ToDate = new DateTime(2026, 1, 16) };
			Assert.Equal(new[] { "Employer Ltd" }, aView.GetObjects().Select(e => e.Name));
			aView.Filter = aHost.Model.Filters.PresetFilters.Single(f => f.FilterName == "Money out").Clone();
			Assert.Equal(new[] { "Landlord" }, aView.GetObjects().Select(e => e.Name));
			Assert.Equal(5, aHost.Model.Filters.PresetFilters.Select(f => f.OID).Distinct().Count());	// the filter menu tells them apart by OID
			aView.ClearFilter();
			Assert.Equal(2, aView.GetObjects().Length);
			Assert.Equal(2200m, aView.StatusValue);	// the balance does not depend on the filter

			// quick search: any text cell, or an amount by value
			aView.QuickSearch("salary", true);
			Assert.Equal(new[] { "Employer Ltd" }, aView.GetObjects().Select(e => e.Name));
			aView.QuickSearch("800", true);
			Assert.Equal(new[] { "Landlord" }, aView.GetObjects().Select(e => e.Name));
			aView.QuickSearch(null, true);

			// an earlier entry moves the running balance of the later ones; deleting gives it back
			aHost.Answer(_Entry("2026-01-01", "Shop", "Groceries", "-100"));
			aHost.Run("click \"New Entry…\"");
			Assert.Equal(new[] { 900m, 2900m, 2100m }, aView.GetObjects().Select(e => e.BookBalance));
			Assert.True(nChanged > 0);
			AcctStmtEntry.Delete(aView.GetObjects().Where(e => e.Name == "Shop").ToArray());
			Assert.Equal(new[] { 3000m, 2200m }, aView.GetObjects().Select(e => e.BookBalance));
		}
	}
}
