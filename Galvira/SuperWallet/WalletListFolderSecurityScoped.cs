using Foundation;
using AppKit;

using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Utilities;

namespace Galvira.SuperWallet
{
	/// <summary>
	/// Helper class for Sec-Scoped Bookmarks access
	/// </summary>
    public static class WalletListFolderSecurityScoped
    {
		public const string BACKUPSECURITYSCOPEKEY = "BackupFolderBookMark";
		public const string WALLETSECURITYSCOPEKEY = "WalletListFolderBookMark";


		/// <summary>
		/// Stores a security-scoped bookmark for sPath under sKey and starts access to it at once.
		/// An empty or null path does nothing.
		/// </summary>
		public static void RegisterUrl(string sPath, string sKey) {
			if (string.IsNullOrEmpty (sPath)) { return; }

			NSError aError;

			// Create a file URL for the given folder path.
			NSUrl aCloudContainerPath = NSUrl.FromFilename (sPath);
			if (aCloudContainerPath.IsFileUrl == false) {
				// Something is wrong
				return;
			}
			
			// Release any previously granted access for this key
			RemoveAccess (sKey);

			// Create a base security-scoped bookmark to the user-selected file or folder.
			NSData aBookmarkData = aCloudContainerPath.CreateBookmarkData (
				NSUrlBookmarkCreationOptions.WithSecurityScope,
				new string[] {},
				null,
				out aError);
			if (aError == null) {
				// Store the bookmark data in the user defaults, keyed as GrantAccess and RemoveAccess read it.
				NSUserDefaults.StandardUserDefaults.SetValueForKey (aBookmarkData, new NSString(sKey));

				// Start accessing the security-scoped resource.
				bool fBookmarkDataIsStale;
				// Resolving the bookmark just created gives the URL whose access is started now;
				// later launches get it back through GrantAccess.
				NSUrl aDockFile = NSUrl.FromBookmarkData (aBookmarkData,
					NSUrlBookmarkResolutionOptions.WithSecurityScope,
					null,
					out fBookmarkDataIsStale,
					out aError
				);
				if (aError == null) {
					if (aDockFile != null) {
						aDockFile.StartAccessingSecurityScopedResource ();
					}
				}
			}
			// aError holds the failure of either creating or resolving the bookmark, since the
			// second call overwrites it.
			if (aError != null) {
				NSApplication.SharedApplication.PresentError (aError);
				return;
			}
		}

		/// <summary>
		/// Request access using the sec scoped key.
		/// </summary>
		public static bool GrantAccess(string sKey) {
			bool fRegistered = false;

			var aBookmarkData = NSUserDefaults.StandardUserDefaults.ValueForKey (new NSString(sKey)) as NSData;
			if (aBookmarkData != null) {
				NSError aError;
				bool fBookmarkDataIsStale;
				NSUrl aDockFile = NSUrl.FromBookmarkData (aBookmarkData,
					NSUrlBookmarkResolutionOptions.WithSecurityScope,
					null,
					out fBookmarkDataIsStale,
					out aError
				);
				if (aError == null) {
					if (aDockFile != null)
					{
						fRegistered = aDockFile.StartAccessingSecurityScopedResource ();
					}
				}
			}

			return fRegistered;
		}

		/// <summary>
		/// Balances a start from RegisterUrl or GrantAccess. Without a stored bookmark it does
		/// nothing.
		/// </summary>
		public static void RemoveAccess(string sKey) {
			var aBookmarkData = NSUserDefaults.StandardUserDefaults.ValueForKey (new NSString(sKey)) as NSData;
			if (aBookmarkData != null) {
				NSError aError;
				bool fBookmarkDataIsStale;
				NSUrl aDockFile = NSUrl.FromBookmarkData (aBookmarkData,
					NSUrlBookmarkResolutionOptions.WithSecurityScope,
					null,
					out fBookmarkDataIsStale,
					out aError
				);
				if (aError == null) {
					if (aDockFile != null)
					{
						aDockFile.StopAccessingSecurityScopedResource ();
					}
				}
			}
		}
    }
}
