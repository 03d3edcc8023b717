/*
 * Static helpers for the wallet app. They create a wallet through the setup wizard, adopt an
 * existing file, and decide whether to suggest moving wallet storage to the iCloud Drive folder.
 */
using System.IO;
using CoreGraphics;
using Galvira.Mac;

using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;
using Galvira.StartForms;


namespace Galvira.SuperWallet
{
	/// <summary>
	/// Swat Wallet, helper functions for Swat wallet application.
	/// </summary>
	public static class SwatWallet
	{
		internal static WalletInfo NewWallet (WalletManager aWalletManager)
		{
			StartSetupWizard aStartSetup = new StartSetupWizard (aWalletManager);
			// The wizard runs modally at 500 by 500; any result other than OK yields null,
			// otherwise the wizard's wallet.
			FormResult nResult = FormWizardController.ShowModal (aStartSetup, new CGSize (500, 500),
				aStartSetup.WizardTitle);
			if (nResult != FormResult.OK) {
				return null;
			}
			return aStartSetup.Wallet;
		}
				
		public static WalletInfo Import (string sSourcePath, WalletManager aWalletManager)
		{
			// Null is returned for an empty path or a missing file before the manager is asked to
			// adopt it.
			if (string.IsNullOrEmpty (sSourcePath)) {
				return null;
			}
			if (!File.Exists (sSourcePath)) {
				return null;
			}

			return aWalletManager.AdoptFile (sSourcePath);
		}

		internal static bool AlreadyUsingICloudDrive (WalletManager aWalletManager)
		{
			string sAppleICloudFolderPath = MacGroupContainer.ICloudFolderPath;
			string sWalletFilesPath = aWalletManager.WalletFilesPath;
			// True only when the wallet files path equals the iCloud folder path exactly.
			bool fAlreadyUsingICloudDrive = (sAppleICloudFolderPath == sWalletFilesPath);
			return fAlreadyUsingICloudDrive;
		}
		
		internal static bool CanSwitchToICloudDrive (WalletManager aWalletManager)
		{
			if (AlreadyUsingICloudDrive (aWalletManager)) {
				return false;
			}

			string sAppleICloudFolderPath = MacGroupContainer.ICloudFolderPath;
			if (sAppleICloudFolderPath==null) {
				return false;
			}
			// Any exception while checking the folder counts as not available.
			try {
				return (Directory.Exists (sAppleICloudFolderPath));
			} catch {}
			return false;
		}

		internal static void ShowMigrationHelpToiCloudDrive (WalletManager aWalletManager)
		{
			// The question appears only when no cloud is set up, a switch is possible and the
			// question was never asked.
			if (aWalletManager.Cloud != null) {
				return;
			}

			if (!CanSwitchToICloudDrive (aWalletManager)) {
				return;
			}

			bool fShownMigratedMessage = App.Singleton.Settings.GetBoolValue ("MIGRATEDTOICLOUDDRIVE", false);
			if (fShownMigratedMessage) {
				return;
			}

			// The flag is saved before asking, so the question appears at most once, whatever the
			// answer.
			App.Singleton.Settings.SetBoolValue ("MIGRATEDTOICLOUDDRIVE", true);
			bool fWantsOpenLink = MsgBox.ShowQuestion (
				Txt.Get ("SwatWallet_ICloudDriveHelpTitle"),
				Txt.Get ("SwatWallet_ICloudDriveHelpMessage"));
			if (fWantsOpenLink) {
				MacGroupContainer.OpenICloudFolderHelpLink ();
			}
		}
	}
}
