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
			/// <summary>An object put into an account's list the way the online layer's receive does (list, then Attach).</summary>
		static T _Put<T>(Acct aAcct, string sList, Action<T> fnSet) where T : ModelObject
		{
			const System.Reflection.BindingFlags nFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			T aObject = (T)Activator.CreateInstance(typeof(T), true);
			fnSet(aObject);
			((System.Collections.IList)typeof(Acct).GetField(sList, nFlags).GetValue(aAcct)).Add(aObject);
			typeof(ModelObject).GetMethod("Attach", nFlags).Invoke(aObject, new object[] { aAcct.Model, aAcct });
			return aObject;
		}

		/// <summary>A banking window with anna's bank contact on a copy of the sample bank (her giro has a paycheck, her depot two positions).</summary>
		static BankingHost _WithAnna()
		{
			string sBank = TestHost.NewFolder();
			foreach (string sFile in System.IO.Directory.GetFiles(System.IO.Path.Combine(AppContext.BaseDirectory, "BankSample"), "*.json")) {
				System.IO.File.Copy(sFile, System.IO.Path.Combine(sBank, System.IO.Path.GetFileName(sFile)));
			}
			Galvira.AppBase.App.Singleton.Settings.SetValue(OnlineBanking.SETTING_BANKFOLDER, sBank);
			BankingHost aHost = BankingHost.Open();
			aHost.Answer("type \"Bank code:\" 10020030", "type Login: anna", "type PIN: 12345", "click Add");
			aHost.Run("menu \"Account/New Bank Contact…\"", "wait");
			return aHost;
		}

		static Acct _Acct(BankingHost aHost, string sName) => aHost.Model.Accts.GetAccts(AcctTypes.All, true, true).Single(a => a.AcctName == sName);

		[Fact]
		public void PayChecks_FromTheBank_ListedAndShownInTheirForm()
		{
			using BankingHost aHost = _WithAnna();
			aHost.OpenAcct(_Acct(aHost, "Girokonto"), ViewID.Checks);
			aHost.Answer("show", "click Close");
			string sShown = aHost.Run("show", "open ModelTableView 0");
			m_aOut.WriteLine(sShown);

			Assert.Contains("Becker Consulting | 4,870.00 | 3,150.00", sShown);
			Assert.Contains("modal window \"Paycheck\"", sShown);
			Assert.Contains("TextField \"Employer:\"", sShown);
			Assert.Contains("TextField \"Becker Consulting\"", sShown);
			Assert.Contains("TextField \"3,150.00\"", sShown);
		}

		[Fact]
		public void Portfolio_FromTheBank_TotalsHistoryDaysChartAndPositionForm()
		{
			using BankingHost aHost = _WithAnna();
			Acct aDepot = _Acct(aHost, "Depot");
			aHost.OpenAcct(aDepot, ViewID.Portfolio);
			ViewSettings.PortfolioChartHistoryDays = 90;
			aHost.Answer("pick \"30 days\"");
			aHost.Run("rightclick \"Last 90 days\"");
			aHost.Answer("show", "click Close");
			string sShown = aHost.Run("show", "open ModelTableView 0");
			m_aOut.WriteLine(sShown);

			Assert.Contains("Apple Inc. | US0378331005 | 15", sShown);
			Assert.Contains("Portfolio value 15,890.35 EUR", sShown);	// 120 × 104.32 EUR + 15 × 243.50 USD at 1.0832
			Assert.Contains("Gain 3,545.74 EUR", sShown);
			Assert.Equal(30, ViewSettings.PortfolioChartHistoryDays);
			Assert.Contains("Last 30 days", sShown);
			Assert.Contains("modal window \"Position\"", sShown);
			Assert.Contains("TextField \"Purchase Price:\"", sShown);

			// the chart: the depot's value from 30 days ago to today, in the account's currency
			var aChart = new Galvira.BankingForms.BankingCharts().CreatePortfolioChart(new[] { aDepot }, "EUR");
			Assert.Equal(15890.35m, aChart.Series.Single().Points.Last().Value);
			Assert.Equal(DateTime.Today.AddDays(-30), aChart.Series.Single().Points.First().Date);
		}

		[Fact]
		public void AssetsAndPortfolioTxns_ListWhatTheModelHolds_AndAnAssetIsEdited()
		{
			using var aHost = BankingHost.Open();
			Acct aAcct = aHost.AddOfflineAcct("Holdings", 0m);
			_Put<AcctAsset>(aAcct, "m_vAssets", a => { a.Name = "Flat Elm Street"; a.Date = new DateTime(2026, 6, 1); a.Value = 250000m; a.Currency = "EUR"; });
			_Put<AcctPortfTxn>(aAcct, "m_vPortfTxns", t => { t.Date = new DateTime(2026, 3, 2); t.Name = "Apple Inc."; t.ISIN = "US0378331005"; t.Quantity = 15m; t.Price = 180m; t.Currency = "USD"; });
			aHost.OpenAcct(aAcct, ViewID.Assets);
			aHost.Answer("pick Edit…", "type \"Value:\" 260000", "click OK");
			string sShown = aHost.Run("show", "select ModelTableView 0", "click \"More actions\"", "show");
			m_aOut.WriteLine(sShown);
			Assert.Contains("Flat Elm Street | 06/01/2026 | 250,000.00", sShown.Replace("01/06/2026", "06/01/2026"));
			Assert.Equal(260000m, new AcctAssetsView(aAcct).StatusValue);
			Assert.Contains("260,000.00 EUR", sShown);

			aHost.OpenAcct(aAcct, ViewID.PortfolioTxns);
			aHost.Answer("show", "click Close");
			sShown = aHost.Run("show", "open ModelTableView 0");
			Assert.Contains("Apple Inc. | US0378331005 | 15", sShown);
			Assert.Contains("modal window \"Depot Transaction\"", sShown);
			Assert.Contains("TextField \"2,700.00\"", sShown);	// its value
		}

		[Fact]
		public void Files_AddedPreviewedExportedAndKeptInTheWallet()
		{
			string sFolder = TestHost.NewFolder();
			string sPdf = System.IO.Path.Combine(sFolder, "statement.pdf"), sText = System.IO.Path.Combine(sFolder, "notes.txt");
			System.IO.File.WriteAllText(sPdf, "%PDF-1.4\n%%EOF\n");
			System.IO.File.WriteAllText(sText, "hello notes");
			string sOut = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(sFolder, "out")).FullName;
			using var aHost = BankingHost.Open();
			Acct aAcct = aHost.AddOfflineAcct("Checking", 0m);
			aHost.OpenAcct(aAcct, ViewID.Files);

			// add: the open panel, then the file's form (its title)
			aHost.Answer("choose " + sPdf, "type \"File Title:\" \"Statement May\"", "click OK", "choose " + sText, "click OK");
			string sShown = aHost.Run("click \"Add Document…\"", "click \"Add Document…\"", "show");
			m_aOut.WriteLine(sShown);
			Assert.Contains("Statement May | statement.pdf", sShown);
			Assert.Equal("2", new AcctFilesView(aAcct).BadgeText);

			// preview: the PDF in the document viewer (read now), whose Export writes it out
			aHost.Answer("choose " + System.IO.Path.Combine(sOut, "viewer.pdf"));
			sShown = aHost.Run("open ModelTableView 0", "show", "click Export", "close");
			Assert.Contains("window \"statement.pdf\" (DocumentViewWindow)", sShown);
			Assert.Contains("PdfView", sShown);
			Assert.Equal("1", new AcctFilesView(aAcct).BadgeText);
			Assert.Equal("%PDF-1.4\n%%EOF\n", System.IO.File.ReadAllText(System.IO.Path.Combine(sOut, "viewer.pdf")));

			// export of one file (save panel) and of several (ExportFilesPanel into a folder)
			aHost.Answer("pick Export…", "choose " + System.IO.Path.Combine(sOut, "one.txt"));
			aHost.Run("rightclick ModelTableView 1");
			Assert.Equal("hello notes", System.IO.File.ReadAllText(System.IO.Path.Combine(sOut, "one.txt")));
			string sAll = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(sOut, "all")).FullName;
			aHost.Answer("type Folder: " + sAll, "click OK");
			var vAll = new ModelObjectList();
			foreach (AcctFile aFile in new AcctFilesView(aAcct).GetObjects()) vAll.Add(aFile);
			Galvira.BankingForms.ExportFilesPanel.ExportFiles(aHost.Controller, vAll);
			Assert.Equal(new[] { "notes.txt", "statement.pdf" }, System.IO.Directory.GetFiles(sAll).Select(System.IO.Path.GetFileName).OrderBy(s => s));
			Assert.Null(new AcctFilesView(aAcct).BadgeText);	// exported = read

			// the wallet keeps the files' bytes
			Acct aAgain = aHost.ReopenModel().Accts.GetAccts(AcctTypes.All, true, true).Single();
			AcctFile aNotes = new AcctFilesView(aAgain).GetObjects().Single(f => f.FileName == "notes.txt");
			var aStream = new System.IO.MemoryStream();
			Assert.True(AcctFiles.ExportFile(aNotes, aStream, false));
			Assert.Equal("hello notes", System.Text.Encoding.UTF8.GetString(aStream.ToArray()));
		}

		[Fact]
		public void Rules_PortfolioTotalsInTheAccountsCurrency()
		{
			using var aHost = BankingHost.Open();
			Acct aDepot = aHost.AddOfflineAcct("Depot", 0m);
			_Put<AcctPortfItem>(aDepot, "m_vPortfItems", i => { i.Name = "World ETF"; i.Quantity = 10m; i.Price = 110m; i.PurchasePrice = 100m; i.Currency = "EUR"; });
			_Put<AcctPortfItem>(aDepot, "m_vPortfItems", i => { i.Name = "Bond"; i.Quantity = 2m; i.Price = 90m; i.PurchasePrice = 95m; i.Currency = "EUR"; });
			var aView = new AcctPortfView(aDepot);
			Assert.Equal((1280m, 90m), (aView.StatusValue, aView.TotalRevenueValue));	// 1100 + 180; +100 − 10
			Assert.Equal("EUR", aView.CurrencyCode);
			Assert.Equal(new[] { -10m, 100m }, aView.GetObjects().Select(i => i.Gain));
			// a position in another currency counts at the model's rate; without a rate, as it is
			_Put<AcctPortfItem>(aDepot, "m_vPortfItems", i => { i.Name = "Swiss"; i.Quantity = 1m; i.Price = 50m; i.PurchasePrice = 50m; i.Currency = "CHF"; });
			Assert.Equal(1330m, new AcctPortfView(aDepot).StatusValue);
		}
	}
}
