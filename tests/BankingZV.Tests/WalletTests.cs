/*
 * Drives the start forms' wallet commands against the real wallet model, with wallet files in
 * fresh temporary folders. Each test calls _Start with the console lines that the test host will
 * feed to the forms in the order they appear. _Start resets WalletManager.Singleton and points its
 * wallet, backup and cloud folders at a new root. A command's Execute then shows the forms, and
 * the assertions check the files, the results of Open, or the text gathered in m_aConsole.
 * _NewWallet needs the folders that _Start sets, so it is always called after _Start.
 */
using System;
using System.IO;
using AppKit;
using Galvira.AppBase;
using Galvira.Biometric;
using Galvira.Forms;
using Galvira.StartForms;
using Galvira.SubFileSystem;
using Galvira.Swat;
using LocalAuthentication;
using Security;
using Xunit;

namespace BankingZV.Tests
{
	/// <summary>
	/// The wallet jobs of the start forms (part 006) on the wallet model, on real wallet files in a temporary folder.
	/// </summary>
	public class WalletTests
	{
		/// <summary>
		/// Every wallet made by _NewWallet gets this password; the tests that change it check that
		/// this one no longer opens the wallet.
		/// </summary>
		const string PASSWORD = "Secret#2026x";
		/// <summary>
		/// Set by _Start to the writer that gathers the console output; it stays null in tests that
		/// never call _Start.
		/// </summary>
		StringWriter m_aConsole;

		/// <summary>The start forms' wallet manager over a bare window, as the start window joins it.</summary>
		class TestWalletManager : StartWalletManager
		{
			/// <summary>
			/// Forms shown by the commands are hosted on this window through the FormHost passed to
			/// the base.
			/// </summary>
			public TestWalletManager() : base(new FormHost(_Window())) { }

			static NSWindow _Window()
			{
				var aWindow = new NSWindow { Title = "SuperWallet" };
				// Brings the window to the front as key window before any form is shown over it.
				aWindow.MakeKeyAndOrderFront(null);
				return aWindow;
			}

			/// <summary>
			/// Only CreateWallet does anything here: it shows the setup wizard, so
			/// CommandWalletCreate leads into the pages that the console lines answer.
			/// </summary>
			public override void CreateWallet() { FormHost.ShowWizard(new StartSetupWizard(WalletManager)); }
			public override void OpenWallet() { }
			public override void ExportWallet(WalletInfo aWalletInfo) { }
		}

		/// <summary>A fresh host answering the given console lines, and a wallet manager over empty folders.</summary>
		TestWalletManager _Start(params string[] vsCommands)
		{
			// The answers are queued before any form is shown; the returned writer collects what
			// the forms print.
			m_aConsole = TestHost.Start(vsCommands);
			string sRoot = TestHost.NewFolder();
			// Keeps the cloud folder under the temporary root; the cloud test reads this same
			// setting back to find the pushed file.
			App.Singleton.Settings.SetValue("CloudFolderService_FolderPath", Path.Combine(sRoot, "Cloud"));
			// Biometrics start off; the Touch ID test turns them on after _Start.
			LAContext.StandInHasBiometrics = false;
			// Clearing the singleton and reading it again gives a manager that this test
			// configures on its own; the settings test uses the same steps to reload a stored
			// value.
			WalletManager.Singleton = null;
			WalletManager aModel = WalletManager.Singleton;
			aModel.WalletFilesPath = Directory.CreateDirectory(Path.Combine(sRoot, "Wallets")).FullName;
			aModel.BackupPath = Directory.CreateDirectory(Path.Combine(sRoot, "Backups")).FullName;
			// Builds the wallet list from the new, empty folder so it holds no wallets from other
			// tests.
			aModel.RefreshWalletList();
			return new TestWalletManager();
		}

