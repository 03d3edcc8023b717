// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): NSApplication's run loop, modal sessions, sheets, key and modal window, and the console's statics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;

namespace AppKit
{
	public partial class NSApplication
	{
		// ---- the console (set only by tests) ----

		/// <summary>Where the console reads its commands, one per line; null means standard input. Set only by tests.</summary>
		public static TextReader ConsoleInput { get; set; }

		/// <summary>Where the console writes (show, menus, host effects); null means standard output. Set only by tests.</summary>
		public static TextWriter ConsoleOutput { get; set; }

		/// <summary>The last answer the console gave a biometric prompt (`touch ok` true, `touch fail` false; null: no sensor answered yet). The LocalAuthentication stand-in reads (and may clear) it.</summary>
		public static bool? ConsoleTouchAnswer { get; set; }

		/// <summary>Raised on the main thread when the console answers `touch ok|fail`.</summary>
		public static event EventHandler ConsoleTouch;

		internal static void RaiseConsoleTouch() => ConsoleTouch?.Invoke(null, EventArgs.Empty);

		/// <summary>Runs one console command now (as if read from the input), on the calling thread, which becomes the main thread. For tests.</summary>
		public static void ConsoleCommand(string sCommand)
		{
			MainQueue.ClaimMainThread(false);
			MainQueue.RunPending();
			ConsoleHost.Execute(sCommand);
			MainQueue.RunPending();
		}

		/// <summary>Runs the console loop on the calling thread (the main thread) until `quit` or the end of ConsoleInput, without Main's launch. For tests.</summary>
		public static void RunConsole()
		{
			MainQueue.ClaimMainThread(false);
			ConsoleHost.Run(new ConsoleSession { Kind = ConsoleSessionKind.Main });
			MainQueue.RunPending();
		}

		/// <summary>
		/// Forgets the host's state: the windows, key and modal window, sheets, running loops, the main menu,
		/// queued work and timers, the touch answer, and makes the calling thread the main thread. For tests.
		/// </summary>
		public static void ResetHost()
		{
			ConsoleHost.Reset();
			MainQueue.Reset();
			foreach (NSWindow aWindow in s_vWindows.ToArray()) {
				aWindow.HostForget();
			}
			s_vWindows.Clear();
			s_aKeyWindow = null;
			ConsoleTouchAnswer = null;
			NSAlert.HostReset();
			NSWorkspace.StandInRemoveObservers();
			if (s_aShared != null) {
				s_aShared.MainMenu = null;
			}
			MainQueue.ClaimMainThread(true);
		}

		// ---- start ----

		static NSApplication s_aShared;
		static readonly List<NSWindow> s_vWindows = new List<NSWindow>();   // ordered back to front
		static NSWindow s_aKeyWindow;

		/// <summary>Makes the calling thread the main thread (with its SynchronizationContext) and creates the shared application.</summary>
		public static void Init()
		{
			MainQueue.ClaimMainThread(true);
			_ = SharedApplication;
		}

		/// <summary>
		/// Runs the program: Init, the main nib, the delegate's DidFinishLaunching, then the console until `quit`
		/// or the end of input, then WillTerminate.
		/// </summary>
		public static void Main(string[] args)
		{
			MainQueue.ClaimMainThread(true);
			NSApplication aApp = SharedApplication;
			ConsoleHost.ClearQuit();
			LoadMainNib();
			aApp.Delegate?.WillFinishLaunching(new NSNotification("NSApplicationWillFinishLaunchingNotification", aApp));
			aApp.Delegate?.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification", aApp));
			MainQueue.RunPending();
			ConsoleHost.Run(new ConsoleSession { Kind = ConsoleSessionKind.Main });
			aApp.Delegate?.WillTerminate(new NSNotification("NSApplicationWillTerminateNotification", aApp));
			MainQueue.RunPending();
		}

		/// <summary>
		/// Loads the main nib "MainMenu.xib" (next to the program) with the application as File's Owner: its objects
		/// are created, outlets and actions connected (the application's `delegate` outlet sets Delegate, a
		/// `systemMenu="main"` menu becomes MainMenu), then AwakeFromNib runs. Without a MainMenu.xib nothing is loaded.
		/// </summary>
		static void LoadMainNib()
		{
			string sPath = NibLoader.FindNib("MainMenu");
			if (sPath == null) {
				return;
			}
			NibLoader.Load(sPath, SharedApplication);
		}

		/// <summary>Ends Main's loop (and every modal loop); WillTerminate follows when Main returns.</summary>
		public virtual void Terminate(NSObject sender)
		{
			if (Delegate != null && Delegate.ApplicationShouldTerminate(this) == NSApplicationTerminateReply.Cancel) {
				return;
			}
			ConsoleHost.QuitAll();
		}

		/// <summary>Ends Main's loop.</summary>
		public virtual void Stop(NSObject sender) => ConsoleHost.QuitAll();

		// ---- windows ----

		/// <summary>The key window: the one last made key that is still visible, else the front-most visible one.</summary>
		public virtual NSWindow KeyWindow
		{
			get {
				if (s_aKeyWindow != null && s_aKeyWindow.IsVisible) {
					return s_aKeyWindow;
				}
				return HostFrontmostVisibleWindow();
			}
		}

		/// <summary>The main window: the key window unless that is a panel or sheet.</summary>
		public virtual NSWindow MainWindow
		{
			get {
				NSWindow aKey = KeyWindow;
				while (aKey?.SheetParent != null) {
					aKey = aKey.SheetParent;
				}
				return aKey;
			}
		}

		/// <summary>The window of the innermost modal loop (a modal window, an alert's or a panel's), null when none runs.</summary>
		public virtual NSWindow ModalWindow => ConsoleHost.TopModalSession?.Window;

