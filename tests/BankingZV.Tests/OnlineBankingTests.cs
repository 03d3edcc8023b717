using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.StandIn.Bank;
using Xunit;
using Xunit.Abstractions;

namespace BankingZV.Tests
{
	/// <summary>
	/// Online banking through the banking window and the console, on a copy of the sample bank (the setting
	/// BankFolder points at it): a bank contact brings its accounts, send and receive merges the entries once, an order
	/// from the outbox is booked and comes back, a wrong PIN is refused with a trace, and -Cmd does the same without the window.
	/// </summary>
	public class OnlineBankingTests
	{
		const string GIRO = "DE73100200300001234567";
		const string BERND = "DE89100200300007654321";

		readonly ITestOutputHelper m_aOut;
		public OnlineBankingTests(ITestOutputHelper aOut) { m_aOut = aOut; }

		/// <summary>A copy of the sample bank in a new folder, named by the setting BankFolder.</summary>
		static string _Bank()
		{
			string sFolder = TestHost.NewFolder();
			foreach (string sFile in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "BankSample"), "*.json")) {
				File.Copy(sFile, Path.Combine(sFolder, Path.GetFileName(sFile)));
			}
			App.Singleton.Settings.SetValue(OnlineBanking.SETTING_BANKFOLDER, sFolder);
			return sFolder;
		}

		/// <summary>A banking window whose wallet got anna's contact through Account → New Bank Contact….</summary>
		static BankingHost _WithAnna(out string sBank, string sPin = "12345", bool fKeepPin = true)
		{
			sBank = _Bank();
			BankingHost aHost = BankingHost.Open();
			aHost.Answer(new[] { "type \"Bank code:\" 10020030", "type Login: anna", "type PIN: " + sPin }
				.Concat(fKeepPin ? new string[0] : new[] { "click \"Keep the PIN in the wallet (else it is asked at each send and receive)\"" })
				.Concat(new[] { "click Add" }).ToArray());
			aHost.Run("menu \"Account/New Bank Contact…\"", "wait");
			return aHost;
		}

		static Acct _Acct(Model aModel, string sIBAN) => aModel.Accts.GetAccts(AcctTypes.All, true, true).Single(a => a.IBAN == sIBAN);
		static AcctStmtEntry[] _Entries(Acct aAcct) => new AcctStmtView(aAcct).GetObjects();
		static OutboxOrder[] _Outbox(Model aModel) => ModelViewFactory.CreateModelView<OutboxView>(ViewID.NavOutbox_V0, null, aModel).GetObjects();

		/// <summary>Bernd (EBICS) pays anna: a new booking on anna's giro.</summary>
		static void _BerndPaysAnna(string sBank, decimal dAmount, string sPurpose)
		{
			BankSession aBernd = BankFolder.Open(sBank).LogInEbics("GALVTEST", "BECKER01", "BERND", "54321").Value;
			Assert.True(aBernd.SendTransfer(new BankTransfer { FromIBAN = BERND, PayeeName = "Anna Albers", PayeeIBAN = GIRO, Amount = dAmount, Currency = "EUR", Purpose = sPurpose }).Ok);
		}

		[Fact]
		public void Contact_FinTSAndEbics_BringTheirAccountsBalancesAndTraces()
		{
			using BankingHost aHost = _WithAnna(out string sBank);
			Model aModel = aHost.Model;
			string sShown = aHost.Run("show");
			m_aOut.WriteLine(sShown);

			OnlineContact aAnna = aModel.Contacts.Single();
			Assert.Equal("Galvira Testbank (Anna Albers)", aAnna.Name);
			Assert.True(aAnna.HasStoredPin);
			Assert.Equal(new[] { "Girokonto", "Dollar-Tagesgeld", "Depot" }, aModel.Accts.GetAccts(AcctTypes.All, true, true).Select(a => a.AcctName));
			Assert.All(aModel.Accts.GetAccts(AcctTypes.All, true, true), a => Assert.True(a.IsOnlineAccount));
			Acct aGiro = _Acct(aModel, GIRO);
			Assert.Equal(5, new AcctStmtView(aGiro).GetObjects().Length);
			Assert.Equal(2480.35m, aGiro.Balance);
			Assert.Equal(aGiro.Balance, new AcctStmtView(aGiro).GetObjects().Last().BookBalance);	// the running balance ends at the bank's
			Assert.Single(new AcctStosView(aGiro).GetObjects());
			Assert.Single(new AcctPayChecksView(aGiro).GetObjects());
			Assert.Equal(2, new AcctPortfView(_Acct(aModel, "DE19100200300009000001")).GetObjects().Length);
			Assert.Contains("2,480.35 EUR Girokonto DE73 1002 0030 0001 2345 67", sShown);
			Assert.Contains("New Bank Contact: 3 new accounts, 6 new entries, 0 orders sent.", sShown);	// the docket bar
			OnlineTrace aTrace = new OnlineTracesView(aModel).GetObjects().Single();
			Assert.Contains("> Login: anna", aTrace.LoadTraceData().TraceText);
			Assert.Contains("Statement DE73 1002 0030 0001 2345 67", aTrace.DocketItems.ToArray().Select(i => i.Text));

			// an EBICS contact: its form asks host, partner and user id and the password
			aHost.Answer("type \"Host ID:\" GALVTEST", "type \"Partner ID:\" BECKER01", "type \"User ID:\" BERND", "type Password: 54321", "click Add");
			aHost.Run("menu \"Account/New EBICS Contact…\"", "wait");
			Assert.Equal(2, aModel.Contacts.Count);
			Assert.Equal("EBICS", aModel.Contacts.Last().Kind);
			Assert.Equal("Geschäftskonto", _Acct(aModel, BERND).AcctName);

			// the wallet keeps them
			Model aSaved = aHost.ReopenModel();
			Assert.Equal(4, aSaved.Accts.Count);
			Assert.Equal(2480.35m, _Acct(aSaved, GIRO).Balance);
		}

		[Fact]
		public void SendReceive_BringsNewEntriesOnce_UpdatesBalances_AndFetchesRates()
		{
			using BankingHost aHost = _WithAnna(out string sBank);
			Acct aGiro = _Acct(aHost.Model, GIRO);
			_BerndPaysAnna(sBank, 250m, "Invoice 7");

			string sShown = aHost.Run("menu \"Payments/Send and Receive\"", "wait", "show");
			Assert.Contains("Send and receive: 0 new accounts, 1 new entries, 0 orders sent.", sShown);
			Assert.Equal(6, _Entries(aGiro).Length);
			Assert.Equal(2730.35m, aGiro.Balance);
			Assert.Equal("Invoice 7", new AcctStmtView(aGiro).GetObjects().Last().Purpose);
			Assert.Equal(2730.35m, new AcctStmtView(aGiro).GetObjects().Last().BookBalance);

			// a second run adds none, also from the bank contacts list's command and the account's own command
			aHost.Run("menu \"View/Bank contacts\"", "click \"Send and receive\"", "wait");
			aHost.OpenAcct(aGiro, ViewID.Statement);
			sShown = aHost.Run("click \"Send and Receive\"", "wait", "show");
			Assert.Contains("0 new entries", sShown);
			Assert.Equal(6, _Entries(aGiro).Length);
			Assert.Equal(6, _Entries(aGiro).Select(e => e.Purpose).Distinct().Count());

			// exchange rates came with it, and the USD account counts in the total
			Assert.Equal(3, ModelViewFactory.CreateModelView<ExchangeRatesView>(ViewID.NavExchangeRates_V0, null, aHost.Model).GetObjects().Length);
			Assert.Contains("< 1 EUR = 1.0832 USD", new OnlineTracesView(aHost.Model).GetObjects().First().LoadTraceData().TraceText);	// in the send and receive's trace

			// a category given to a booked entry keeps the bank's value date
			aHost.Answer("pick Edit…", "type \"Category:\" Housing", "click OK");
			aHost.Run("select ModelTableView 0", "click \"More actions\"");
			AcctStmtEntry aRent = _Entries(aGiro).First();
			Assert.Equal(("Housing", new DateTime(2026, 11, 1)), (aRent.UserCategory, aRent.ValueDate));
		}

		[Fact]
		public void AllAccounts_StatementOrderAndPaymentSums_AreConvertedToTheChosenCurrency()
		{
			using BankingHost aHost = _WithAnna(out _);
			string sShown = aHost.Run("menu View/Account", "show");
			Assert.Contains("Balance 23,171.29 EUR", sShown);				// 2,480.35 + 5,200.00 USD / 1.0832 + 15,890.35 (the depot)
			Assert.Contains("Opening balance 21,816.91 EUR", sShown);		// 1,137.42 + 5,187.60 USD / 1.0832 + 15,890.35 (the depot has no entries)

			// a standing order and a payment of the USD account count converted in the sums of the standing orders and payments
			string[] vsOrder = { "type \"Name:\" Landlord", "type \"IBAN:\" DE12500105170648489890", "type \"Purpose:\" Rent", "type \"Amount:\" 100", "click OK" };
			Acct aDollars = _Acct(aHost.Model, "DE46100200300001234568");
			aHost.OpenAcct(aDollars, ViewID.StandingOrders);
			aHost.Answer(vsOrder);
			aHost.Run("click \"New Standing Order…\"");
			Assert.Contains("Per month -942.32 EUR", aHost.Run("select HomeTableView 2", "click \"Standing orders\"", "show"));	// 850.00 + 100.00 USD / 1.0832
			aHost.OpenAcct(aDollars, ViewID.Payments);
			aHost.Answer(vsOrder);
			aHost.Run("click \"New Payment…\"");
			Assert.Contains("Total -92.32 EUR", aHost.Run("select HomeTableView 2", "click Payments", "show"));
		}

		[Fact]
		public void CategoryTotals_OverAllAccounts_AreConvertedByTheRates()
		{
			using BankingHost aHost = _WithAnna(out _);
			var aView = ModelViewFactory.CreateModelView<CategoryTotalsView>(ViewID.NavCategoryTotals_V0, null, aHost.Model);
			aView.SelectRange(new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), null);
			Assert.Equal(3161.45m, Math.Round((decimal)aView.CategoryTotals.First().GetTableValue("Value"), 2));	// 3,150.00 EUR + 12.40 USD / 1.0832
			Assert.Equal(2246.55m, Math.Round(aView.StatusValue, 2));					// less 850.00 and 64.90 EUR
		}

		[Fact]
		public void ExchangeRates_ShowTheDecimalsTheBankGave_InTheListAndTheForm()
		{
			using BankingHost aHost = _WithAnna(out _);
			Assert.Contains("USD | EUR | 1.0832 |", aHost.Run("menu \"View/Exchange rates\"", "show"));
			aHost.Answer("show", "close");
			Assert.Contains("TextField \"1.0832\"", aHost.Run("open #48 2"));
		}

		[Fact]
		public void Outbox_PaymentIsBookedAndComesBack_ARefusedOrderStaysWithItsError()
		{
			using BankingHost aHost = _WithAnna(out string sBank);
			Model aModel = aHost.Model;
			Acct aGiro = _Acct(aModel, GIRO);
			aHost.OpenAcct(aGiro, ViewID.Payments);
			aHost.Answer("type \"Name:\" \"Bernd Becker\"", "type \"IBAN:\" " + BERND, "type \"Purpose:\" \"Invoice 42\"", "type \"Amount:\" 100", "click OK",
				"type \"Name:\" \"Too much\"", "type \"IBAN:\" DE12500105170648489890", "type \"Purpose:\" Yacht", "type \"Amount:\" 99999", "click OK");
			aHost.Run("click \"New Payment…\"", "click \"New Payment…\"");
			Assert.Equal(2, _Outbox(aModel).Length);

			// the outbox's Send: the bank takes the first, refuses the second (the limit); an alert says why
			string sShown = aHost.Run("menu View/Outbox", "click Send", "wait", "show", "click OK");
			m_aOut.WriteLine(sShown);
			OutboxOrder aRefused = _Outbox(aModel).Single();
			Assert.Equal("Too much", aRefused.Name);
			Assert.NotNull(aRefused.Error);
			Assert.Equal(ModelIconOverlay.Failure, aRefused.IconOverlay);
			Assert.Contains(aRefused.Error, sShown);	// the alert

			// the bank booked it: bernd got it, and it comes back as anna's entry with send and receive
			BankSession aBernd = BankFolder.Open(sBank).LogInEbics("GALVTEST", "BECKER01", "BERND", "54321").Value;
			Assert.Contains(aBernd.GetEntries(BERND, DateTime.Today).Value, e => e.Amount == 100m && e.Purpose == "Invoice 42");
			aHost.Run("menu \"Payments/Send and Receive\"", "wait", "click OK");
			Assert.Contains(_Entries(aGiro), e => e.Amount == -100m && e.Purpose == "Invoice 42");
			Assert.Equal(2380.35m, aGiro.Balance);
			Assert.Single(_Outbox(aModel));	// the refused one still waits
			Assert.Contains(new OnlineTracesView(aModel).GetObjects(), t => t.Title.StartsWith("Send orders") && t.LoadTraceData().TraceText.Contains("Invoice 42"));

			// BulkOrders (a notification's action) puts payments into the outbox and hands back their orders
			Assert.Single(BulkOrders.BulkSubmitOrder(aModel, new AcctPaymtsView(aGiro).GetObjects().Where(p => !p.Sent).ToArray()));
		}

		[Fact]
		public void WrongPin_IsRefusedWithATrace_AndAPinNotKeptIsAsked()
		{
			string sBank = _Bank();
			using BankingHost aHost = BankingHost.Open();
			// a wrong PIN: the form stays open with the bank's message; cancelled, nothing is added but the trace
			aHost.Answer("type \"Bank code:\" 10020030", "type Login: anna", "type PIN: 99999", "click Add", "show", "click OK", "click Cancel");
			string sShown = aHost.Run("menu \"Account/New Bank Contact…\"", "wait");
			m_aOut.WriteLine(sShown);
			Assert.Contains("PIN", sShown);
			Assert.Equal(0, aHost.Model.Contacts.Count);
			Assert.Equal(0, aHost.Model.Accts.Count);
			OnlineTrace aTrace = new OnlineTracesView(aHost.Model).GetObjects().Single();
			Assert.Equal("Failure", aTrace.DocketItems.WorstIcon);
			Assert.Contains("> PIN: *****", aTrace.LoadTraceData().TraceText);
			aHost.Dispose();

			// a contact that keeps no PIN: send and receive asks for it
			using BankingHost aAnna = _WithAnna(out sBank, "12345", false);
			Assert.False(aAnna.Model.Contacts.Single().HasStoredPin);
			_BerndPaysAnna(sBank, 10m, "Coffee");
			aAnna.Answer("show", "type PIN: 12345", "click OK");
			sShown = aAnna.Run("menu \"Payments/Send and Receive\"", "wait");
			Assert.Contains("PIN for Galvira Testbank (Anna Albers)", sShown);
			Assert.Contains(_Entries(_Acct(aAnna.Model, GIRO)), e => e.Purpose == "Coffee");

			// a wrong one there: an alert with the bank's message, and one more trace
			int nTraces = new OnlineTracesView(aAnna.Model).GetObjects().Length;
			aAnna.Answer("type PIN: 11111", "click OK");
			sShown = aAnna.Run("menu \"Payments/Send and Receive\"", "wait", "show", "click OK");
			Assert.Contains("Online banking", sShown);
			Assert.Equal(nTraces + 1, new OnlineTracesView(aAnna.Model).GetObjects().Length);
		}

		[Fact]
		public void ContactForm_RenamesTheContact_AndForgetsItsPin()
		{
			using BankingHost aHost = _WithAnna(out _);
			aHost.Answer("type Name: \"Anna's bank\"", "click \"Keep the PIN in the wallet (else it is asked at each send and receive)\"", "click OK", "click Done");
			string sShown = aHost.Run("menu \"View/Bank contacts\"", "open ModelTableView 0", "show");
			Assert.Contains("row 0: Anna's bank | FinTS", sShown);

			aHost.Answer("show", "click Cancel");
			sShown = aHost.Run("menu \"Payments/Send and Receive\"", "wait");
			Assert.Contains("PIN for Anna's bank", sShown);
			OnlineContact aSaved = aHost.ReopenModel().Contacts.Single();
			Assert.Equal("Anna's bank", aSaved.Name);
			Assert.False(aSaved.HasStoredPin);
		}

		[Fact]
		public void Depot_BringsItsTransactionsOnce_AndTheGiroItsAssets()
		{
			using BankingHost aHost = _WithAnna(out _);
			aHost.Run("menu \"Payments/Send and Receive\"", "wait");
			aHost.OpenAcct(_Acct(aHost.Model, "DE19100200300009000001"), ViewID.PortfolioTxns);
			string sShown = aHost.Run("show");
			Assert.Contains("ModelTableView (3 rows)", sShown);
			Assert.Contains("Apple Inc. | US0378331005 | 15.00 | 180.00 | 2,700.00", sShown);

			aHost.OpenAcct(_Acct(aHost.Model, GIRO), ViewID.Assets);
			sShown = aHost.Run("show");
			Assert.Contains("Bausparvertrag 4711 | ", sShown);
			Assert.Contains("Total value 20,550.00 EUR", sShown);
		}

		[Fact]
		public void CommandMode_ReceivesTheEntries_AndExitsNonZeroOnAWrongPassword()
		{
			string sBank;
			Galvira.Swat.WalletInfo aWallet;
			using (BankingHost aHost = _WithAnna(out sBank)) {
				aWallet = aHost.Wallet;
			}
			string sWallet = aWallet.FilePath;
			string sSettings = "{\"BankFolder\":\"" + sBank + "\",\"WalletManager_WalletFilesPath\":\"" + Path.GetDirectoryName(sWallet) + "\"}";
			_BerndPaysAnna(sBank, 42m, "By command");

			string sData = TestHost.NewFolder();
			Directory.CreateDirectory(Path.Combine(sData, "BankingZV"));
			File.WriteAllText(Path.Combine(sData, "BankingZV", "Settings.json"), sSettings);
			(int nRC, string sOut) = _Cmd(sData, "-Cmd", "-Wallet", "Household", "-Password", BankingHost.PASSWORD);
			m_aOut.WriteLine(sOut);
			Assert.Equal(0, nRC);
			Assert.Contains("0 new accounts, 1 new entries, 0 orders sent.", sOut);

			// the wallet holds the entry
			Assert.Equal(Galvira.SubFileSystem.SubFileResult.OK, aWallet.Open(BankingHost.PASSWORD));
			Model aModel = new Model(aWallet.WalletFile, aWallet.TouchKeyName);
			Assert.Contains(_Entries(_Acct(aModel, GIRO)), e => e.Purpose == "By command");
			aWallet.Close();

			(nRC, sOut) = _Cmd(sData, "-Cmd", "-Wallet", "Household", "-Password", "wrong#Password1");
			m_aOut.WriteLine(sOut);
			Assert.NotEqual(0, nRC);
		}

		/// <summary>Runs the program (its build beside the tests) with its own data folder; its exit code and output.</summary>
		static (int, string) _Cmd(string sDataHome, params string[] vsArgs)
		{
			var aStart = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
			aStart.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "BankingZV.dll"));
			foreach (string sArg in vsArgs) aStart.ArgumentList.Add(sArg);
			aStart.Environment["XDG_DATA_HOME"] = sDataHome;
			aStart.Environment["XDG_CONFIG_HOME"] = Path.Combine(sDataHome, "config");
			using Process aProcess = Process.Start(aStart);
			string sOut = aProcess.StandardOutput.ReadToEnd() + aProcess.StandardError.ReadToEnd();
			aProcess.WaitForExit();
			return (aProcess.ExitCode, sOut);
		}
	}
}