		/// <summary>A closed wallet made by the model.</summary>
		static WalletInfo _NewWallet(TestWalletManager aManager, string sName)
		{
			// The name includes WalletManager.WalletSuffix; closing the wallet makes every test
			// begin from a closed wallet.
			WalletInfo aWallet = aManager.WalletManager.CreateWallet(sName + WalletManager.WalletSuffix, PASSWORD);
			aWallet.Close();
			return aWallet;
		}

		[Fact]
		public void CreateWallet_ThroughTheSetupWizard_OpensWithItsPassword()
		{
			// Pages in order: name, password, repeated password, then a last Next to finish the
			// wizard.
			TestWalletManager aManager = _Start("type Wallet Household", "click Next", "type Password " + PASSWORD, "click Next",
				"type \"Repeat password\" " + PASSWORD, "click Next", "click Next");

			new CommandWalletCreate(aManager).Execute(null);

			WalletInfo aWallet = aManager.WalletManager.FindWallet("Household" + WalletManager.WalletSuffix);
			Assert.True(File.Exists(aWallet.FilePath));
			// Closed first, so the Open below checks PASSWORD against the written file.
			aWallet.Close();
			Assert.Equal(SubFileResult.OK, aWallet.Open(PASSWORD));
		}

		[Fact]
		public void OpenWallet_WithAWrongPassword_IsRefused()
		{
			TestWalletManager aManager = _Start();
			WalletInfo aWallet = _NewWallet(aManager, "Household");

			SubFileResult nResult = aWallet.Open("not the password");

			Assert.Equal(SubFileResult.WrongPassword, nResult);
			Assert.NotNull(aWallet.GetErrorMessage(nResult));
		}

		[Fact]
		public void RenameWallet_RenamesTheFile()
		{
			// "type Household Savings" types Savings into the field labelled Household, so the
			// renamed file is found as Savings plus the suffix.
			TestWalletManager aManager = _Start("type Household Savings", "click OK");
			WalletInfo aWallet = _NewWallet(aManager, "Household");
			string sOldPath = aWallet.FilePath;

			new CommandWalletRename(aManager).Execute(aWallet);

			WalletInfo aRenamed = aManager.WalletManager.FindWallet("Savings" + WalletManager.WalletSuffix);
			Assert.True(File.Exists(aRenamed.FilePath));
			Assert.False(File.Exists(sOldPath));
			Assert.Equal(SubFileResult.OK, aRenamed.Open(PASSWORD));
		}

		[Fact]
		public void ChangePassword_ThenOpensWithTheNewOne()
		{
			TestWalletManager aManager = _Start("type \"Current password\" " + PASSWORD, "type Password New#Secret2027",
				"type \"Repeat password\" New#Secret2027", "click OK");
			WalletInfo aWallet = _NewWallet(aManager, "Household");

			new CommandWalletChangePassword(aManager).Execute(aWallet);

			Assert.Equal(SubFileResult.WrongPassword, aWallet.Open(PASSWORD));
			Assert.Equal(SubFileResult.OK, aWallet.Open("New#Secret2027"));
		}

		[Fact]
		public void DeleteWallet_RemovesTheFile()
		{
			// Confirms the deletion question that the command asks.
			TestWalletManager aManager = _Start("click Delete");
			WalletInfo aWallet = _NewWallet(aManager, "Household");

			new CommandWalletDelete(aManager).Execute(aWallet);

			Assert.False(File.Exists(aWallet.FilePath));
			Assert.Null(aManager.WalletManager.FindWallet("Household" + WalletManager.WalletSuffix));
		}

		[Fact]
		public void ImportWallet_ListsTheImportedFile()
		{
			string sElsewhere = Path.Combine(TestHost.NewFolder(), "Travel" + WalletManager.WalletSuffix);
			TestWalletManager aManager = _Start("click #10", "choose " + sElsewhere, "click OK");
			// The wallet is made in the wallet folder, moved out and the list refreshed, so only
			// the import can list it again; the test then expects it back in WalletFilesPath.
			File.Move(_NewWallet(aManager, "Travel").FilePath, sElsewhere);	// a wallet file from another Mac
			aManager.WalletManager.RefreshWalletList();

			new CommandWalletImport(aManager).Execute(null);

			WalletInfo aImported = aManager.WalletManager.FindWallet("Travel" + WalletManager.WalletSuffix);
			Assert.Equal(aManager.WalletManager.WalletFilesPath, Path.GetDirectoryName(aImported.FilePath));
			Assert.Equal(SubFileResult.OK, aImported.Open(PASSWORD));
		}

