using System;
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Biometric;
using Galvira.SubFileSystem;
using Galvira.SuperWallet;
using Galvira.Swat;
using LocalAuthentication;
using Xunit;
using Xunit.Abstractions;

namespace BankingZV.Tests
{
	/// <summary>
	/// The start window (part 007), shown by SwatAppDelegate's DidFinishLaunching on the console host and
	/// driven by console commands, over empty wallet folders.
	/// </summary>
	public class StartWindowTests
	{
		const string PASSWORD = "Secret#2026x";
		readonly ITestOutputHelper m_aOut;
		StringWriter m_aConsole;
		string m_sRoot;
		WalletInfo m_aOpened;
		NSWindow m_aBankingWindow;

		public StartWindowTests(ITestOutputHelper aOut) { m_aOut = aOut; }

		/// <summary>A fresh host answering the console lines, and a wallet manager over empty folders.</summary>
		WalletManager _Prepare(params string[] vsCommands)
		{
			// The console host takes these commands in order once RunConsole starts.
			m_aConsole = TestHost.Start(vsCommands);
			m_sRoot = TestHost.NewFolder();
			App.Singleton.Settings.SetValue("CloudFolderService_FolderPath", Path.Combine(m_sRoot, "Cloud"));
			// No biometrics, so the start window always logs in with the password.
			LAContext.StandInHasBiometrics = false;
			// Cleared so that the next read gives a manager built over this test's settings.
			WalletManager.Singleton = null;
			WalletManager aModel = WalletManager.Singleton;
			if (aModel.CloudAvailable) {
				aModel.RemoveCloudService();	// a cloud connected by another test (a setting): this window starts without one
			}
			aModel.WalletFilesPath = Directory.CreateDirectory(Path.Combine(m_sRoot, "Wallets")).FullName;
			aModel.BackupPath = Directory.CreateDirectory(Path.Combine(m_sRoot, "Backups")).FullName;
			// Read again after the paths changed, so the list shows the empty folder.
			aModel.RefreshWalletList();
			return aModel;
		}

		/// <summary>
		/// What Main, the main nib and AppDelegate do: a main menu and the nib's Edit menu, a SwatAppDelegate whose
		/// OpenWalletHandler shows a banking window (keeping the wallet alive, as part 003's does), then
		/// DidFinishLaunching; the console then runs the prepared commands.
		/// </summary>
		SwatAppDelegate _Launch()
		{
			NSApplication.SharedApplication.MainMenu = new NSMenu("Main");
			var aSwat = new SwatAppDelegate { EditMenu = new NSMenuItem("Edit") { Submenu = new NSMenu("Edit") } };
			aSwat.OpenWalletHandler = (aHost, aInfo, fnCompletion) => {
				m_aOpened = aInfo;
				m_aBankingWindow = new NSWindow(new CGRect(0, 0, 800, 600), NSWindowStyle.Titled | NSWindowStyle.Closable, NSBackingStore.Buffered, false) { Title = "Banking " + aInfo.WalletName };
				fnCompletion(new NSWindowController(m_aBankingWindow));
				SwatAppDelegate.Singleton.KeepAlive(true);
			};
			TouchKey.SetTouchKeyImpl(new TouchKeyImpl());
			aSwat.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification", NSApplication.SharedApplication));
			// Runs the prepared commands once the start window exists.
			NSApplication.RunConsole();
			m_aOut.WriteLine(m_aConsole.ToString());
			return aSwat;
		}

		/// <summary>A closed wallet in the wallet folder, made by the model.</summary>
		static WalletInfo _NewWallet(WalletManager aModel, string sName)
		{
			// The suffix makes the file count as a wallet in the folder.
			WalletInfo aWallet = aModel.CreateWallet(sName + WalletManager.WalletSuffix, PASSWORD);
			// Closed, so the start window has to log in to open it.
			aWallet.Close();
			return aWallet;
		}

		/// <summary>
		/// Null until a SwatAppDelegate exists.
		/// </summary>
		static NSWindow StartWindow => SwatAppDelegate.Singleton == null ? null : NSApplication.SharedApplication.Windows.OfType<SwatMainWindow>().FirstOrDefault();

		[Fact]
		public void MenuBar_HasItsSixMenus()
		{
			_Prepare("menus");
			_Launch();

			string[] vsMenus = NSApplication.SharedApplication.MainMenu.Items.Select(i => i.Submenu?.Title ?? i.Title).ToArray();
			Assert.Equal(new[] { "BankingZV", "Edit", "Wallet", "Cloud", "Help", "Window" }, vsMenus);
			Assert.Contains("New Wallet…", m_aConsole.ToString());
			Assert.Contains("Bring All to Front", m_aConsole.ToString());
		}

