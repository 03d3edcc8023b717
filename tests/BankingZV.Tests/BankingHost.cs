using System;
using System.IO;
using System.Linq;
using AppKit;
using Galvira.AppBase;
using Galvira.FinModel;
using Galvira.MacBackingShared;
using Galvira.Swat;
using Galvira.Biometric;
using Foundation;
using Galvira.SuperWallet;
using LocalAuthentication;

namespace BankingZV.Tests
{
	/// <summary>
	/// A banking window over a new wallet, opened the way MainController.Create does it (Model over the open wallet,
	/// ModelSession.Create, BankingMainWindowController shown as key window), on a fresh console host.
	/// Use: <c>var aHost = BankingHost.Open(); aHost.AddOfflineAcct("Checking", 100m); aHost.OpenAcct(acct, ViewID.Statement); aHost.Run("show");</c>
	/// Console lines that answer modal forms go in <see cref="Answer"/> before the command that opens them.
	/// </summary>
	public sealed class BankingHost : IDisposable
	{
		public const string PASSWORD = "Secret#2026x";

		/// <summary>What the console printed so far.</summary>
		public StringWriter Console { get; private set; }
		public string Root { get; private set; }
		public WalletInfo Wallet { get; private set; }
		public Model Model => ModelSession.Singleton.Model;
		public BankingMainWindowController Controller { get; private set; }
		public NSWindow Window => Controller.Window;

		/// <summary>A fresh host, a new wallet "Household" in a new folder, its banking window shown.</summary>
		public static BankingHost Open()
		{
			var aHost = new BankingHost { Console = TestHost.Start() };
			aHost.Root = TestHost.NewFolder();
			LAContext.StandInHasBiometrics = false;
			// The next read of Singleton gives a new manager, so no paths or wallet list from an
			// earlier test carry over.
			WalletManager.Singleton = null;
			WalletManager aWallets = WalletManager.Singleton;
			aWallets.WalletFilesPath = Directory.CreateDirectory(Path.Combine(aHost.Root, "Wallets")).FullName;
			aWallets.BackupPath = Directory.CreateDirectory(Path.Combine(aHost.Root, "Backups")).FullName;
			// The list is read after the paths point to the new, empty folders.
			aWallets.RefreshWalletList();
			aHost.Wallet = aWallets.CreateWallet("Household" + WalletManager.WalletSuffix, PASSWORD);
			aHost._Show();
			return aHost;
		}

		void _Show()
		{
			// One license is kept for all hosts in the run; a new one is made only if none is set.
			ModelLicense.Singleton ??= new ModelLicenseImpl();
			NSApplication.SharedApplication.MainMenu = new NSMenu("Main");
			{
				// the start window's launch (as StartWindowTests does; fresh menus each time): its menus come back when the banking window closes
				var aSwat = new SwatAppDelegate { EditMenu = new NSMenuItem("Edit") { Submenu = new NSMenu("Edit") } };
				TouchKey.SetTouchKeyImpl(new TouchKeyImpl());
				aSwat.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification", NSApplication.SharedApplication));
			}
			// The session has to exist before the window controller is made; Model reads it from
			// ModelSession.Singleton.
			ModelSession.Create(new Model(Wallet.WalletFile, Wallet.TouchKeyName));
			Controller = new BankingMainWindowController();
			Controller.Window.MakeKeyAndOrderFront(null);
			NSApplication.ConsoleCommand("wait");
		}

		/// <summary>Closes the window and the session, then opens the same wallet again in a new banking window (to see what was saved).</summary>
		public void Reopen()
		{
			Close();
			_Show();
		}

		/// <summary>Closes the window, the session and the wallet, then reads the wallet's model again (to see what was saved).</summary>
		public Model ReopenModel()
		{
			Close();
			// Closing the wallet and opening it with the password makes the new Model read what
			// was written to the wallet file.
			Wallet.Close();
			Wallet.Open(PASSWORD);
			return new Model(Wallet.WalletFile, Wallet.TouchKeyName);
		}

		/// <summary>An offline account made by the model (as NewAcct.AddNewAcct does).</summary>
		public Acct AddOfflineAcct(string sName, decimal dOpening, string sIBAN = "")
			=> Model.AddOfflineAcct(sName, sIBAN, "EUR", dOpening);

		/// <summary>Selects the account in the session and shows its tab, as a click in the sidebar and on the tab does.</summary>
		public void OpenAcct(Acct aAcct, ViewID nTab)
		{
			ModelSession.Singleton.SelectAcctChoice(aAcct);
			Controller.CommandNavigate(nTab);
			NSApplication.ConsoleCommand("wait");
		}

		/// <summary>Queues console lines that modal forms, alerts and panels read (before running the command that opens them).</summary>
		public void Answer(params string[] vsLines)
			=> NSApplication.ConsoleInput = new StringReader(string.Join("\n", vsLines) + "\n");

		/// <summary>Runs console commands now; returns what they printed.</summary>
		public string Run(params string[] vsCommands)
		{
			// Output is counted from here, so Run returns only what these commands printed.
			int nStart = Console.GetStringBuilder().Length;
			foreach (string sCommand in vsCommands) {
				NSApplication.ConsoleCommand(sCommand);
			}
			return Console.ToString().Substring(nStart);
		}

		/// <summary>Closes the banking window and the session (the wallet stays open for Reopen).</summary>
		public void Close()
		{
			if (Controller != null) {
				Controller.Window.PerformClose(null);
				// After this, a second Close (from Dispose following Reopen or ReopenModel) leaves
				// the window alone.
				Controller = null;
			}
			ModelSession.Singleton?.Dispose();
		}

		public void Dispose()
		{
			Close();
			// ReopenModel leaves the wallet open again, so Dispose closes it here.
			if (Wallet != null && Wallet.IsOpen) {
				Wallet.Close();
			}
		}
	}
}
