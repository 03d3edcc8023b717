namespace Galvira.MacBackingShared
{
	using System;
	using System.Security.Cryptography;
	using System.Threading;

	using CoreGraphics;
	using Foundation;
	using AppKit;
	using Galvira.Interweb;
	using Galvira.Mac;
	using System.IO;
	using Galvira.AppBase;

	/// <summary>
	/// Downloads an installer package, checks its signature with pkgutil, runs it in Installer and
	/// relaunches the app. The busy sheet lives in a static field, so one update at a time is
	/// assumed.
	/// </summary>
	public static class NonAppStoreUpdate
	{
		private static NSAlert g_aBusyWindow;
		/// <summary>
		/// The trailing "/" lets PATHPACKAGE be built by plain string concatenation.
		/// </summary>
		private static string PATHDIR = Path.Combine(Path.GetTempPath(), "B4XUpdate") + "/";
		private static string PATHPACKAGE = PATHDIR + "MacBanking.pkg";
		private static string PKGUTIL = "/usr/sbin/pkgutil";
		private static string OPEN = "/usr/bin/open";

		public static void DoUpdate(NSWindow aWindow, string sUpdateLocation)
		{
			g_aBusyWindow								= new NSAlert();
			if(MacVersion.IsMojaveOrHigher())
			{
				g_aBusyWindow.Window.Appearance			= AppTheme.Singleton.IsLightTheme ? NSAppearance.GetAppearance(NSAppearance.NameAqua) : NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
				g_aBusyWindow.Window.InvalidateShadow();
			}
			else if(!(AppTheme.Singleton.IsLightTheme))
			{
				g_aBusyWindow.Window.Appearance			= NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
			}

			g_aBusyWindow.MessageText					= Txt.Get("NonAppStoreUpdate_DownloadingPackage");

			// An alert needs a button, and hiding the only one leaves a sheet the user cannot
			// dismiss. Every path must therefore call EndSheet itself.
			g_aBusyWindow.AddButton("nobutton");
			g_aBusyWindow.Buttons[0].Hidden				= true;
			g_aBusyWindow.InformativeText				= string.Empty;
			g_aBusyWindow.AlertStyle					= NSAlertStyle.Warning;
			g_aBusyWindow.BeginSheet(aWindow);

			try
			{
				// A package left from an earlier run is removed first, so a failed download can
				// never be followed by verifying an old file.
				if (File.Exists(PATHPACKAGE))
					File.Delete(PATHPACKAGE);

				if(!Directory.Exists(PATHDIR))
					Directory.CreateDirectory(PATHDIR);

				// Stores the current synchronization context so our callback can be called from the background thread
				SynchronizationContext aContext			= SynchronizationContext.Current;

				// Call this when the background tasks completes
				Action<bool> OnCompletion				= fSuccess =>
				{

					// If success then continue else exit
					if(!fSuccess)
					{
						NSApplication.SharedApplication.EndSheet(g_aBusyWindow.Window);
						MsgBox.ShowError(Txt.Get("NonAppStoreUpdate_FailedDownload"));
					}
					else if(!VerifyPackage())
					{
						NSApplication.SharedApplication.EndSheet(g_aBusyWindow.Window);
						CleanUp();
						MsgBox.ShowError(Txt.Get("NonAppStoreUpdate_Error"));
					}
					else
					{
						// InstallPackage blocks until Installer quits while the sheet stays up.
						// Cleanup and the restart follow only afterwards.
						InstallPackage();
						NSApplication.SharedApplication.EndSheet(g_aBusyWindow.Window);
						CleanUp();
						RestartApp();
					}
				};

				// Start thread
				Thread bt	= new Thread(() =>
				{
					bool fSuccess = DownloadPackage(sUpdateLocation);
					// Send blocks the download thread until the completion handler has run on the
					// captured UI context, where the sheet and message boxes are touched.
					aContext.Send(ee =>
					{
						OnCompletion?.Invoke(fSuccess);
					}, null);
				});
				bt.Start();
			}
			catch (Exception ex)
			{
				// Only errors while preparing the folder or starting the thread land here.
				// Download errors reach OnCompletion as false.
				NSApplication.SharedApplication.EndSheet(g_aBusyWindow.Window);
				MsgBox.ShowError(Txt.Get("NonAppStoreUpdate_Error"), ex.ToString ());
			}
		}

		private static bool VerifyPackage()
		{
			g_aBusyWindow.MessageText					= Txt.Get("NonAppStoreUpdate_Verifying");
			g_aBusyWindow.InformativeText				= string.Empty;

			string[] args								= {"--check-signature", PATHPACKAGE};

			NSPipe ti									= new NSPipe();
			NSTask task									= new NSTask();
			task.LaunchPath								= PKGUTIL;
			task.Arguments								= args;
			task.StandardOutput							= ti;
			task.Launch();
			task.WaitUntilExit();

			// These checks are plain substring matches on pkgutil's text output, and all of them
			// must match for the package to pass.
			var verification							= ti.ReadHandle.ReadDataToEndOfFile().ToString();

			// Check verification information is not null
			if (string.IsNullOrEmpty(verification))
 				return false;

			/*
			 * We have to verify the package signing certificate fingerprints If we have OSX 10.8 or
			 * greater Both the installer .pkg and the .app inside the installer .pkg are signed with the
			 * same certificate by us.
			 */
			// Verify if the .pkg file is signed by a trusted CA (Mac app store or verified developer)
			if (!verification.Contains("Status: signed by a certificate trusted by Mac OS X"))
				return false;

			// Makes sure it is signed by our company
			if (!verification.Contains("Developer ID Installer: Galvira GmbH (PT9SVRT2UX)"))
				return false;

			// For Mac OS X versions newer than 10.8, verify the signing fingerprint as well
			if (Galvira.AppBase.MacInfo.SystemVersion.CompareTo(new Version(10, 8)) > 0)
			{
				/*
				 * Verify the certificate signing fingerprint
				 */
				if(!verification.Contains("SHA1 fingerprint: 61 1E 5B 66 2C 59 3A 08 FF 58 D1 4A E2 24 52 D1 98 DF 6C 60"))
					return false;
			}

			/*
			 * Completed all checks
			 */
 			return true;
		}

		/// <summary>
		/// Returns false on a non-200 status, an empty body or any exception. Exceptions are logged
		/// and not rethrown.
		/// </summary>
		private static bool DownloadPackage(string sPath)
		{
			try
			{
				HttpRequest		aHttpRequest		= new HttpRequest(sPath, "GET", null);

				new HttpClient().HttpSendRequest(aHttpRequest, false);

				if (aHttpRequest.HttpStatus != (int)System.Net.HttpStatusCode.OK)
					return false;

				byte[] data							= aHttpRequest.ResponseData;

				if(data == null)
					return false;
				File.WriteAllBytes(PATHPACKAGE, data);
			}
			catch (Exception ex)
			{
				App.Singleton.Logging.Exception(ex, "DownloadPackage");
				return false;
			}

			if (!File.Exists(PATHPACKAGE))
				return false;
			return true;
		}

		private static void InstallPackage()
		{
			g_aBusyWindow.MessageText					= Txt.Get("NonAppStoreUpdate_Installing");
			g_aBusyWindow.InformativeText				= string.Empty;

			//open -W -n -b com.apple.installer "<package>"
			string[] args								= {"-W", "-n", "-b", "com.apple.installer", PATHPACKAGE};

			// -W waits until Installer quits. -n starts a fresh Installer instance even if one is
			// already running.
			NSTask task									= NSTask.LaunchFromPath(OPEN, args);
			task.WaitUntilExit();
		}

		private static void CleanUp()
		{
			try
			{
				if (File.Exists(PATHPACKAGE))
					File.Delete(PATHPACKAGE);

				// A non-recursive delete succeeds only on an empty folder. Any failure here is
				// ignored.
				if(Directory.Exists(PATHDIR))
					Directory.Delete(PATHDIR);
			}
			catch (Exception )
			{
			}
		}

        /* Restarts the currently running application */

        public static void RestartApp()
        {
            // Launch a new instance of our App
            NSTask		task							=  NSTask.LaunchFromPath("/usr/bin/open", new string[] { "-n", "-b", NSBundle.MainBundle.BundleIdentifier });
            // This waits only for open itself to return.
            task.WaitUntilExit();

            /*
             *  Find the new instance and bring it into Focus. This prevents the following
             *  behavior:
             *
             *  Single click to bring old instance into focus (old one dies) New instance launched but old instance is not brought into focus
             */
            NSRunningApplication aNewInstance			= null;

            // The running instance with this bundle identifier and the latest launch date is taken
            // as the one just started by open.
            foreach(var o in NSRunningApplication.GetRunningApplications(NSBundle.MainBundle.BundleIdentifier))
			{
				if(aNewInstance == null)
					aNewInstance						= o;
				else if(aNewInstance.LaunchDate.Compare(o.LaunchDate) == NSComparisonResult.Ascending)
					aNewInstance						= o;
			}

            if(aNewInstance != null)
                aNewInstance.Activate(NSApplicationActivationOptions.ActivateIgnoringOtherApps);

            /* We are finished with the original instance, so we can leave now*/
            NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
        }
	}

}
