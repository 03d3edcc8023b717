// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): a window's host side: showing, key window, closing, sheets, layout when shown.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSWindow
	{
		bool m_fHostVisible;
		bool m_fHostLaidOut;
		NSWindow m_aHostSheet;
		NSWindow m_aHostSheetParent;
		Action<nint> m_fnHostSheetEnded;
		readonly List<(NSWindow Sheet, Action<nint> Ended)> m_vHostQueuedSheets = new List<(NSWindow, Action<nint>)>();

		// ---- showing ----

		/// <summary>True while the window is on screen (ordered front and not ordered out or closed).</summary>
		public virtual bool IsVisible => m_fHostVisible;

		/// <summary>True when this is the application's key window.</summary>
		public virtual bool IsKeyWindow => NSApplication.SharedApplication.KeyWindow == this;

		/// <summary>True when this is the application's main window (here: the key window, or the parent of the key sheet).</summary>
		public virtual bool IsMainWindow => IsKeyWindow || (NSApplication.SharedApplication.KeyWindow?.SheetParent == this);

		/// <summary>Zooms the window (the screen is the console: its frame stays).</summary>
		public virtual void PerformZoom(NSObject sender) { }

		/// <summary>Shows the window in front, makes it the key window, and lays it out the first time.</summary>
		public virtual void MakeKeyAndOrderFront(NSObject sender) => HostShow(true);

		/// <summary>Shows the window in front (the key window stays).</summary>
		public virtual void OrderFront(NSObject sender) => HostShow(false);

		/// <summary>Shows the window in front regardless of the application.</summary>
		public virtual void OrderFrontRegardless() => HostShow(false);

		/// <summary>Makes the window the key window.</summary>
		public virtual void MakeKeyWindow()
		{
			if (!m_fHostVisible) {
				HostShow(true);
				return;
			}
			NSApplication.HostMakeKey(this);
		}

		/// <summary>Hides the window (its sheet goes with it).</summary>
		public virtual void OrderOut(NSObject sender)
		{
			if (!m_fHostVisible) {
				return;
			}
			m_fHostVisible = false;
			NSApplication.HostWindowHidden(this, false);
		}

		/// <summary>Closes the window: WillClose (event and delegate), then it is hidden. A modal loop does not stop by itself.</summary>
		public virtual void Close()
		{
			var aNotification = new NSNotification("NSWindowWillCloseNotification", this);
			HostRaiseWillClose(aNotification);
			m_fHostVisible = false;
			NSApplication.HostWindowHidden(this, true);
		}

		/// <summary>What the close button does: asks WindowShouldClose, then Close. Without a close button nothing happens (AppKit beeps).</summary>
		public virtual void PerformClose(NSObject sender)
		{
			if ((StyleMask & NSWindowStyle.Closable) == 0) {
				ConsoleHost.WriteLine("beep");
				return;
			}
			if (!HostShouldClose(sender)) {
				return;
			}
			Close();
		}

		// ---- main window, miniaturize, full screen ----

		CGRect m_aHostFrameBeforeFullScreen;

		/// <summary>Whether the window can be the main window: a visible titled window that is not a sheet.</summary>
		public virtual bool CanBecomeMainWindow => m_fHostVisible && !IsSheet && (StyleMask & NSWindowStyle.Titled) != 0;

		/// <summary>Makes the window the main window (here: the key window, from which the main window is found).</summary>
		public virtual void MakeMainWindow()
		{
			if (m_fHostVisible && !IsKeyWindow) {
				NSApplication.HostMakeKey(this);
			}
		}

		/// <summary>True while the window is in the Dock (Miniaturize); showing it again brings it back.</summary>
		public virtual bool IsMiniaturized { get; private set; }

		/// <summary>Puts the window in the Dock: it is hidden until it is shown again (Deminiaturize, MakeKeyAndOrderFront, OrderFront).</summary>
		public virtual void Miniaturize(NSObject sender)
		{
			if (!m_fHostVisible) {
				return;
			}
			IsMiniaturized = true;
			OrderOut(sender);
		}

		/// <summary>Brings a window back from the Dock as the key window.</summary>
		public virtual void Deminiaturize(NSObject sender)
		{
			if (IsMiniaturized) {
				HostShow(true);
			}
		}

		/// <summary>Enters full screen (the frame becomes the 1440 x 900 screen, the style gets FullScreenWindow) or leaves it (the frame comes back).</summary>
		public virtual void ToggleFullScreen(NSObject sender)
		{
			if ((StyleMask & NSWindowStyle.FullScreenWindow) == 0) {
				m_aHostFrameBeforeFullScreen = Frame;
				StyleMask |= NSWindowStyle.FullScreenWindow;
				SetFrame(new CGRect(0, 0, 1440, 900), true);
			} else {
				StyleMask &= ~NSWindowStyle.FullScreenWindow;
				SetFrame(m_aHostFrameBeforeFullScreen, true);
			}
		}

		/// <summary>Shows the window: into the window list, visible, key when asked, laid out the first time.</summary>
		internal void HostShow(bool fMakeKey)
		{
			MainQueue.ClaimMainThread(false);
			IsMiniaturized = false;
			bool fWasVisible = m_fHostVisible;
			m_fHostVisible = true;
			NSApplication.HostOrderFront(this);
			if (!fWasVisible) {
				HostLayout(!m_fHostLaidOut);
			}
			if (fMakeKey) {
				NSApplication.HostMakeKey(this);
			}
		}

		/// <summary>Lays out the content: fully the first time it is shown, else the views whose NeedsLayout is set.</summary>
		internal void HostLayout(bool fFirst)
		{
			NSView aContent = ContentView;
			if (aContent != null) {
				if (fFirst) {
					aContent.NeedsLayout = true;
				}
				aContent.LayoutSubtreeIfNeeded();
			}
			m_fHostLaidOut = true;
			if (m_aHostSheet != null && m_aHostSheet.m_fHostVisible) {
				m_aHostSheet.HostLayout(false);
			}
		}

		/// <summary>The host forgets the window (NSApplication.ResetHost).</summary>
		internal void HostForget()
		{
			m_fHostVisible = false;
			m_aHostSheet = null;
			m_aHostSheetParent = null;
			m_fnHostSheetEnded = null;
			m_vHostQueuedSheets.Clear();
		}

		// ---- key ----

		/// <summary>The window became the key window (called before the DidBecomeKey notifications, as AppKit does).</summary>
		public virtual void BecomeKeyWindow() { }

		internal void HostBecomeKey()
		{
			BecomeKeyWindow();
			var aNotification = new NSNotification("NSWindowDidBecomeKeyNotification", this);
			DidBecomeKey?.Invoke(aNotification, new NSNotificationEventArgs(aNotification));
			(WeakDelegate as NSWindowDelegate)?.DidBecomeKey(aNotification);
		}

		internal void HostResignKey()
		{
			var aNotification = new NSNotification("NSWindowDidResignKeyNotification", this);
			DidResignKey?.Invoke(aNotification, new NSNotificationEventArgs(aNotification));
			(WeakDelegate as NSWindowDelegate)?.DidResignKey(aNotification);
		}

		// ---- sheets ----

		/// <summary>The sheet attached to this window, null when none.</summary>
		public virtual NSWindow AttachedSheet => m_aHostSheet;

		/// <summary>The window this sheet is attached to, null when it is not a sheet.</summary>
		public virtual NSWindow SheetParent => m_aHostSheetParent;

		/// <summary>True while this window is shown as a sheet.</summary>
		public virtual bool IsSheet => m_aHostSheetParent != null;

		/// <summary>Raised on the parent window after a sheet has ended.</summary>
		public event EventHandler DidEndSheet;

		/// <summary>Raised on the parent window before a sheet is shown.</summary>
		public event EventHandler WillBeginSheet;

		/// <summary>Attaches the sheet (no loop: the console shows it first); the handler gets the code EndSheet passes.</summary>
		public virtual void BeginSheet(NSWindow sheetWindow, Action<nint> completionHandler) => HostAttachSheet(sheetWindow, completionHandler);

		/// <summary>As BeginSheet (a critical sheet is shown the same way).</summary>
		public virtual void BeginCriticalSheet(NSWindow sheetWindow, Action<nint> completionHandler) => HostAttachSheet(sheetWindow, completionHandler);

		/// <summary>Ends the sheet with NSModalResponse.Stop (-1000).</summary>
		public virtual void EndSheet(NSWindow sheetWindow) => HostEndSheet(sheetWindow, -1000);

		/// <summary>Ends the sheet with the code: it is detached and hidden, its handler runs, then DidEndSheet.</summary>
		public virtual void EndSheet(NSWindow sheetWindow, nint returnCode) => HostEndSheet(sheetWindow, returnCode);

		/// <summary>Attaches a sheet; a second sheet waits until the first ends (as AppKit queues them).</summary>
		internal void HostAttachSheet(NSWindow aSheet, Action<nint> fnEnded)
		{
			if (aSheet == null) {
				throw new ArgumentNullException(nameof(aSheet));
			}
			if (aSheet == m_aHostSheet) {
				return;
			}
			if (m_aHostSheet != null) {
				m_vHostQueuedSheets.Add((aSheet, fnEnded));
				return;
			}
			var aWillBegin = new NSNotification("NSWindowWillBeginSheetNotification", this);
			WillBeginSheet?.Invoke(aWillBegin, new NSNotificationEventArgs(aWillBegin));
			m_aHostSheet = aSheet;
			m_fnHostSheetEnded = fnEnded;
			aSheet.m_aHostSheetParent = this;
			aSheet.HostShow(false);
			NSApplication.HostMakeKey(aSheet);
		}

		/// <summary>Ends a sheet of this window (or removes it from the queue).</summary>
		internal void HostEndSheet(NSWindow aSheet, nint nCode)
		{
			if (aSheet == null) {
				return;
			}
			if (aSheet != m_aHostSheet) {
				int nQueued = m_vHostQueuedSheets.FindIndex(q => q.Sheet == aSheet);
				if (nQueued >= 0) {
					Action<nint> fnQueued = m_vHostQueuedSheets[nQueued].Ended;
					m_vHostQueuedSheets.RemoveAt(nQueued);
					fnQueued?.Invoke(nCode);
				}
				return;
			}
			Action<nint> fnEnded = m_fnHostSheetEnded;
			m_aHostSheet = null;
			m_fnHostSheetEnded = null;
			aSheet.m_aHostSheetParent = null;
			aSheet.OrderOut(this);
			if (NSApplication.SharedApplication.KeyWindow == null || NSApplication.SharedApplication.KeyWindow == aSheet) {
				NSApplication.HostMakeKey(this);
			}
			fnEnded?.Invoke(nCode);
			var aDidEnd = new NSNotification("NSWindowDidEndSheetNotification", this);
			DidEndSheet?.Invoke(aDidEnd, new NSNotificationEventArgs(aDidEnd));
			if (m_aHostSheet == null && m_vHostQueuedSheets.Count > 0) {
				var aNext = m_vHostQueuedSheets[0];
				m_vHostQueuedSheets.RemoveAt(0);
				HostAttachSheet(aNext.Sheet, aNext.Ended);
			}
		}
	}
}

namespace AppKit
{
	public partial class NSWindowController
	{
		/// <summary>Shows the controller's window in front as the key window.</summary>
		public virtual void ShowWindow(NSObject sender) => Window?.MakeKeyAndOrderFront(sender);

		/// <summary>Closes the controller's window.</summary>
		public virtual void Close() => Window?.Close();
	}
}