		[Fact]
		public void DefragWallet_ReportsItsResult()
		{
			TestWalletManager aManager = _Start();
			WalletInfo aWallet = _NewWallet(aManager, "Household");

			// The console lines are given after Execute: OK closes the result, wait lets the work
			// finish, and show prints the forms so the message can be found in m_aConsole.
			new CommandWalletDefrag(aManager).Execute(aWallet);
			NSApplication.ConsoleCommand("click OK");
			NSApplication.ConsoleCommand("wait");
			NSApplication.ConsoleCommand("show");

			Assert.Contains("was defragmented", m_aConsole.ToString());
			Assert.Equal(SubFileResult.OK, aWallet.Open(PASSWORD));
		}

		[Fact]
		public void Backups_AreListedAndOneIsRestored()
		{
			TestWalletManager aManager = _Start("click Restore", "click OK", "click OK");
			WalletInfo aWallet = _NewWallet(aManager, "Household");
			// The backup keeps the old password; after the restore, PASSWORD opens the wallet
			// again although it was changed.
			aWallet.Open(PASSWORD);			// opening keeps a backup
			Assert.True(aWallet.ChangePasswordAndClose("New#Secret2027"));
			Assert.Single(aManager.WalletManager.GetBackupInfoList(aWallet));

			new CommandWalletShowBackupInfo(aManager).Execute(aWallet);

			Assert.Equal(SubFileResult.OK, aWallet.Open(PASSWORD));
		}

		[Fact]
		public void Cloud_PushAndPull_GiveTheirSyncStates()
		{
			TestWalletManager aManager = _Start();
			WalletInfo aWallet = _NewWallet(aManager, "Household");
			// Takes the first supported cloud service; a wait follows each cloud command because
			// the sync state is only checked after it.
			string sCloudName = Galvira.Cloud.CloudFactory.GetSupportedCloudServiceNames()[0];
			new CommandCloudConnect(aManager, sCloudName).Execute(null);
			NSApplication.ConsoleCommand("wait");
			Assert.Equal(WalletSyncState.LocalOnly, aWallet.SyncState);

			new CommandWalletPush(aManager).Execute(aWallet);
			NSApplication.ConsoleCommand("wait");
			Assert.Equal(WalletSyncState.AddedToCloud, aWallet.SyncState);

			string sCloudFile = Path.Combine(App.Singleton.Settings.GetValue("CloudFolderService_FolderPath"), Path.GetFileName(aWallet.FilePath));
			// Moves the cloud copy's time one hour ahead, so the refresh finds the cloud newer and
			// the pull then reports UpdatedFromCloud.
			File.SetLastWriteTimeUtc(sCloudFile, DateTime.UtcNow.AddHours(1));
			aManager.CloudStartRefresh();
			NSApplication.ConsoleCommand("wait");
			Assert.Equal(WalletSyncState.CloudNewer, aWallet.SyncState);

			new CommandWalletPull(aManager).Execute(aWallet);
			NSApplication.ConsoleCommand("wait");
			Assert.Equal(WalletSyncState.UpdatedFromCloud, aWallet.SyncState);
		}