		[Fact]
		public void AddButton_CreatesAWalletThroughTheSetupWizard_AndListsIt()
		{
			// One answer per wizard page, in order; the last Next finishes the wizard and opens
			// the wallet.
			WalletManager aModel = _Prepare("click Add Wallet", "type Wallet Household", "click Next", "type Password " + PASSWORD, "click Next",
				"type \"Repeat password\" " + PASSWORD, "click Next", "click Next");
			_Launch();
			Assert.Equal("Household", m_aOpened?.WalletName);

			// the banking window closes: the start window comes back and lists the wallet
			m_aBankingWindow.PerformClose(null);
			// Runs one more command after the prepared ones are used up.
			NSApplication.ConsoleCommand("show");
			m_aOut.WriteLine(m_aConsole.ToString());
			Assert.False(m_aOpened.IsOpen);
			Assert.True(StartWindow.IsKeyWindow);
			Assert.Contains("NSTextField \"Household\"", m_aConsole.ToString());
			Assert.True(File.Exists(aModel.FindWallet("Household" + WalletManager.WalletSuffix).FilePath));
		}

		[Fact]
		public void Login_WithThePassword_ReachesOpenWalletHandler()
		{
			// Return in the password field logs in the same way as the button.
			WalletManager aModel = _Prepare("type Password " + PASSWORD, "key PasswordField return");
			WalletInfo aWallet = _NewWallet(aModel, "Household");
			_Launch();

			Assert.Same(aWallet, m_aOpened);
			Assert.True(aWallet.IsOpen);
			Assert.False(StartWindow.IsVisible);
			Assert.True(m_aBankingWindow.IsKeyWindow);
		}

		[Fact]
		public void Login_WithAWrongPassword_IsAnsweredWithItsError()
		{
			// Show the alert, close it, then show the start window again.
			WalletManager aModel = _Prepare("type Password wrong", "click Login", "show", "click OK", "show");
			WalletInfo aWallet = _NewWallet(aModel, "Household");
			_Launch();

			Assert.Null(m_aOpened);
			Assert.False(aWallet.IsOpen);
			Assert.Contains("modal alert \"" + aWallet.GetErrorMessage(SubFileResult.WrongPassword) + "\"", m_aConsole.ToString());
			Assert.True(StartWindow.IsKeyWindow);
		}

		[Fact]
		public void WalletOpen_TakesAWalletFileIntoTheList()
		{
			_Prepare();
			// A wallet file outside the wallet folder, so Open Wallet… has something to take in.
			string sPath = Path.Combine(Directory.CreateDirectory(Path.Combine(m_sRoot, "Elsewhere")).FullName, "Travel" + WalletManager.WalletSuffix);
			// Disposing the SubFile leaves the new file closed.
			using (var aFile = new SubFile()) {
				Assert.Equal(SubFileResult.OK, aFile.Create(sPath, PASSWORD));
			}
			// Set directly because the path is known only now; "choose" answers the open panel.
			NSApplication.ConsoleInput = new StringReader("menu Wallet/Open Wallet…\nchoose " + sPath + "\nshow\n");
			_Launch();

			WalletInfo aWallet = WalletManager.Singleton.FindWallet(sPath);
			try {
				Assert.NotNull(aWallet);
				Assert.Same(aWallet, ((SwatMainWindow)StartWindow).SelectedWallet);
				Assert.Contains("NSTextField \"Travel\"", m_aConsole.ToString());
			}
			finally {
				// the list of wallets kept elsewhere is a setting: leave it as it was
				if (aWallet != null) {
					WalletManager.Singleton.RemoveWallet(aWallet);
				}
			}
		}

		[Fact]
		public void ShowInFinder_RevealsTheSelectedWalletFile()
		{
			WalletManager aModel = _Prepare("menu Wallet/Show in Finder");
			WalletInfo aWallet = _NewWallet(aModel, "Household");
			_Launch();

			Assert.Contains("reveal " + aWallet.FilePath, m_aConsole.ToString());
		}

		[Fact]
		public void AutoLock_Timeout_ClosesTheOpenWallet()
		{
			// Logs in, then waits so the shortened timeout below can run out while the wallet is
			// open.
			WalletManager aModel = _Prepare("type Password " + PASSWORD, "key PasswordField return", "wait 2");
			WalletInfo aWallet = _NewWallet(aModel, "Household");
			int nTimeout = App.Singleton.Settings.Timeout;
			// The timeout is a shared setting, so it is restored in finally even if the launch
			// throws.
			App.Singleton.Settings.Timeout = 1000;
			try {
				_Launch();
			}
			finally {
				App.Singleton.Settings.Timeout = nTimeout;
			}

			Assert.Same(aWallet, m_aOpened);
			Assert.False(aWallet.IsOpen);
			Assert.False(m_aBankingWindow.IsVisible);
			Assert.True(StartWindow.IsKeyWindow);
		}
	}
}
