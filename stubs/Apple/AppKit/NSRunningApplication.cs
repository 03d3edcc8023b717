// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>A running application. The console host runs only this program: no other instance is found.</summary>
	public class NSRunningApplication : NSObject
	{
		NSRunningApplication() { }

		public virtual NSDate LaunchDate { get; } = NSDate.Now;

		/// <summary>The running applications of a bundle identifier other than this one (none here).</summary>
		public static NSRunningApplication[] GetRunningApplications(string bundleIdentifier) => new NSRunningApplication[0];

		/// <summary>
		/// Activates nothing, yet answers true.
		/// </summary>
		public virtual bool Activate(NSApplicationActivationOptions options) => true;
	}
}