		[Fact]
		public void TouchID_Activated_ThenOpensTheWallet()
		{
			// Answers the wallet password form, then "touch ok" answers the sensor prompt.
			TestWalletManager aManager = _Start("type \"Wallet password\" " + PASSWORD, "click OK", "touch ok");
			LAContext.StandInHasBiometrics = true;
			TouchKey.SetTouchKeyImpl(new TouchKeyImpl());
			WalletInfo aWallet = _NewWallet(aManager, "Household");

			new CommandWalletManageBiometry(aManager).Execute(aWallet);
			Assert.True(aWallet.CanOpenTouchID());
			// A query that shows no UI gets no record and InteractionNotAllowed, because the item
			// sits behind the sensor.
			Assert.Null(SecKeyChain.QueryAsRecord(new SecRecord(SecKind.GenericPassword) { Service = TouchKeyImpl.KEYCHAINSERVICE }, out SecStatusCode nStatus));	// the keychain keeps it behind the sensor
			Assert.Equal(SecStatusCode.InteractionNotAllowed, nStatus);

			WalletInfo aOpened = null;
			// The error callback fails the test; Assert.Same runs right after the call, so the
			// success callback must have run by the time OpenWithTouchID returns.
			aWallet.OpenWithTouchID(aInfo => aOpened = aInfo, sError => Assert.Fail(sError));
			Assert.Same(aWallet, aOpened);
			Assert.Contains("touch-prompt", m_aConsole.ToString());
		}

		[Fact]
		public void Settings_BackupPanelKeepsItsValue()
		{
			// "select #18 5" picks five backups; the singleton is then rebuilt to show that the
			// value was stored, not only kept in memory.
			TestWalletManager aManager = _Start("select #5 1", "select #18 5", "show", "click OK");

			StartSettings.ShowSettings(aManager.FormHost);

			Assert.Contains("Keep 5 backups", m_aConsole.ToString());
			WalletManager.Singleton = null;
			Assert.Equal(5, WalletManager.Singleton.MaxBackups);
		}

		[Fact]
		public void WalletNames_AreCheckedAndMadeUnique()
		{
			TestWalletManager aManager = _Start();
			_NewWallet(aManager, "Household");

			Assert.True(WalletManager.IsValidWalletName("Household 2026"));
			Assert.False(WalletManager.IsValidWalletName(""));
			Assert.False(WalletManager.IsValidWalletName("../Household"));
			// Household already exists, so " 2" is added; Travel is free and comes back unchanged.
			Assert.Equal("Household 2", aManager.WalletManager.GetUniqueWalletName("Household"));
			Assert.Equal("Travel", aManager.WalletManager.GetUniqueWalletName("Travel"));
		}

		[Fact]
		public void PasswordRating_FollowsLengthAndCharacterKinds()
		{
			// "short" rates Bad with an error; "longenough" (ten lowercase letters) rates
			// Acceptable; PASSWORD rates Good with a rating text and no error.
			Assert.Equal(WalletPasswordRating.Bad, WalletManager.GetPasswordRating("short", out _, out string sError));
			Assert.NotNull(sError);
			Assert.Equal(WalletPasswordRating.Acceptable, WalletManager.GetPasswordRating("longenough", out _, out _));
			Assert.Equal(WalletPasswordRating.Good, WalletManager.GetPasswordRating(PASSWORD, out string sRating, out sError));
			Assert.NotNull(sRating);
			Assert.Null(sError);
		}

		[Fact]
		public void LicenseKeyCheck_RefusesEveryKey()
		{
			AppLicensePolicy aPolicy = App.Singleton.License.Policy;

			// Each key is refused for its own reason: an empty owner, too few groups, one group
			// too many, and a full-length key whose checksum fails.
			Assert.Equal(AppLicenseKeyCheckResult.NoLicenseOwner, aPolicy.CheckLicenseKey("", "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY", out _));
			Assert.Equal(AppLicenseKeyCheckResult.KeyTooShort, aPolicy.CheckLicenseKey("Ann", "ABCDE-FGHIJ", out _));
			Assert.Equal(AppLicenseKeyCheckResult.KeyTooLong, aPolicy.CheckLicenseKey("Ann", "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-Z", out _));
			Assert.Equal(AppLicenseKeyCheckResult.KeyBadChecksum, aPolicy.CheckLicenseKey("Ann", "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY", out _));
			Assert.False(App.Singleton.License.IsLicensed);
		}
	}
}
