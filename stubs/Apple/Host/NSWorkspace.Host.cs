// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the workspace's host effects (open a URL, reveal in Finder…) printed as one console line each.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>The Finder and Launch Services: what they would do is printed (`open-url …`, `reveal …`, `open-file …`).</summary>
	public partial class NSWorkspace : NSObject
	{
		static NSWorkspace s_aHostShared;

		/// <summary>The shared workspace.</summary>
		public static NSWorkspace SharedWorkspace => s_aHostShared ??= new NSWorkspace();

		/// <summary>Opens the URL in its application: prints `open-url <url>`; a file URL prints `open-file <path>`.</summary>
		public virtual bool OpenUrl(NSUrl url)
		{
			if (url == null) {
				return false;
			}
			ConsoleHost.WriteLine(url.IsFileUrl ? "open-file " + url.Path : "open-url " + url.AbsoluteString);
			return true;
		}

		/// <summary>Opens the file in its application: prints `open-file <path>`.</summary>
		public virtual bool OpenFile(string fullPath)
		{
			if (string.IsNullOrEmpty(fullPath)) {
				return false;
			}
			ConsoleHost.WriteLine("open-file " + fullPath);
			return true;
		}

		/// <summary>Reveals the files in the Finder: prints `reveal <path>` for each.</summary>
		public virtual void ActivateFileViewer(NSUrl[] fileUrls)
		{
			foreach (NSUrl aUrl in fileUrls ?? new NSUrl[0]) {
				if (aUrl != null) {
					ConsoleHost.WriteLine("reveal " + aUrl.Path);
				}
			}
		}

		/// <summary>Reveals the file in the Finder: prints `reveal <path>`.</summary>
		public virtual bool SelectFile(string fullPath, string rootFullPath)
		{
			ConsoleHost.WriteLine("reveal " + (string.IsNullOrEmpty(fullPath) ? rootFullPath : fullPath));
			return true;
		}
	}
}
