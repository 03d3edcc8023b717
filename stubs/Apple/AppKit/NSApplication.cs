// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>The application's state (menu, delegate, appearance); running, windows and modal loops are the host's part (Host/).</summary>
	public partial class NSApplication : NSResponder
	{
		NSApplication() { }
		protected internal NSApplication(NativeHandle handle) : base(handle) { }

		public static NSApplication SharedApplication => s_aShared ??= new NSApplication();

		public virtual NSMenu MainMenu { get; set; }
		/// <summary>The application's menu is its main menu (the menu bar).</summary>
		public override NSMenu Menu { get => MainMenu; set => MainMenu = value; }
		public virtual NSMenu WindowsMenu { get; set; }
		public virtual NSMenu ServicesMenu { get; set; }
		public virtual NSMenu HelpMenu { get; set; }
		public virtual NSAppearance Appearance { get; set; }
		public virtual NSAppearance EffectiveAppearance => Appearance ?? NSAppearance.CurrentAppearance;
		public virtual NSImage ApplicationIconImage { get; set; } = NSImage.ImageNamed(NSImageName.ApplicationIcon);
		public virtual bool Active { get; internal set; } = true;
		public virtual NSApplicationActivationPolicy ActivationPolicy { get; private set; } = NSApplicationActivationPolicy.Regular;
		public virtual bool SetActivationPolicy(NSApplicationActivationPolicy activationPolicy) { ActivationPolicy = activationPolicy; return true; }
		public virtual void ActivateIgnoringOtherApps(bool flag) => Active = true;
		/// <summary>Hides the other applications: the host's, printed as one line (`hide-others`).</summary>
		public virtual void HideOtherApplications(NSObject sender) => ConsoleHost.WriteLine("hide-others");
		/// <summary>Shows all applications again: the host's, printed as one line (`unhide-all`).</summary>
		public virtual void UnhideAllApplications(NSObject sender) => ConsoleHost.WriteLine("unhide-all");

		public virtual NSObject WeakDelegate { get; set; }
		public virtual INSApplicationDelegate Delegate { get => WeakDelegate as INSApplicationDelegate; set => WeakDelegate = value as NSObject; }

		public static void EnsureUIThread() { }
		public static bool CheckForIllegalCrossThreadCalls { get; set; }
	}

	public enum NSApplicationActivationPolicy : long
	{
		Regular = 0,
		Accessory = 1,
		Prohibited = 2,
	}

	public enum NSApplicationTerminateReply : ulong
	{
		Cancel = 0,
		Now = 1,
		Later = 2,
	}

	public interface INSApplicationDelegate { }

	public class NSApplicationDelegate : NSObject, INSApplicationDelegate
	{
		public NSApplicationDelegate() { }
		protected internal NSApplicationDelegate(NativeHandle handle) : base(handle) { }

		public virtual void WillFinishLaunching(NSNotification notification) { }
		public virtual void DidFinishLaunching(NSNotification notification) { }
		public virtual void WillTerminate(NSNotification notification) { }
		public virtual void DidBecomeActive(NSNotification notification) { }
		public virtual void DidResignActive(NSNotification notification) { }
		public virtual NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender) => NSApplicationTerminateReply.Now;
		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;
		public virtual bool ApplicationShouldHandleReopen(NSApplication sender, bool hasVisibleWindows) => true;
		/// <summary>application:openFile: (a file opened from the Finder or the Dock; the console has no such event).</summary>
		public virtual bool OpenFile(NSApplication sender, string filename) => false;
	}

	/// <summary>The delegate's optional methods on the protocol (as Xamarin's extension class).</summary>
	public static class NSApplicationDelegate_Extensions
	{
		public static void WillFinishLaunching(this INSApplicationDelegate This, NSNotification notification) => (This as NSApplicationDelegate)?.WillFinishLaunching(notification);
		public static void DidFinishLaunching(this INSApplicationDelegate This, NSNotification notification) => (This as NSApplicationDelegate)?.DidFinishLaunching(notification);
		public static void WillTerminate(this INSApplicationDelegate This, NSNotification notification) => (This as NSApplicationDelegate)?.WillTerminate(notification);
		public static void DidBecomeActive(this INSApplicationDelegate This, NSNotification notification) => (This as NSApplicationDelegate)?.DidBecomeActive(notification);
		public static NSApplicationTerminateReply ApplicationShouldTerminate(this INSApplicationDelegate This, NSApplication sender)
			=> (This as NSApplicationDelegate)?.ApplicationShouldTerminate(sender) ?? NSApplicationTerminateReply.Now;
		public static bool ApplicationShouldTerminateAfterLastWindowClosed(this INSApplicationDelegate This, NSApplication sender)
			=> (This as NSApplicationDelegate)?.ApplicationShouldTerminateAfterLastWindowClosed(sender) ?? false;
	}
}
