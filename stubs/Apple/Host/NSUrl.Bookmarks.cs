// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): security-scoped bookmarks. There is no sandbox here: a bookmark is the file URL's text, and access is always granted.
using System;
using System.Text;

namespace Foundation
{
	public partial class NSUrl
	{
		/// <summary>A bookmark of a file URL: its URL text as data (no sandbox here; error is null).</summary>
		public NSData CreateBookmarkData(NSUrlBookmarkCreationOptions options, string[] resourceValues, NSUrl relativeUrl, out NSError error)
		{
			error = null;
			return NSData.FromArray(Encoding.UTF8.GetBytes(AbsoluteString));
		}

		/// <summary>The URL a bookmark made by CreateBookmarkData names; never stale.</summary>
		public static NSUrl FromBookmarkData(NSData data, NSUrlBookmarkResolutionOptions options, NSUrl relativeToUrl, out bool isStale, out NSError error)
		{
			isStale = false;
			error = null;
			if (data == null) {
				error = new NSError(new NSString("NSCocoaErrorDomain"), 259);
				return null;
			}
			string sUrl = Encoding.UTF8.GetString(data.ToArray());
			if (Uri.TryCreate(sUrl, UriKind.Absolute, out Uri aUri) && aUri.IsFile) {
				return FromFilename(aUri.LocalPath);
			}
			return new NSUrl(sUrl);
		}

		/// <summary>No sandbox here: access is granted for a file URL.</summary>
		public bool StartAccessingSecurityScopedResource() => IsFileUrl;

		/// <summary>No sandbox here: nothing to give back.</summary>
		public void StopAccessingSecurityScopedResource() { }
	}

	[Flags]
	public enum NSUrlBookmarkCreationOptions : ulong
	{
		PreferFileIDResolution = 1 << 8,
		MinimalBookmark = 1 << 9,
		SuitableForBookmarkFile = 1 << 10,
		WithSecurityScope = 1 << 11,
		SecurityScopeAllowOnlyReadAccess = 1 << 12,
	}

	[Flags]
	public enum NSUrlBookmarkResolutionOptions : ulong
	{
		WithoutUI = 1 << 8,
		WithoutMounting = 1 << 9,
		WithSecurityScope = 1 << 10,
	}

	/// <summary>The process: its operating system as .NET reports it.</summary>
	public class NSProcessInfo : NSObject
	{
		NSProcessInfo() { }

		/// <summary>The current process.</summary>
		public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

		/// <summary>The operating system's name and version (here the host's, e.g. "Unix 6.8.0").</summary>
		public string OperatingSystemVersionString => Environment.OSVersion.VersionString;

		/// <summary>The process's arguments, the program first.</summary>
		public string[] Arguments => Environment.GetCommandLineArgs();

		public string ProcessName => System.Diagnostics.Process.GetCurrentProcess().ProcessName;
		public int ProcessIdentifier => Environment.ProcessId;
	}
}
