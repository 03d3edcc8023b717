// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the workspace's notifications (sleep, wake, power off). Nothing here sleeps: they are posted only by a test's call to NSWorkspace.StandInPost.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public partial class NSWorkspace
	{
		public static NSString WillSleepNotification { get; } = new NSString("NSWorkspaceWillSleepNotification");
		public static NSString DidWakeNotification { get; } = new NSString("NSWorkspaceDidWakeNotification");
		public static NSString WillPowerOffNotification { get; } = new NSString("NSWorkspaceWillPowerOffNotification");
		public static NSString ScreensDidSleepNotification { get; } = new NSString("NSWorkspaceScreensDidSleepNotification");
		public static NSString ScreensDidWakeNotification { get; } = new NSString("NSWorkspaceScreensDidWakeNotification");
		public static NSString SessionDidBecomeActiveNotification { get; } = new NSString("NSWorkspaceSessionDidBecomeActiveNotification");
		public static NSString SessionDidResignActiveNotification { get; } = new NSString("NSWorkspaceSessionDidResignActiveNotification");

		static readonly List<NotificationObserver> s_vObservers = new List<NotificationObserver>();

		/// <summary>
		/// Posts a workspace notification (e.g. "NSWorkspaceWillSleepNotification", or its short name "WillSleep") to the
		/// observers added through NSWorkspace.Notifications, on the calling thread. For tests: the stand-in never posts one itself.
		/// </summary>
		public static void StandInPost(string notificationName)
		{
			if (string.IsNullOrEmpty(notificationName)) {
				throw new ArgumentNullException(nameof(notificationName));
			}
			string sName = notificationName.StartsWith("NSWorkspace", StringComparison.Ordinal) ? notificationName : "NSWorkspace" + notificationName;
			if (!sName.EndsWith("Notification", StringComparison.Ordinal)) {
				sName += "Notification";
			}
			var aNotification = new NSNotification(sName, SharedWorkspace);
			NotificationObserver[] vObservers;
			lock (s_vObservers) {
				vObservers = s_vObservers.ToArray();
			}
			foreach (NotificationObserver aObserver in vObservers) {
				if (aObserver.Name == sName && !aObserver.IsDisposed) {
					aObserver.Handler(SharedWorkspace, new NSNotificationEventArgs(aNotification));
				}
			}
		}

		/// <summary>Forgets every observer (for tests that start the program again).</summary>
		public static void StandInRemoveObservers()
		{
			lock (s_vObservers) {
				s_vObservers.Clear();
			}
		}

		static NSObject _AddObserver(NSString sName, EventHandler<NSNotificationEventArgs> aHandler)
		{
			var aObserver = new NotificationObserver(sName, aHandler ?? throw new ArgumentNullException(nameof(aHandler)));
			lock (s_vObservers) {
				s_vObservers.Add(aObserver);
			}
			return aObserver;
		}

		/// <summary>The observer token: disposing it removes the observer.</summary>
		sealed class NotificationObserver : NSObject
		{
			public NotificationObserver(string sName, EventHandler<NSNotificationEventArgs> aHandler)
			{
				Name = sName;
				Handler = aHandler;
			}

			public string Name { get; }
			public EventHandler<NSNotificationEventArgs> Handler { get; }

			protected override void Dispose(bool disposing)
			{
				lock (s_vObservers) {
					s_vObservers.Remove(this);
				}
				base.Dispose(disposing);
			}
		}

		/// <summary>Typed observers of the workspace's notifications (as Xamarin names them); each returns a token whose Dispose removes it.</summary>
		public static class Notifications
		{
			public static NSObject ObserveWillSleep(EventHandler<NSNotificationEventArgs> handler) => _AddObserver(WillSleepNotification, handler);
			public static NSObject ObserveDidWake(EventHandler<NSNotificationEventArgs> handler) => _AddObserver(DidWakeNotification, handler);
			public static NSObject ObserveWillPowerOff(EventHandler<NSNotificationEventArgs> handler) => _AddObserver(WillPowerOffNotification, handler);
			public static NSObject ObserveScreensDidSleep(EventHandler<NSNotificationEventArgs> handler) => _AddObserver(ScreensDidSleepNotification, handler);
			public static NSObject ObserveScreensDidWake(EventHandler<NSNotificationEventArgs> handler) => _AddObserver(ScreensDidWakeNotification, handler);
			public static NSObject ObserveSessionDidBecomeActive(EventHandler<NSNotificationEventArgs> handler) => _AddObserver(SessionDidBecomeActiveNotification, handler);
			public static NSObject ObserveSessionDidResignActive(EventHandler<NSNotificationEventArgs> handler) => _AddObserver(SessionDidResignActiveNotification, handler);
		}
	}
}
