/*
 * Exercises the banking window's list views end to end: BankingHost opens a wallet, and the tests
 * queue form answers with Answer, then Run console commands that open menus, click toolbar buttons
 * and print the rendered table with show. The later tests build the views directly through
 * ModelViewFactory over the host's model, checking category totals with budget ratings, search
 * matching and the mandate filters without the window. Several tests start from an offline
 * checking account with three entries dated today, so this month's figures are fixed.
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
	/// The list views of the banking window (payees, payers, invoices, mandates, categories, category totals,
	/// search, outbox, accounts, online traces), driven through the window (BankingHost) and the console as a user would;
	/// then the rules the lists rest on (category totals and budget ratings, search matching, mandate options).
	/// </summary>
	public class ListViewTests
	{
		readonly ITestOutputHelper m_aOut;
		public ListViewTests(ITestOutputHelper aOut) { m_aOut = aOut; }

		/// <summary>
		/// Entries are dated today so they fall in the current month's period, and row texts are
		/// compared against this same string.
		/// </summary>
		static readonly string TODAY = DateTime.Today.ToShortDateString();

		/// <summary>A statement entry through the offline account's "New Entry…" form.</summary>
		static void _Entry(BankingHost aHost, string sDate, string sName, string sAmount, string sCategory)
		{
			// Answer queues the replies for the form that the following Run opens, so it has to
			// come first; an empty quoted category leaves the entry without one.
			aHost.Answer("type \"Date:\" " + sDate, "type \"Name:\" \"" + sName + "\"", "type \"Amount:\" " + sAmount, "type \"Category:\" " + sCategory, "click OK");
			aHost.Run("click \"New Entry…\"");
		}

		/// <summary>Checking with three entries of this month: salary, power, groceries.</summary>
		static BankingHost _CheckingWithEntries(out Acct aAcct)
		{
			// Opening balance 1000; entries +2500, -84.20 and -42.10, so this month has 2500 of
			// income and 126.30 of household expenses. The caller owns and disposes the host.
			var aHost = BankingHost.Open();
			aAcct = aHost.AddOfflineAcct("Checking", 1000m);
			aHost.OpenAcct(aAcct, ViewID.Statement);
			_Entry(aHost, TODAY, "Employer Ltd", "2500", "Income:Salary");
			_Entry(aHost, TODAY, "Stadtwerke", "-84.20", "Household:Energy");
			_Entry(aHost, TODAY, "Rewe", "-42.10", "Household:Groceries");
			return aHost;
		}

		[Fact]
		public void Payees_NewEditDelete_ThroughTheListAndItsContextMenu_AndKeptInTheWallet()
		{
			using BankingHost aHost = BankingHost.Open();
			aHost.Run("menu View/Payees");
			aHost.Answer("type Name: \"Stadtwerke Köln\"", "type IBAN: DE02120300000000202051", "type Category: Household:Energy", "click OK");
			string sShown = aHost.Run("click \"New Payee…\"", "show");
			m_aOut.WriteLine(sShown);
			Assert.Contains("row 0: SK | Stadtwerke Köln | DE02120300000000202051 | Category: Household:Energy | Household:Energy", sShown);

			// edit from the context menu
			aHost.Answer("pick Edit…", "type Name: \"Stadtwerke Bonn\"", "click OK");
			aHost.Run("rightclick ModelTableView 0");
			// Reopening and navigating back to the list, then finding the edited name there, shows
			// that the change was kept.
			aHost.Reopen();
			aHost.Run("menu View/Payees");
			Assert.Contains("Stadtwerke Bonn | DE02120300000000202051", aHost.Run("show"));

			// delete (asked first)
			aHost.Answer("pick Delete");
			aHost.Run("rightclick ModelTableView 0", "click OK");	// the question's sheet
			Assert.Contains("ModelTableView (0 rows)", aHost.Run("show"));
			// A fresh PayeesView over the same model also comes back empty, so the payee left the
			// model and not only the table.
			Assert.Empty(ModelViewFactory.CreateModelView<PayeesView>(ViewID.NavPayees_V0, null, aHost.Model).GetObjects());
		}

		[Fact]
		public void PayersInvoicesMandates_NewCommandsFillTheLists_InvoicesTotalTheOpenOnes()
		{
			using BankingHost aHost = BankingHost.Open();
			aHost.Run("menu View/Payers");
			aHost.Answer("type Name: \"Club e.V.\"", "type \"Mandate ID:\" M-1", "click OK");
			Assert.Contains("Club e.V. | ", aHost.Run("click \"New Payer…\"", "show"));

			aHost.Run("menu View/Invoices");
			aHost.Answer("type Number: R-1", "type Name: Plumber", "type Amount: 120", "click OK");
			aHost.Run("click \"New Invoice…\"");
			// R-2 is marked paid, so the status line's open total counts only R-1's 120.
			aHost.Answer("type Number: R-2", "type Name: Painter", "type Amount: 300", "click Paid", "click OK");
			string sInvoices = aHost.Run("click \"New Invoice…\"", "show");
			m_aOut.WriteLine(sInvoices);
			Assert.Contains("R-1 | " + TODAY + " | Plumber", sInvoices);
			Assert.Contains("Painter", sInvoices);
			Assert.Contains("120.00 EUR", sInvoices);	// the open invoices' total in the status line

			aHost.Run("menu View/Mandates");
			aHost.Answer("type \"Mandate ID:\" MD-7", "type Name: Gym", "type IBAN: DE02120300000000202051", "click OK");
			string sMandates = aHost.Run("click \"New Mandate…\"", "show");
			Assert.Contains("MD-7 | Gym | DE02120300000000202051 | " + TODAY, sMandates);

			// the form opens from the list (double-click shows it read-only)
			aHost.Answer("show", "click OK");
			// The queued show and OK click run inside that modal, so its title reaches the output
			// and it closes again.
			string sForm = aHost.Run("open ModelTableView 0");
			Assert.Contains("modal window \"Mandate\"", sForm);
		}

		[Fact]
		public void Categories_NewExpandApplyReset_ThroughTheToolbar()
		{
			using BankingHost aHost = _CheckingWithEntries(out Acct aAcct);
			aHost.Run("menu View/Categories");
			// The child's row, with its budget of 80, appears only after Expand all.
			aHost.Answer("type \"Full Name:\" Household:Energy", "type Budget: 80", "click OK");
			string sShown = aHost.Run("click \"New Category…\"", "show");
			m_aOut.WriteLine(sShown);
			Assert.Contains("Household", sShown);
			Assert.DoesNotContain("Energy", sShown);	// the parent is collapsed
			sShown = aHost.Run("click \"Expand all\"", "show");
			Assert.Contains("Energy | 80.00", sShown);

			aHost.Run("click \"Add standard categories\"");
			Assert.True(aHost.Model.Categories.Find("Income:Salary") != null);

			// apply: an entry without category gets its payee's
			aHost.Run("menu View/Payees");
			aHost.Answer("type Name: Telekom", "type Category: Household:Phone", "click OK");
			aHost.Run("click \"New Payee…\"");
			aHost.OpenAcct(aAcct, ViewID.Statement);
			// The new entry has an empty category, so Apply categories fills it from the payee of
			// the same name created just before.
			_Entry(aHost, TODAY, "Telekom", "-30", "\"\"");
			aHost.Run("menu View/Categories", "click \"Apply categories\"");
			Assert.Equal("Household:Phone", new AcctStmtView(aAcct).GetObjects().Single(e => e.Name == "Telekom").UserCategory);
		}

		[Fact]
		public void CategoryTotals_OfThisMonth_FromTheEntries_PrevNextAndChosenAccounts()
		{
			using BankingHost aHost = _CheckingWithEntries(out Acct aAcct);
			string sShown = aHost.Run("menu \"View/Category totals\"", "show");
			m_aOut.WriteLine(sShown);
			// Income of 2500 against 84.20 + 42.10 = 126.30 of expenses, all under Household,
			// leaves 2,373.70.
			Assert.Contains("Income | 2,500.00", sShown);
			Assert.Contains("Expenses | -126.30", sShown);
			Assert.Contains("    Household | -126.30", sShown);
			Assert.Contains("Balance | 2,373.70", sShown);

			// previous month: nothing; back again
			Assert.Contains("Nothing in this period", aHost.Run("click \"Previous period\"", "show"));
			Assert.Contains("2,373.70", aHost.Run("click \"Next period\"", "show"));

			// another account with an entry; the totals of the chosen account only
			Acct aSavings = aHost.AddOfflineAcct("Savings", 0m);
			aHost.OpenAcct(aSavings, ViewID.Statement);
			_Entry(aHost, TODAY, "Bank", "10", "Income:Interest");
			// All accounts are selected so the new account counts: 2,373.70 + 10 of interest =
			// 2,383.70; unchecking it in the Accounts chooser, through the queued clicks, brings
			// the balance back to 2,373.70.
			ModelSession.Singleton.SelectAllAccts();
			aHost.Run("menu \"View/Category totals\"");
			Assert.Contains("Balance | 2,383.70", aHost.Run("show"));
			aHost.Answer("click Savings", "click OK");	// uncheck Savings
			Assert.Contains("Balance | 2,373.70", aHost.Run("click Accounts", "show"));
		}

		[Fact]
		public void Search_FromTheToolbarField_FindsEntriesByTextAndByAmount()
		{
			using BankingHost aHost = _CheckingWithEntries(out _);
			// The search runs from the toolbar's only search field; PerformClick submits the text,
			// and the wait command comes before show.
			NSSearchField aField = aHost.Window.Toolbar.Items.OfType<NSSearchToolbarItem>().Single().SearchField;
			aField.StringValue = "stadtwerke";
			aField.PerformClick(null);
			string sShown = aHost.Run("wait", "show");
			m_aOut.WriteLine(sShown);
			Assert.Contains("ModelTableView (1 rows)", sShown);
			Assert.Contains("| Checking | Stadtwerke |", sShown);	// the row names its account

			// An amount typed into the field finds the entry by its value, here the -42.10
			// groceries entry.
			aField.StringValue = "42.10";
			aField.PerformClick(null);
			sShown = aHost.Run("wait", "show");
			Assert.Contains("ModelTableView (1 rows)", sShown);
			Assert.Contains("Rewe", sShown);
		}

		[Fact]
		public void Outbox_ListsTheWaitingOrder_AndDeletesIt()
		{
			using BankingHost aHost = BankingHost.Open();
			Acct aAcct = aHost.AddOfflineAcct("Checking", 1000m);
			aHost.OpenAcct(aAcct, ViewID.Payments);
			aHost.Answer("type \"Name:\" Landlord", "type \"IBAN:\" DE02120300000000202051", "type \"Amount:\" 800", "type \"Purpose:\" Rent", "click OK");
			aHost.Run("click \"New Payment…\"");
			string sShown = aHost.Run("menu View/Outbox", "show");
			m_aOut.WriteLine(sShown);
			Assert.Contains("ModelTableView (1 rows)", sShown);
			Assert.Contains("Landlord", sShown);

			aHost.Answer("pick Delete");
			aHost.Run("rightclick ModelTableView 0", "click OK");	// the question's sheet
			Assert.Contains("ModelTableView (0 rows)", aHost.Run("show"));
		}

		[Fact]
		public void OnlineTraces_ListShowsTheDialogue_SavesMailsAndDeletes()
		{
			using BankingHost aHost = BankingHost.Open();
			// Adds a trace whose dialogue text both the saved file and the support mail are
			// expected to contain.
			OnlineTrace.Add(aHost.Model, "Send and receive", "HBCI> HKSAL\nBank> HISAL 1,000.00 EUR", ("Balance received", "Success"));
			string sFile = Path.Combine(aHost.Root, "trace.txt");
			// The queued replies run in the traces window: show it, press Save As…, and choose the
			// target path in the save panel.
			aHost.Answer("show", "click \"Save As…\"", "choose " + sFile);
			string sShown = aHost.Run("menu \"Extras/Online Traces…\"");
			m_aOut.WriteLine(sShown);
			Assert.Contains("Send and receive", sShown);
			Assert.Contains("HISAL 1,000.00 EUR", File.ReadAllText(sFile));

			aHost.Answer("click \"Send to Support…\"");
			Assert.Contains("HKSAL", aHost.Run("menu \"Extras/Online Traces…\""));	// the mail (a host effect) carries the dialogue

			// Delete and close run in the traces window; a new OnlineTracesView over the model
			// then confirms that nothing is left.
			aHost.Answer("click Delete", "close");
			aHost.Run("menu \"Extras/Online Traces…\"");
			Assert.Empty(new OnlineTracesView(aHost.Model).GetObjects());
		}

		[Fact]
		public void Accounts_ListWithTotal_AndTheHiddenAccountsOption()
		{
			using BankingHost aHost = BankingHost.Open();
			aHost.AddOfflineAcct("Checking", 1250.50m);
			Acct aSavings = aHost.AddOfflineAcct("Savings", 5000m);
			// The Excluded flag keeps Savings out of the list until Show Hidden Accounts is
			// clicked, taking it from one row to two.
			aSavings.Flags |= AcctFlags.Excluded;
			aHost.Controller.CommandNavigate(ViewID.ListAccounts_V0);
			string sShown = aHost.Run("wait", "show");
			m_aOut.WriteLine(sShown);
			Assert.Contains("ModelTableView (1 rows)", sShown);
			Assert.Contains("Checking", sShown);
			sShown = aHost.Run("click \"Show Hidden Accounts\"", "show");
			Assert.Contains("ModelTableView (2 rows)", sShown);
		}

		// ---- the rules ----

		[Fact]
		public void CategoryTotals_BudgetRatings_PerMonthsOfThePeriod()
		{
			using BankingHost aHost = _CheckingWithEntries(out _);
			// Budget changes on this category reach the rating only after Calculate, which is why
			// each one is followed by that call.
			Category aHousehold = aHost.Model.Categories.Add("Household");
			var aView = ModelViewFactory.CreateModelView<CategoryTotalsView>(ViewID.NavCategoryTotals_V0, null, aHost.Model);
			// Rows without a category are passed over by the ?. test before the Household row is
			// picked.
			object _Rating() => aView.GetObjects().Single(i => i.Category?.FullName == "Household").GetTableValue("BudgetRating");

			Assert.Equal(CategoryTotalsBudgetRating.None, _Rating());
			aHousehold.Budget = 200m;	// 126.30 of 200
			aView.Calculate();
			Assert.Equal(CategoryTotalsBudgetRating.UnderBudget, _Rating());
			aHousehold.Budget = 120m;	// up to 10 % over
			aView.Calculate();
			Assert.Equal(CategoryTotalsBudgetRating.OverBudget, _Rating());
			// 126.30 against 100 is about 26 % over, past the band that gives OverBudget, so it
			// rates FarOverBudget; against 120 it was about 5 % over.
			aHousehold.Budget = 100m;
			aView.Calculate();
			Assert.Equal(CategoryTotalsBudgetRating.FarOverBudget, _Rating());
			// a year's budget is twelve months': far below
			DateTime tYear = new DateTime(DateTime.Today.Year, 1, 1);
			// Over a whole year the last budget of 100 counts twelve times, 1200 against 126.30,
			// so Household is under budget again.
			aView.SelectRange(tYear, tYear.AddYears(1).AddDays(-1), null);
			Assert.Equal(CategoryTotalsBudgetRating.UnderBudget, _Rating());
			Assert.Equal(DateTime.Today.Year.ToString(), aView.CurrentSelection.Title);

			// expanding a category lists its subcategories
			var aItem = aView.GetObjects().Single(i => i.Category?.FullName == "Household");
			// Expand is true only when it changes something: the first call opens Household and
			// lists Energy, the second finds it already open, and Collapse closes it.
			Assert.True(aView.Expand(aItem.Bucket, aItem.Category));
			Assert.Contains(aView.GetObjects(), i => i.Category?.FullName == "Household:Energy");
			Assert.False(aView.Expand(aItem.Bucket, aItem.Category));
			Assert.True(aView.Collapse(aItem.Bucket, aItem.Category));
		}

		[Fact]
		public void Search_MatchesNamePurposeIbanCategory_OrTheAbsoluteAmount()
		{
			using BankingHost aHost = _CheckingWithEntries(out _);
			var aSearch = ModelViewFactory.CreateModelView<SearchView>(ViewID.Search_V0, null, aHost.Model);
			// Runs a search and returns the found names sorted, so the asserts do not depend on
			// row order.
			string[] _Found(string s, bool fAmount) { aSearch.UpdateSearch(s, fAmount); return aSearch.GetObjects().Select(p => p.Name).OrderBy(n => n).ToArray(); }

			// Text matches ignore case and reach the category, so household finds both household
			// entries; with the amount flag the absolute value is compared, so 84.20 and -84.2
			// both find the -84.20 entry.
			Assert.Equal(new[] { "Rewe", "Stadtwerke" }, _Found("household", false));
			Assert.Equal(new[] { "Employer Ltd" }, _Found("EMPLOYER", false));
			Assert.Equal(new[] { "Stadtwerke" }, _Found("84.20", true));
			Assert.Equal(new[] { "Stadtwerke" }, _Found("-84.2", true));
			// The badge counts the hits of the last search, here one.
			Assert.Equal("1", aSearch.BadgeText);
			Assert.Empty(_Found("84.2", false));	// as text, no name has it
			Assert.Empty(_Found("", true));
		}

		[Fact]
		public void Mandates_HiddenOutdatedAndSingle_AsTheOptionsSay()
		{
			using BankingHost aHost = BankingHost.Open();
			aHost.Run("menu View/Mandates");
			string sOld = DateTime.Today.AddYears(-4).ToShortDateString();
			// Four mandates: A plain, B hidden, C signed four years ago and so outdated, D single;
			// empty option strings are filtered out of the queued replies.
			foreach (string[] v in new[] { new[] { "A", TODAY, "" }, new[] { "B", TODAY, "click Hidden" }, new[] { "C", sOld, "" }, new[] { "D", TODAY, "click Single" } })
			{
				aHost.Answer(new[] { "type \"Mandate ID:\" " + v[0], "type Name: " + v[0], "type \"Signed Date:\" " + v[1], v[2], "click OK" }.Where(s => s != "").ToArray());
				aHost.Run("click \"New Mandate…\"");
			}
			var aView = ModelViewFactory.CreateModelView<MandatesView>(ViewID.NavMandates_V0, null, aHost.Model);
			string _Shown() => string.Concat(aView.GetObjects().Select(m => m.MandateID));

			// By default hidden and outdated mandates are left out and single ones shown, giving
			// AD; each option then adds or removes its own letter.
			Assert.Equal("AD", _Shown());
			aView.ShowHidden = true;
			Assert.Equal("ABD", _Shown());
			aView.ShowOutdated = true;
			Assert.Equal("ABCD", _Shown());
			aView.ShowSingle = false;
			Assert.Equal("ABC", _Shown());
			// the toolbar's toggles do the same
			Assert.Contains("ModelTableView (2 rows)", aHost.Run("show"));
			Assert.Contains("ModelTableView (3 rows)", aHost.Run("click \"Show Hidden\"", "show"));
		}
	}
}