		/// <summary>The program's windows that were shown and not closed, back to front.</summary>
		public virtual NSWindow[] Windows => s_vWindows.ToArray();

		internal static NSWindow HostFrontmostVisibleWindow()
		{
			for (int i = s_vWindows.Count - 1; i >= 0; i--) {
				if (s_vWindows[i].IsVisible && s_vWindows[i].SheetParent == null) {
					return s_vWindows[i];
				}
			}
			return null;
		}

		/// <summary>A window comes to the front (and into Windows).</summary>
		internal static void HostOrderFront(NSWindow aWindow)
		{
			s_vWindows.Remove(aWindow);
			s_vWindows.Add(aWindow);
		}

		/// <summary>A window becomes key: the old key window resigns, the new one raises DidBecomeKey.</summary>
		internal static void HostMakeKey(NSWindow aWindow)
		{
			NSWindow aOld = s_aKeyWindow;
			if (aOld == aWindow) {
				return;
			}
			s_aKeyWindow = aWindow;
			aOld?.HostResignKey();
			aWindow?.HostBecomeKey();
		}

		/// <summary>
		/// A window was hidden or closed: the key goes to the front-most visible window. When the last visible window
		/// closed and the delegate's ApplicationShouldTerminateAfterLastWindowClosed says so, the application terminates
		/// (after the close, from the main queue).
		/// </summary>
		internal static void HostWindowHidden(NSWindow aWindow, bool fClosed)
		{
			if (fClosed) {
				s_vWindows.Remove(aWindow);
				NSApplication aApp = s_aShared;
				if (aApp?.Delegate != null && !s_vWindows.Any(w => w.IsVisible) && aApp.Delegate.ApplicationShouldTerminateAfterLastWindowClosed(aApp)) {
					MainQueue.Post(() => aApp.Terminate(aApp));
				}
			}
			if (s_aKeyWindow == aWindow) {
				s_aKeyWindow = null;
				aWindow.HostResignKey();
				NSWindow aNext = ModalWindowOrNull() ?? HostFrontmostVisibleWindow();
				if (aNext != null) {
					HostMakeKey(aNext);
				}
			}
		}

		static NSWindow ModalWindowOrNull()
		{
			NSWindow aModal = ConsoleHost.TopModalSession?.Window;
			return aModal != null && aModal.IsVisible ? aModal : null;
		}

		/// <summary>Lays out what changed in the visible windows (between commands, as AppKit does before it draws).</summary>
		internal static void HostLayoutPass()
		{
			foreach (NSWindow aWindow in s_vWindows.ToArray()) {
				if (aWindow.IsVisible) {
					aWindow.HostLayout(false);
				}
			}
		}

		/// <summary>Hides the application: the console prints "hide" (a host effect; the windows keep their state, as the Dock would bring them back).</summary>
		public virtual void Hide(NSObject sender) => ConsoleHost.WriteLine("hide");

		/// <summary>Puts every visible window in the Dock.</summary>
		public virtual void MiniaturizeAll(NSObject sender)
		{
			foreach (NSWindow aWindow in s_vWindows.ToArray()) {
				if (aWindow.IsVisible && !aWindow.IsSheet) {
					aWindow.Miniaturize(sender);
				}
			}
		}

		// ---- modal loops ----

		/// <summary>Shows the window as the modal window and runs the console until StopModal, StopModalWithCode or AbortModal; returns the code.</summary>
		public virtual nint RunModalForWindow(NSWindow theWindow)
		{
			if (theWindow == null) {
				throw new ArgumentNullException(nameof(theWindow));
			}
			MainQueue.ClaimMainThread(false);
			var aSession = new ConsoleSession { Kind = ConsoleSessionKind.Window, Window = theWindow };
			theWindow.HostShow(true);
			return ConsoleHost.Run(aSession);
		}

		/// <summary>Ends the innermost modal loop with NSModalResponse.Stop (-1000).</summary>
		public virtual void StopModal() => StopModalWithCode(-1000);

		/// <summary>Ends the innermost modal loop with the code.</summary>
		public virtual void StopModalWithCode(nint returnCode)
		{
			ConsoleHost.TopModalSession?.Stop(returnCode);
		}

		/// <summary>Ends the innermost modal loop with NSModalResponse.Abort (-1001).</summary>
		public virtual void AbortModal()
		{
			ConsoleHost.TopModalSession?.Stop(-1001);
		}

		// ---- sheets ----

		/// <summary>Attaches the sheet to the window (no loop: the console shows the sheet first).</summary>
		public void BeginSheet(NSWindow sheet, NSWindow docWindow) => BeginSheet(sheet, docWindow, (Action)null);

		/// <summary>Attaches the sheet to the window; onEnded runs when the sheet ends.</summary>
		public void BeginSheet(NSWindow sheet, NSWindow docWindow, Action onEnded)
		{
			if (docWindow == null) {
				// no parent: AppKit shows it as a free window
				sheet?.MakeKeyAndOrderFront(this);
				return;
			}
			docWindow.HostAttachSheet(sheet, onEnded == null ? (Action<nint>)null : _ => onEnded());
		}

		/// <summary>Detaches the sheet with NSModalResponse.Stop (-1000).</summary>
		public virtual void EndSheet(NSWindow sheet) => EndSheet(sheet, -1000);

		/// <summary>Detaches the sheet, runs its completion with the code and raises the parent's DidEndSheet.</summary>
		public virtual void EndSheet(NSWindow sheet, nint returnCode)
		{
			sheet?.SheetParent?.HostEndSheet(sheet, returnCode);
		}
	}
}
