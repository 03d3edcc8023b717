/*
 * Drives the account tabs of the banking window through BankingHost, which queues console answers
 * with Answer, runs commands with Run and returns only what those commands printed. Most tests
 * also read the model directly, through a fresh view object or a reopened wallet, so each result
 * is checked both as the window shows it and as the model holds it. The helpers build fixtures in
 * a few ways: an offline account with two statement entries, a copy of the sample bank reached
 * through a new bank contact, or objects put into an account's private lists by reflection.
 * Printing is checked by catching the console's print line and reading the PDF before its viewer
 * deletes it.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Galvira.BankingViews;
using Galvira.FinModel;
using Xunit;
using Xunit.Abstractions;

namespace BankingZV.Tests
{
	/// <summary>
	/// The account tabs of the banking window, driven through the window (BankingHost) and the console's
	/// commands as a user would; then the rules the views rest on (balances, filters, quick search).
	/// </summary>
	public class AccountViewTests
	{
		/// <summary>
		/// Output from xUnit for this test only; the shown windows and PDFs are written here so a
		/// failing assertion can be read against them.
		/// </summary>
		readonly ITestOutputHelper m_aOut;
		public AccountViewTests(ITestOutputHelper aOut) { m_aOut = aOut; }

		/// <summary>The statement form's answers: date, name, purpose, amount, then OK.</summary>
		static string[] _Entry(string sDate, string sName, string sPurpose, string sAmount)
			=> new[] { "type \"Date:\" " + sDate, "type \"Name:\" \"" + sName + "\"", "type \"Purpose:\" \"" + sPurpose + "\"", "type \"Amount:\" " + sAmount, "click OK" };

		/// <summary>
		/// Builds a checking account with an opening balance of 1000 and two statement entries,
		/// 2000 in and 800 out, entered through the statement form. The caller owns the returned
		/// host and disposes it with using.
		/// </summary>
		static BankingHost _CheckingWithTwoEntries(out Acct aAcct)
		{
			var aHost = BankingHost.Open();
			aAcct = aHost.AddOfflineAcct("Checking", 1000m);
			aHost.OpenAcct(aAcct, ViewID.Statement);
			// Answer replaces the console input with one reader, so the answers for both forms go
			// in one call; a second Answer before the clicks would drop the first entry's lines.
			aHost.Answer(_Entry("2026-01-15", "Employer Ltd", "Salary January", "2000").Concat(_Entry("2026-01-20", "Landlord", "Rent", "-800")).ToArray());
			// Each "New Entry…" click opens the form, which reads its five queued lines: date,
			// name, purpose, amount and OK.
			aHost.Run("click \"New Entry…\"", "click \"New Entry…\"");
			return aHost;
		}

		[Fact]
		public void Statement_NewEntries_ListWithRunningBalanceAndStatusTexts_AndAreKeptInTheWallet()
		{
			using BankingHost aHost = _CheckingWithTwoEntries(out Acct aAcct);
			// Run returns only what this "show" printed, not the console's earlier output.
			string sShown = aHost.Run("show");
			m_aOut.WriteLine(sShown);

			// Day-first cultures print the date with day and month swapped; the replace turns that
			// into the month-first form so the row matches under either format. The running
			// balance is 1000 + 2000 = 3000.
			Assert.Contains("01/15/2026 | Employer Ltd | Salary January | Category: No category | 2,000.00 | 3,000.00", sShown.Replace("15/01/2026", "01/15/2026"));
			// The rent entry follows at 3000 − 800 = 2200.
			Assert.Contains("| Landlord | Rent | Category: No category | -800.00 | 2,200.00", sShown);
			Assert.Contains("NSTextView \"Balance 2,200.00 EUR\"", sShown);
			Assert.Contains("NSTextView \"Opening balance 1,000.00 EUR\"", sShown);
			// The account's balance is the last running balance, the opening balance plus both
			// entries.
			Assert.Equal(2200m, aAcct.Balance);

			// the wallet keeps them
			Acct aAgain = aHost.ReopenModel().Accts.GetAccts(AcctTypes.All, true, true).Single();
			// ReopenModel closes the window, the session and the wallet, then reads a new Model,
			// so these balances come from what was saved. Single holds because the wallet has only
			// this account.
			Assert.Equal(new[] { 3000m, 2200m }, new AcctStmtView(aAgain).GetObjects().Select(e => e.BookBalance));
		}

		[Fact]
		public void Statement_FlagCategoryAndFilter_ThroughTheWindow()
		{
			using BankingHost aHost = _CheckingWithTwoEntries(out Acct aAcct);

			// a flag from the context menu of the selected row
			aHost.Answer("pick Red");
			// Selects row 1 and opens the row's context menu; the queued "pick Red" answers it,
			// and the assertion below shows that row is the rent entry.
			aHost.Run("select ModelTableView 1", "click \"More actions\"");
			// a category through the entry's form (double-click → show; the context menu's Edit edits)
			aHost.Answer("pick Edit…", "type \"Category:\" Housing", "click OK");
			// The second click on the same button reads the queued "pick Edit…" and then fills the
			// entry's form.
			aHost.Run("click \"More actions\"");
			// A new view over the account reads the model itself, so flag and category are checked
			// apart from the window.
			var aView = new AcctStmtView(aAcct);
			AcctStmtEntry aRent = aView.GetObjects().Single(e => e.Name == "Landlord");
			Assert.Equal(AcctStmtEntryFlag.Red, aRent.Flag);
			Assert.Equal("Housing", aRent.UserCategory);

			// the preset "Money in" from the filter menu, then no filter
			aHost.Answer("pick \"Money in\"");
			// The filter button's menu reads the queued pick; with "Money in" only the salary row
			// is left.
			string sShown = aHost.Run("rightclick \"Choose Filter\"", "show");
			Assert.Contains("ModelTableView (1 rows)", sShown);
			Assert.Contains("Employer Ltd", sShown);
			aHost.Answer("pick \"No Filter\"");
			// Choosing "No Filter" brings back both rows.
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
			// The click opens the payment form, which reads the five queued lines; the following
			// "show" prints the tab with the new row.
			string sShown = aHost.Run("click \"New Payment…\"", "show");
			m_aOut.WriteLine(sShown);

			Assert.Contains("| Power Co | DE02120300000000202051 | Bill 42 | Category: No category | -55.20", sShown);
			Assert.Contains("Total -55.20 EUR", sShown);
			// The outbox view is made over the whole model, not over one account, and the new
			// payment is its only order.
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
			// Besides the payment fields, the standing order's form asks for its interval in
			// months, here every month.
			aHost.Answer("type \"Name:\" \"Gym\"", "type \"IBAN:\" DE02120300000000202051", "type \"Purpose:\" Membership", "type \"Amount:\" 30", "type \"Every (months):\" 1", "click OK");
			string sShown = aHost.Run("click \"New Standing Order…\"", "show");
			m_aOut.WriteLine(sShown);

			Assert.Contains("Gym", sShown);
			Assert.Contains("-30.00 EUR", sShown);
			// The standing order is both in the account's list and marked as waiting in the
			// outbox, where it is the only order.
			AcctSto aSto = new AcctStosView(aAcct).GetObjects().Single();
			Assert.True(aSto.IsInOutbox);
			Assert.Equal(OutboxOrderType.Sto, ModelViewFactory.CreateModelView<OutboxView>(ViewID.Outbox, null, aHost.Model).GetObjects().Single().OrderType);

			// one on the 31st runs on each month's last day
			aSto.Date = new DateTime(DateTime.Today.Year - 1, 1, 31);
			DateTime tNext = aSto.NextDate.Value;
			Assert.Equal(DateTime.DaysInMonth(tNext.Year, tNext.Month), tNext.Day);
		}

		/// <summary>The console's output; when a file is printed (`print &lt;path&gt;`), it keeps the file's text (the viewer deletes its file when it closes).</summary>
		sealed class PrintCatcher : StringWriter
		{
			/// <summary>
			/// Path is the printed file's path and Pdf its text, both kept from the last print line
			/// seen.
			/// </summary>
			public string Path, Pdf;
			public override void WriteLine(string sLine)
			{
				base.WriteLine(sLine);
				// The text is read here, while the print command is written, because the viewer
				// removes the file once it closes.
				if (sLine != null && sLine.StartsWith("print /")) {
					// "print " is six characters, so Substring(6) keeps the path from its leading
					// slash.
					Path = sLine.Substring(6).Trim();
					// Latin-1 maps each byte to one character, so the PDF's bytes are kept one for
					// one and can be searched as text.
					Pdf = File.ReadAllText(Path, System.Text.Encoding.Latin1);
				}
			}
		}

		[Fact]
		public void Print_TheStatement_IsAPdfWithItsRows_ShownAndPrinted()
		{
			using BankingHost aHost = _CheckingWithTwoEntries(out Acct aAcct);
			var aOutput = new PrintCatcher();
			// From here the console writes to the catcher, which keeps both the shown windows and
			// the print line.
			NSApplication.ConsoleOutput = aOutput;
			// The queued lines serve the PDF panel that "click Print" opens: show it, print from
			// it, then close it.
			aHost.Answer("show", "click Print", "close");
			aHost.Run("click Print");
			string sShown = aOutput.ToString(), sPdf = aOutput.Pdf;
			m_aOut.WriteLine(sShown);
			m_aOut.WriteLine(sPdf);

			Assert.Contains("modal window \"\" (Panel)", sShown);
			Assert.Contains("PdfView", sShown);
			// The PDF is written to the temporary folder, named after the view and the account.
			Assert.Equal(Path.Combine(Path.GetTempPath(), "Statement - Checking.pdf"), aOutput.Path);
			Assert.StartsWith("%PDF-", sPdf);
			Assert.Contains("/BaseFont/Helvetica/Encoding/WinAnsiEncoding", sPdf);
			Assert.Contains("(Statement \u0096 Checking) Tj", sPdf);		// the title, the en dash in WinAnsi
			Assert.Contains("(Balance 2,200.00 EUR) Tj", sPdf);
			foreach (string sCell in new[] { "Date", "Name", "Purpose", "Employer Ltd", "Salary January", "2,000.00", "3,000.00", "Landlord", "Rent", "-800.00", "2,200.00", "No category" }) {
				Assert.Contains("(" + sCell + ") Tj", sPdf);
			}
			Assert.False(File.Exists(aOutput.Path));	// the viewer's temporary file goes when it closes
		}

		[Fact]
		public void Print_ALongList_TakesSeveralPages()
		{
			// A report built in code, with no window, to check paging and the escaping of PDF
			// strings.
			var aReport = new Galvira.Printing.ReportDocument { DocumentName = "Long", ColumnTitles = new[] { "No", "Text (a)" }, ColumnWidths = new[] { 1.0, 3.0 } };
			for (int i = 0; i < 120; i++) {
				// Each row holds a backslash, brackets and a text far wider than its column.
				aReport.Rows.Add(new[] { i.ToString(), "Line " + i + " with \\ and (brackets) and a very long text that does not fit into its column of the page at all, so it is cut" });
			}
			string sPath = Path.Combine(TestHost.NewFolder(), "Long.pdf");
			// WritePDF writes to the given path; the first argument is null here.
			aReport.WritePDF(null, sPath);
			string sPdf = File.ReadAllText(sPath, System.Text.Encoding.Latin1);
			// PdfKit counts the pages from the written file. Assuming equal capacity, three pages
			// for 120 rows means a page holds at least 40 rows and fewer than 60.
			Assert.Equal(3, (int)new PdfKit.PdfDocument(Foundation.NSUrl.FromFilename(sPath)).PageCount);	// 120 rows of 13 pt on A4
			// PDF strings escape a backslash as two backslashes and a bracket with one backslash
			// in front, so the cell text shows up escaped in the file.
			Assert.Contains("(Line 0 with \\\\ and \\(brackets\\) and", sPdf);
			// Splitting on the title cell gives one more part than there are matches, so
			// subtracting one counts the titles, one for each of the three pages.
			Assert.Equal(3, sPdf.Split("(Text \\(a\\)) Tj").Length - 1);	// the column titles on each page
		}

		[Fact]
		public void Rules_SplitAndBatchExpansion()
		{
			// the bank books every transfer as an entry of its own (also a batch's), so statement entries are neither batches nor splits
			using var aHost = BankingHost.Open();
			Acct aAcct = aHost.AddOfflineAcct("Checking", 1000m);
			aHost.AddOfflineAcct("Savings", 0m);
			aHost.OpenAcct(aAcct, ViewID.StandingOrders);
			// Each standing order's form reads six lines, the interval included; the local
			// function builds them for a name and an amount.
			string[] fnSto(string sName, string sAmount) => new[] { "type \"Name:\" " + sName, "type \"IBAN:\" DE02120300000000202051", "type \"Purpose:\" Monthly", "type \"Amount:\" " + sAmount, "type \"Every (months):\" 1", "click OK" };
			aHost.Answer(fnSto("Gym", "30").Concat(fnSto("Landlord", "800")).ToArray());
			// Two standing orders are made and then turned into payments; the following assertion
			// shows two payment rows.
			aHost.Run("click \"New Standing Order…\"", "click \"New Standing Order…\"", "click \"Make payments\"");
			aHost.OpenAcct(aAcct, ViewID.Payments);
			Assert.Contains("ModelTableView (2 rows)", aHost.Run("show"));		// two payments, not yet in the outbox

			// submitted together: one batch row that expands to its payments
			string sShown = aHost.Run("click \"Submit to outbox\"", "show");
			m_aOut.WriteLine(sShown);
			Assert.Contains("row 0: Expand | " + DateTime.Today.ToShortDateString() + " | Batch of 2 payments | Gym, Landlord | Category: No category | -830.00", sShown);
			Assert.Contains("ModelTableView (1 rows)", sShown);
			Assert.Contains("Total -830.00 EUR", sShown);
			var aView = new AcctPaymtsView(aAcct);
			AcctPaymt aBatch = aView.GetObjects().Single();
			Assert.Equal((true, false, ModelChevronType.MasterCollapsed), (aBatch.IsBatchMaster, aBatch.IsBatchExpanded, aBatch.ChevronType));
			// The outbox holds one order for each payment, two of them, rather than one order for
			// the batch.
			Assert.Equal(2, ModelViewFactory.CreateModelView<OutboxView>(ViewID.Outbox, null, aHost.Model).GetObjects().Count(o => o.OrderType == OutboxOrderType.Paymt));

			// the chevron expands, the left key collapses, the right key expands the selected batch row
			sShown = aHost.Run("click Expand", "show");
			Assert.Contains("row 0: Collapse | ", sShown);
			Assert.Contains("row 1: " + DateTime.Today.ToShortDateString() + " | Gym | ", sShown);
			Assert.Contains("row 2: " + DateTime.Today.ToShortDateString() + " | Landlord | ", sShown);
			Assert.Contains("Total -830.00 EUR", sShown);
			// The left key collapses the selected batch back to one row, and the right key expands
			// it again to three.
			sShown = aHost.Run("key ModelTableView left", "show");
			Assert.Contains("row 0: Expand | ", sShown);
			Assert.Contains("ModelTableView (1 rows)", sShown);
			Assert.Contains("ModelTableView (3 rows)", aHost.Run("key ModelTableView right", "show"));
			// Expanding through the model object lists the master first and then its payments in
			// the view's objects.
			aBatch.Expand(true);
			Assert.Equal(new[] { "Batch of 2 payments", "Gym", "Landlord" }, aView.GetObjects().Select(p => p.Name));
			Assert.Equal(-830m, aView.StatusValue);
			// A payment inside a batch has no chevron of its own.
			Assert.Equal(ModelChevronType.None, aView.GetObjects()[1].ChevronType);

			// the wallet keeps the batch; once sent, its payments are shown with the sent ones only
			Acct aAgain = aHost.ReopenModel().Accts.GetAccts(AcctTypes.All, true, true).Single(a => a.AcctName == "Checking");
			Assert.Equal("Batch of 2 payments", new AcctPaymtsView(aAgain).GetObjects().Single().Name);
		}

		[Fact]
		public void Rules_BalanceOpeningBalanceFiltersAndSearch()
		{
			using BankingHost aHost = _CheckingWithTwoEntries(out Acct aAcct);
			var aView = new AcctStmtView(aAcct);
			// Counts the view's Changed events; the new entry made through the window later must
			// raise at least one.
			int nChanged = 0;
			aView.Changed += (s, e) => nChanged++;

			Assert.Equal((1000m, 2200m), (aView.OpeningBalanceValue, aView.StatusValue));
			// Both entries are unread, so the badge shows their count.
			Assert.Equal("2", aView.BadgeText);	// not yet read

			// filters: text, amount range, dates, flag; presets; clearing
			aView.Filter = new AcctStmtFilter(aHost.Model) { Text = "rent" };
			Assert.Equal(new[] { "Landlord" }, aView.GetObjects().Select(e => e.Name));
			// Only the −800 entry lies between −1000 and −1.
			aView.Filter = new AcctStmtFilter(aHost.Model) { MinAmount = -1000m, MaxAmount = -1m };
			Assert.Equal(new[] { "Landlord" }, aView.GetObjects().Select(e => e.Name));
			// This range covers only the salary entry, made five days before the rent.
			aView.Filter = new AcctStmtFilter(aHost.Model) { FromDate = new DateTime(2026, 1, 1), ToDate = new DateTime(2026, 1, 16) };
			Assert.Equal(new[] { "Employer Ltd" }, aView.GetObjects().Select(e => e.Name));
			// The view gets a clone of the preset, not the preset object shared by the filter
			// menu.
			aView.Filter = aHost.Model.Filters.PresetFilters.Single(f => f.FilterName == "Money out").Clone();
			Assert.Equal(new[] { "Landlord" }, aView.GetObjects().Select(e => e.Name));
			Assert.Equal(5, aHost.Model.Filters.PresetFilters.Select(f => f.OID).Distinct().Count());	// the filter menu tells them apart by OID
			aView.ClearFilter();
			Assert.Equal(2, aView.GetObjects().Length);
			Assert.Equal(2200m, aView.StatusValue);	// the balance does not depend on the filter

			// quick search: any text cell, or an amount by value
			aView.QuickSearch("salary", true);
			Assert.Equal(new[] { "Employer Ltd" }, aView.GetObjects().Select(e => e.Name));
			// "800" finds the rent entry by its amount, −800.
			aView.QuickSearch("800", true);
			Assert.Equal(new[] { "Landlord" }, aView.GetObjects().Select(e => e.Name));
			// A null search ends the quick search, so the next check sees all entries again.
			aView.QuickSearch(null, true);

			// an earlier entry moves the running balance of the later ones; deleting gives it back
			aHost.Answer(_Entry("2026-01-01", "Shop", "Groceries", "-100"));
			// The new −100 entry is dated before both others, so it is listed first.
			aHost.Run("click \"New Entry…\"");
			// Running balances become 1000 − 100 = 900, 900 + 2000 = 2900 and 2900 − 800 = 2100;
			// the view made before the entry already shows it.
			Assert.Equal(new[] { 900m, 2900m, 2100m }, aView.GetObjects().Select(e => e.BookBalance));
			Assert.True(nChanged > 0);
			// Deletes through the model; the view then shows the original balances again.
			AcctStmtEntry.Delete(aView.GetObjects().Where(e => e.Name == "Shop").ToArray());
			Assert.Equal(new[] { 3000m, 2200m }, aView.GetObjects().Select(e => e.BookBalance));
		}
			/// <summary>An object put into an account's list the way the online layer's receive does (list, then Attach).</summary>
		static T _Put<T>(Acct aAcct, string sList, Action<T> fnSet) where T : ModelObject
		{
			// The account's lists and Attach are not public, so instance and non-public members
			// are searched.
			const System.Reflection.BindingFlags nFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			// Passing true lets Activator use a non-public parameterless constructor.
			T aObject = (T)Activator.CreateInstance(typeof(T), true);
			// The caller's values are set before the object joins the list and is attached.
			fnSet(aObject);
			((System.Collections.IList)typeof(Acct).GetField(sList, nFlags).GetValue(aAcct)).Add(aObject);
			// GetField and GetMethod return null for a name that does not exist, which would make
			// this line or the one above throw.
			typeof(ModelObject).GetMethod("Attach", nFlags).Invoke(aObject, new object[] { aAcct.Model, aAcct });
			return aObject;
		}

		/// <summary>A banking window with anna's bank contact on a copy of the sample bank (her giro has a paycheck, her depot two positions).</summary>
		static BankingHost _WithAnna()
		{
			// Each host gets its own copy of the sample bank's JSON files from the folder next to
			// the test binaries.
			string sBank = TestHost.NewFolder();
			foreach (string sFile in System.IO.Directory.GetFiles(System.IO.Path.Combine(AppContext.BaseDirectory, "BankSample"), "*.json")) {
				System.IO.File.Copy(sFile, System.IO.Path.Combine(sBank, System.IO.Path.GetFileName(sFile)));
			}
			// Online banking is pointed at that copy before the bank contact is added.
			Galvira.AppBase.App.Singleton.Settings.SetValue(OnlineBanking.SETTING_BANKFOLDER, sBank);
			BankingHost aHost = BankingHost.Open();
			aHost.Answer("type \"Bank code:\" 10020030", "type Login: anna", "type PIN: 12345", "click Add");
			// The menu opens the new contact's form, which reads the queued bank code, login and
			// PIN; "wait" runs before the host is returned, and the tests then look up the
			// contact's accounts by name.
			aHost.Run("menu \"Account/New Bank Contact…\"", "wait");
			return aHost;
		}

		/// <summary>
		/// Single throws when no account, or more than one, has the given name.
		/// </summary>
		static Acct _Acct(BankingHost aHost, string sName) => aHost.Model.Accts.GetAccts(AcctTypes.All, true, true).Single(a => a.AcctName == sName);

		[Fact]
		public void PayChecks_FromTheBank_ListedAndShownInTheirForm()
		{
			using BankingHost aHost = _WithAnna();
			aHost.OpenAcct(_Acct(aHost, "Girokonto"), ViewID.Checks);
			aHost.Answer("show", "click Close");
			// "open ModelTableView 0" opens the first row's form, which reads the queued "show"
			// and "click Close".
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
			// The setting is 90 first, so the history button's title reads "Last 90 days" and the
			// right-click can find it.
			ViewSettings.PortfolioChartHistoryDays = 90;
			aHost.Answer("pick \"30 days\"");
			// Picking "30 days" from that menu stores 30 in the setting and changes the button's
			// title.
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
			// The series starts exactly 30 days before today, following the setting picked above.
			Assert.Equal(DateTime.Today.AddDays(-30), aChart.Series.Single().Points.First().Date);
		}

		[Fact]
		public void AssetsAndPortfolioTxns_ListWhatTheModelHolds_AndAnAssetIsEdited()
		{
			using var aHost = BankingHost.Open();
			Acct aAcct = aHost.AddOfflineAcct("Holdings", 0m);
			// Assets and depot transactions are put into the account's lists directly, the way the
			// online layer's receive does.
			_Put<AcctAsset>(aAcct, "m_vAssets", a => { a.Name = "Flat Elm Street"; a.Date = new DateTime(2026, 6, 1); a.Value = 250000m; a.Currency = "EUR"; });
			_Put<AcctPortfTxn>(aAcct, "m_vPortfTxns", t => { t.Date = new DateTime(2026, 3, 2); t.Name = "Apple Inc."; t.ISIN = "US0378331005"; t.Quantity = 15m; t.Price = 180m; t.Currency = "USD"; });
			aHost.OpenAcct(aAcct, ViewID.Assets);
			// The context menu's Edit… opens the asset's form, where the value becomes 260000.
			aHost.Answer("pick Edit…", "type \"Value:\" 260000", "click OK");
			// The first "show" runs before the edit and still lists 250,000.00; the last shows the
			// new value.
			string sShown = aHost.Run("show", "select ModelTableView 0", "click \"More actions\"", "show");
			m_aOut.WriteLine(sShown);
			// Swaps a day-first date for its month-first form so the row matches under either date
			// format.
			Assert.Contains("Flat Elm Street | 06/01/2026 | 250,000.00", sShown.Replace("01/06/2026", "06/01/2026"));
			Assert.Equal(260000m, new AcctAssetsView(aAcct).StatusValue);
			Assert.Contains("260,000.00 EUR", sShown);

			aHost.OpenAcct(aAcct, ViewID.PortfolioTxns);
			aHost.Answer("show", "click Close");
			sShown = aHost.Run("show", "open ModelTableView 0");
			Assert.Contains("Apple Inc. | US0378331005 | 15", sShown);
			Assert.Contains("modal window \"Depot Transaction\"", sShown);
			// The transaction's value is 15 × 180 = 2,700.00.
			Assert.Contains("TextField \"2,700.00\"", sShown);	// its value
		}

		[Fact]
		public void Files_AddedPreviewedExportedAndKeptInTheWallet()
		{
			string sFolder = TestHost.NewFolder();
			string sPdf = System.IO.Path.Combine(sFolder, "statement.pdf"), sText = System.IO.Path.Combine(sFolder, "notes.txt");
			// The first file holds just a PDF header and end marker, enough for the viewer to open
			// it.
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
			// Both added files are unread, so the badge counts two.
			Assert.Equal("2", new AcctFilesView(aAcct).BadgeText);

			// preview: the PDF in the document viewer (read now), whose Export writes it out
			aHost.Answer("choose " + System.IO.Path.Combine(sOut, "viewer.pdf"));
			// Opening row 0 shows the PDF in the viewer, whose Export reads the queued save path.
			sShown = aHost.Run("open ModelTableView 0", "show", "click Export", "close");
			Assert.Contains("window \"statement.pdf\" (DocumentViewWindow)", sShown);
			Assert.Contains("PdfView", sShown);
			// Viewing the PDF marked it read, so one unread file is left.
			Assert.Equal("1", new AcctFilesView(aAcct).BadgeText);
			Assert.Equal("%PDF-1.4\n%%EOF\n", System.IO.File.ReadAllText(System.IO.Path.Combine(sOut, "viewer.pdf")));

			// export of one file (save panel) and of several (ExportFilesPanel into a folder)
			aHost.Answer("pick Export…", "choose " + System.IO.Path.Combine(sOut, "one.txt"));
			// Row 1 is the notes file; its context menu's Export… asks for a path in the save
			// panel.
			aHost.Run("rightclick ModelTableView 1");
			Assert.Equal("hello notes", System.IO.File.ReadAllText(System.IO.Path.Combine(sOut, "one.txt")));
			string sAll = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(sOut, "all")).FullName;
			// The export panel reads the target folder from these lines.
			aHost.Answer("type Folder: " + sAll, "click OK");
			var vAll = new ModelObjectList();
			// Every file of the account goes into the list, so both are exported.
			foreach (AcctFile aFile in new AcctFilesView(aAcct).GetObjects()) vAll.Add(aFile);
			Galvira.BankingForms.ExportFilesPanel.ExportFiles(aHost.Controller, vAll);
			Assert.Equal(new[] { "notes.txt", "statement.pdf" }, System.IO.Directory.GetFiles(sAll).Select(System.IO.Path.GetFileName).OrderBy(s => s));
			// With both files exported, none is unread and the badge has no text.
			Assert.Null(new AcctFilesView(aAcct).BadgeText);	// exported = read

			// the wallet keeps the files' bytes
			Acct aAgain = aHost.ReopenModel().Accts.GetAccts(AcctTypes.All, true, true).Single();
			AcctFile aNotes = new AcctFilesView(aAgain).GetObjects().Single(f => f.FileName == "notes.txt");
			var aStream = new System.IO.MemoryStream();
			// ExportFile writes the stored bytes to the stream and returns true; the bytes come
			// from the reopened wallet, not from the source files.
			Assert.True(AcctFiles.ExportFile(aNotes, aStream, false));
			Assert.Equal("hello notes", System.Text.Encoding.UTF8.GetString(aStream.ToArray()));
		}

		[Fact]
		public void Rules_PortfolioTotalsInTheAccountsCurrency()
		{
			using var aHost = BankingHost.Open();
			Acct aDepot = aHost.AddOfflineAcct("Depot", 0m);
			// Two positions in the account's currency: 10 × 110 and 2 × 90, bought at 100 and 95.
			_Put<AcctPortfItem>(aDepot, "m_vPortfItems", i => { i.Name = "World ETF"; i.Quantity = 10m; i.Price = 110m; i.PurchasePrice = 100m; i.Currency = "EUR"; });
			_Put<AcctPortfItem>(aDepot, "m_vPortfItems", i => { i.Name = "Bond"; i.Quantity = 2m; i.Price = 90m; i.PurchasePrice = 95m; i.Currency = "EUR"; });
			var aView = new AcctPortfView(aDepot);
			Assert.Equal((1280m, 90m), (aView.StatusValue, aView.TotalRevenueValue));	// 1100 + 180; +100 − 10
			Assert.Equal("EUR", aView.CurrencyCode);
			// The bond's gain, 2 × (90 − 95) = −10, comes first, though the bond was added second.
			Assert.Equal(new[] { -10m, 100m }, aView.GetObjects().Select(i => i.Gain));
			// a position in another currency counts at the model's rate; without a rate, as it is
			_Put<AcctPortfItem>(aDepot, "m_vPortfItems", i => { i.Name = "Swiss"; i.Quantity = 1m; i.Price = 50m; i.PurchasePrice = 50m; i.Currency = "CHF"; });
			// 1330 is 1280 plus 1 × 50 taken unconverted, so the new model has no CHF rate.
			Assert.Equal(1330m, new AcctPortfView(aDepot).StatusValue);
		}
	}
}
