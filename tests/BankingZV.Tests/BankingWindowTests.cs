/*
 * Starts the program the way Main does, from the start window's login into the banking window, and
 * checks the window's menus, sidebar, editors, notifications and licensing through console
 * commands. _LaunchStartWindow prepares a closed wallet in its own folder, sets the start window's
 * open handler to MainController.Create and runs the queued commands in one console run. The other
 * tests use BankingHost, which opens the banking window over a new wallet directly. The model side
 * is checked by balances of groups and of all accounts under the account flags, and by reading a
 * saved model back from the wallet.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using Galvira.AppBase;
using Galvira.Biometric;
using Galvira.FinModel;
using Galvira.InAppPurchase;
using Galvira.AppBase.Apple;
using Galvira.MacBackingShared;
using Galvira.SuperWallet;
using Galvira.Swat;
using Xunit;

namespace BankingZV.Tests
{
	/// <summary>
	/// The program's start chain into the banking window (part 003) and the banking model's core.
	/// </summary>
	public class BankingWindowTests
	{
		/// <summary>
		/// The start window as Main starts it: SwatAppDelegate, whose OpenWalletHandler is MainController.Create,
		/// over a closed wallet "Household"; the console then runs the given lines.
		/// </summary>
		static (StringWriter, WalletInfo) _LaunchStartWindow(params string[] vsCommands)
		{
			// The given commands are handed to the console host here and run only when RunConsole
			// is called at the end.
			StringWriter aConsole = TestHost.Start(vsCommands);
			string sRoot = TestHost.NewFolder();
			// Clearing the manager makes the getter hand out a fresh one for this folder.
			WalletManager.Singleton = null;
			WalletManager aWallets = WalletManager.Singleton;
			// With the cloud service removed, wallets are kept only in the local folders set
			// below.
			if (aWallets.CloudAvailable) {
				aWallets.RemoveCloudService();
			}
			aWallets.WalletFilesPath = Directory.CreateDirectory(Path.Combine(sRoot, "Wallets")).FullName;
			aWallets.BackupPath = Directory.CreateDirectory(Path.Combine(sRoot, "Backups")).FullName;
			WalletInfo aWallet = aWallets.CreateWallet("Household" + WalletManager.WalletSuffix, BankingHost.PASSWORD);
			// The wallet is closed so the start window has to open it with its password.
			aWallet.Close();
			ModelLicense.Singleton ??= new ModelLicenseImpl();
			NSApplication.SharedApplication.MainMenu = new NSMenu("Main");
			var aSwat = new SwatAppDelegate { EditMenu = new NSMenuItem("Edit") { Submenu = new NSMenu("Edit") } };
			// Opening a wallet from the start window leads into MainController.Create, as in the
			// program.
			aSwat.OpenWalletHandler = (aHost, aInfo, fnCompletion) => MainController.Create(aHost, aInfo, fnCompletion);
			TouchKey.SetTouchKeyImpl(new TouchKeyImpl());
			aSwat.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification", NSApplication.SharedApplication));
			// Runs the queued commands; the returned console holds everything they printed.
			NSApplication.RunConsole();
			return (aConsole, aWallet);
		}

		[Fact]
		public void Login_OpensTheBankingWindow_WithItsMenusAndToolbar()
		{
			// The password is typed and confirmed with return; "wait 1" lets the banking window
			// open before menus and views are listed.
			var (aConsole, aWallet) = _LaunchStartWindow("type Password " + BankingHost.PASSWORD, "key PasswordField return", "wait 1", "menus", "show");
			NSWindow aWindow = NSApplication.SharedApplication.KeyWindow;
			Assert.True(aWallet.IsOpen);
			Assert.IsType<BankingMainWindow>(aWindow);
			foreach (string sMenu in new[] { "Account >", "Payments >", "View >", "Help >" }) {
				Assert.Contains(sMenu, aConsole.ToString());
			}
			Assert.Contains("Send and Receive", aWindow.Toolbar.Items.Select(aItem => aItem.Label));
			Assert.Contains("#31 NSButton \"New Account…\"", aConsole.ToString());
		}

		[Fact]
		public void ClosingTheWindow_ClosesTheWalletAndBringsBackTheStartWindow()
		{
			// Closing the wallet from the Account menu ends the session and shows the start window
			// again.
			var (aConsole, aWallet) = _LaunchStartWindow("type Password " + BankingHost.PASSWORD, "key PasswordField return", "wait 1", "menu \"Account/Close Wallet\"", "wait 1", "show");
			Assert.False(aWallet.IsOpen);
			Assert.IsType<SwatMainWindow>(NSApplication.SharedApplication.KeyWindow);
			Assert.Null(ModelSession.Singleton);
		}

		[Fact]
		public void WelcomeNewAccount_AddsAnOfflineAccountThatTheSidebarLists()
		{
			using BankingHost aHost = BankingHost.Open();
			// The new account form reads a name, an opening balance and Add.
			aHost.Answer("type \"Account name:\" Checking", "type \"Opening balance:\" 1250.50", "click Add");
			string sShown = aHost.Run("click \"New Account…\"", "show");

			// The sidebar lists the new account as row 2, with its balance in EUR.
			Assert.Contains("row 2: 1,250.50 EUR Checking Offline account", sShown);
			Assert.Equal(1250.50M, aHost.Model.Accts.GetAccts(AcctTypes.All, false, false).Single().Balance);
		}

		[Fact]
		public void AccountEditor_NewGroupMoveHideDelete()
		{
			using BankingHost aHost = BankingHost.Open();
			Acct aChecking = aHost.AddOfflineAcct("Checking", 100m);
			Acct aSavings = aHost.AddOfflineAcct("Savings", 200m);
			// Inside the editor a new group is made, row 0 of view #5 is selected and moved down
			// twice, which by the assertion puts Checking into the group.
			aHost.Answer("click \"New Group…\"", "type \"Group name:\" Private", "click OK",
				"select #5 0", "click \"Move down\"", "click \"Move down\"", "close");
			aHost.Run("menu \"Account/Edit Accounts and Groups…\"");
			Assert.Equal("Private", aChecking.Group?.GroupName);

			// By the assertions, the hidden row is Savings and the deleted row is the group, which
			// leaves Checking without a group.
			aHost.Answer("select #5 0", "click \"Hide selected accounts\"", "select #5 1", "click Delete", "click OK", "close");
			aHost.Run("menu \"Account/Edit Accounts and Groups…\"");
			Assert.True((aSavings.Flags & AcctFlags.Excluded) != 0);
			Assert.Null(aChecking.Group);
			Assert.Equal(0, aHost.Model.Groups.Count);
			// A hidden account no longer appears in the window.
			Assert.DoesNotContain("Savings", aHost.Run("show"));
		}

		[Fact]
		public void Notifications_AreListedAndDismissed()
		{
			using BankingHost aHost = BankingHost.Open();
			Assert.Contains("TextField \"Add your first account\"", aHost.Run("show"));

			// The control numbered #10 dismisses the first notification, and the next one takes
			// its place.
			string sShown = aHost.Run("click #10", "show");

			Assert.DoesNotContain("Add your first account", sShown);
			Assert.Contains("TextField \"Not licensed\"", sShown);
		}

		[Fact]
		public void Notification_ExpandsAndCollapsesAtOnce_ItsButtonSaysWhatItWillDo()
		{
			using BankingHost aHost = BankingHost.Open();
			Assert.Contains("row 0: Add your first account Show more", aHost.Run("show"));
			// "Show more" adds the notification's text at once, and the button's title turns into
			// "Show less".
			Assert.Contains("row 0: Add your first account Click here to add an account kept by hand, with its opening balance. Show less", aHost.Run("click \"Show more\"", "show"));
			Assert.Contains("row 0: Add your first account Show more", aHost.Run("click \"Show less\"", "show"));
		}

		[Fact]
		public void EveryView_OpensFromTheSidebarAndTheTabBar()
		{
			using BankingHost aHost = BankingHost.Open();
			Acct aChecking = aHost.AddOfflineAcct("Checking", 100m);
			// Selects the account's row in the sidebar so its tabs can be clicked.
			aHost.Run("select #5 1");
			foreach (string sTab in new[] { "Payments", "\"Standing orders\"", "Files", "Statement" }) {
				aHost.Run("click " + sTab);
			}
			foreach (string sView in new[] { "\"All Accounts\"", "Outbox", "\"Category totals\"", "Payees", "Payers", "Invoices", "Mandates", "Categories", "\"Exchange rates\"", "\"Bank contacts\"", "Welcome" }) {
				aHost.Run("menu \"View/" + sView.Trim('"') + "\"");
			}
			// A leading line break is added so the console's first line is checked as well; no
			// line in the output may start with either marker while every view is opened.
			Assert.DoesNotContain("\n! ", "\n" + aHost.Console);
			Assert.DoesNotContain("\n? ", "\n" + aHost.Console);
		}

		[Fact]
		public void LicenseCommand_ReachesTheLicensePanel_OrTheStoreInTheAppStoreBuild()
		{
			using BankingHost aHost = BankingHost.Open();
			aHost.Answer("show", "click Done");
			aHost.Run("menu \"Extras/License…\"");

			Assert.Contains("TextField \"License key:\"", aHost.Console.ToString());
			Assert.False(App.Singleton.License.IsLicensed);

			// Marks the app as sandboxed; the new app singleton then starts with the store's
			// purchases.
			App.Singleton.Settings.SetValue(App.SETTING_APPSANDBOXED, "True");
			try
			{
				App.SetAppSingleton(new AppImpl(), null);	// the app starts as the App Store build
				aHost.Answer("wait", "show", "click Done");
				aHost.Run("menu \"Extras/License…\"");

				Assert.Contains("window \"Purchases\"", aHost.Console.ToString());
			}
			finally
			{
				// Resets the setting and the store so later tests in this process start without
				// them.
				App.Singleton.Settings.SetValue(App.SETTING_APPSANDBOXED, null);
				InAppStore.Singleton = null;
			}
		}

		[Fact]
		public void Balances_OfGroupsAndAllAccounts_FollowTheFlags()
		{
			using BankingHost aHost = BankingHost.Open();
			Acct aChecking = aHost.AddOfflineAcct("Checking", 100m);
			Acct aSavings = aHost.AddOfflineAcct("Savings", 250m);
			Acct aCard = aHost.AddOfflineAcct("Card", -40m);
			// A group made in code; both accounts join it by its OID.
			var aGroup = new AcctGroup(aHost.Model) { GroupName = "Private" };
			aHost.Model.Groups.Add(aGroup);
			aChecking.GroupOID = aGroup.OID;
			aSavings.GroupOID = aGroup.OID;

			ModelSession.Singleton.SelectAllAccts();
			var aAll = (AllAccts)ModelSession.Singleton.SelectedAcctChoice;

			// The group sums 100 + 250 = 350, and all accounts together 100 + 250 − 40 = 310.
			Assert.Equal(350M, aGroup.DecValue);
			Assert.Equal(310M, aAll.DecValue);

			// Once Savings is excluded from sums, the group is 100 and all accounts 100 − 40 = 60.
			aSavings.Flags |= AcctFlags.ExcludedFromSum;
			Assert.Equal(100M, aGroup.DecValue);
			Assert.Equal(60M, aAll.DecValue);
		}

		[Fact]
		public void SavedModel_IsReadBackFromTheWallet()
		{
			using BankingHost aHost = BankingHost.Open();
			Acct aChecking = aHost.AddOfflineAcct("Checking", 100m, "DE02120300000000202051");
			var aGroup = new AcctGroup(aHost.Model) { GroupName = "Private" };
			aHost.Model.Groups.Add(aGroup);
			aChecking.GroupOID = aGroup.OID;

			// Reopen closes the window and the session and then shows a new window over the same
			// open wallet, so the account and group are read back from it.
			aHost.Reopen();

			Acct aRead = aHost.Model.Accts.GetAccts(AcctTypes.All, false, false).Single();
			Assert.Equal("Checking", aRead.ListPrimaryText);
			Assert.Equal(100M, aRead.Balance);
			Assert.Equal("Private", aRead.Group.GroupName);
		}

		[Fact]
		public void PaymentsMenu_NewPaymentAndStandingOrder_OpenTheFormsOfTheSelectedAccount()
		{
			using BankingHost aHost = BankingHost.Open();
			aHost.OpenAcct(aHost.AddOfflineAcct("Checking", 100m), ViewID.Statement);
			// Each of the two forms is shown and then cancelled.
			aHost.Answer("show", "click Cancel", "show", "click Cancel");
			// "menus" lists the menus after both forms have closed.
			string sShown = aHost.Run("menu \"Payments/New Payment/Transfer…\"", "menu \"Payments/New Standing Order/Standing Order…\"", "menus");

			Assert.Contains("modal window \"Payment\"", sShown);
			Assert.Contains("modal window \"Standing Order\"", sShown);
			Assert.Contains("  Quit BankingZV", sShown);
			Assert.DoesNotContain("\n! ", "\n" + aHost.Console);
		}

		[Fact]
		public void MoreActions_OfThePaymentsTab_ShowTheRow_AndTheItemsTheCodeDisablesAreOff()
		{
			using BankingHost aHost = BankingHost.Open();
			Acct aAcct = aHost.AddOfflineAcct("Checking", 500m);
			aHost.OpenAcct(aAcct, ViewID.Payments);
			aHost.Answer("type \"Name:\" \"Power Co\"", "type \"IBAN:\" DE02120300000000202051", "type \"Amount:\" 55.20", "click OK");
			// Creates one payment without a purpose and selects its row for the context menu.
			aHost.Run("click \"New Payment…\"", "select ModelTableView 0");
			aHost.Answer("pick Show…", "show", "click Close");
			// The menu lists its items with numbers; the queued pick opens the row's form, which
			// is shown and closed.
			string sShown = aHost.Run("click \"More actions\"");

			Assert.Contains("0: Show…\n", sShown);
			Assert.Contains("1: Edit… [off]", sShown);		// the menu's validateMenuItem: (a private export) disables it
			Assert.Contains("modal window \"Payment\"", sShown);
			Assert.Contains("TextField \"Power Co\"", sShown);
		}
	}
}
