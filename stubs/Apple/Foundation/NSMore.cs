// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): only the members the program calls.
using System;

namespace Foundation
{
	public class NSError : NSObject
	{
		public NSError(NSString domain, nint code, NSDictionary userInfo = null)
		{
			Domain = domain?.ToString() ?? "";
			Code = code;
			UserInfo = userInfo ?? new NSDictionary();
		}

		public string Domain { get; }
		public nint Code { get; }
		public NSDictionary UserInfo { get; }
		public string LocalizedDescription => UserInfo["NSLocalizedDescription"]?.Description ?? $"The operation couldn’t be completed. ({Domain} error {Code}.)";
		public override string Description => LocalizedDescription;
	}

	public class NSErrorEventArgs : EventArgs
	{
		public NSErrorEventArgs(NSError error) { Error = error; }
		public NSError Error { get; }
	}

	/// <summary>The main run loop is the host's main-thread queue.</summary>
	public class NSRunLoop : NSObject
	{
		NSRunLoop() { }
		public static NSRunLoop Main { get; } = new NSRunLoop();
		public static NSRunLoop Current => Main;

		/// <summary>Runs the posted work and timers until the date.</summary>
		public void RunUntil(NSDate date)
		{
			double dSeconds = date.SecondsSinceReferenceDate - NSDate.Now.SecondsSinceReferenceDate;
			MainQueue.RunFor(TimeSpan.FromSeconds(Math.Max(0, dSeconds)));
		}
	}
}
