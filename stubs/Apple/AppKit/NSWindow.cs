// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// A window's state: frame, content view (views in it get ViewWillMoveToWindow/ViewDidMoveToWindow), title, style,
	/// first responder. Showing, ordering, closing, key status and sheets are the host's part (Host/).
	/// </summary>
	public partial class NSWindow : NSResponder
	{
		/// <summary>Height of the title bar of a titled window.</summary>
		internal const int TitleBarHeight = 28;

		CGRect m_aFrame;
		NSView m_aContentView;
		NSResponder m_aFirstResponder;

		public NSWindow() : this(new CGRect(0, 0, 480, 270), NSWindowStyle.Titled, NSBackingStore.Buffered, false) { }
		public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			StyleMask = aStyle;
			m_aFrame = FrameRectFor(contentRect);
			ContentView = new NSView(new CGRect(CGPoint.Empty, contentRect.Size)) { AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable };
		}
		/// <summary>initWithCoder: (no archives here: as the (NativeHandle) constructor).</summary>
		public NSWindow(NSCoder coder) : this(NativeHandle.Zero) { }
		protected internal NSWindow(NativeHandle handle) : base(handle)
		{
			StyleMask = NSWindowStyle.Titled;
			m_aFrame = new CGRect(0, 0, 480, 270 + TitleBarHeight);
			ContentView = new NSView(new CGRect(0, 0, 480, 270));
		}

		public virtual string Title { get; set; } = "";
		public virtual NSWindowStyle StyleMask { get; set; }
		public virtual NSWindowLevel Level { get; set; } = NSWindowLevel.Normal;
		public virtual NSAppearance Appearance { get; set; }
		public virtual NSAppearance EffectiveAppearance => Appearance ?? NSApplication.SharedApplication.Appearance ?? NSAppearance.CurrentAppearance;
		public virtual NSColor BackgroundColor { get; set; } = NSColor.WindowBackground;
		public virtual bool HasShadow { get; set; } = true;
		public virtual bool ReleasedWhenClosed { get; set; }
		public virtual bool AutorecalculatesKeyViewLoop { get; set; }
		public virtual bool HidesOnDeactivate { get; set; }
		public virtual bool MovableByWindowBackground { get; set; }
		public virtual bool TitlebarAppearsTransparent { get; set; }
		public virtual NSWindowTitleVisibility TitleVisibility { get; set; }
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; } = new CGSize(float.MaxValue, float.MaxValue);
		public virtual CGSize ContentMinSize { get; set; }
		public virtual CGSize ContentMaxSize { get; set; }
		NSToolbar m_aToolbar;
		/// <summary>The window's toolbar; its items' views are in the window (as in AppKit's title bar), so they have Window and take first responder.</summary>
		public virtual NSToolbar Toolbar
		{
			get => m_aToolbar;
			set
			{
				if (m_aToolbar == value)
					return;
				m_aToolbar?.HostSetWindow(null);
				m_aToolbar = value;
				value?.HostSetWindow(this);
			}
		}
		public virtual NSWindowController WindowController { get; set; }
		public virtual NSButton DefaultButtonCell { get; set; }
		public virtual nint WindowNumber => (nint)(IntPtr)Handle;
		public virtual void InvalidateShadow() { }
		public virtual void Center()
		{
			m_aFrame.Location = new CGPoint(nfloat.Max(0, (1440 - m_aFrame.Width) / 2), nfloat.Max(0, (900 - m_aFrame.Height) / 2));
		}

		nfloat TitleHeight => (StyleMask & NSWindowStyle.Titled) != 0 && (StyleMask & NSWindowStyle.FullSizeContentView) == 0 ? TitleBarHeight : 0;

		// --- geometry ---

		public virtual CGRect Frame => m_aFrame;
		public virtual CGRect FrameRectFor(CGRect contentRect) => new CGRect(contentRect.X, contentRect.Y, contentRect.Width, contentRect.Height + TitleHeight);
		public virtual CGRect ContentRectFor(CGRect frameRect) => new CGRect(frameRect.X, frameRect.Y, frameRect.Width, nfloat.Max(0, frameRect.Height - TitleHeight));

		public virtual void SetFrame(CGRect frameRect, bool display)
		{
			m_aFrame = frameRect;
			m_aContentView?.SetFrameSize(ContentRectFor(frameRect).Size);
			var aNotification = new NSNotification("NSWindowDidResizeNotification", this);
			DidResize?.Invoke(aNotification, new NSNotificationEventArgs(aNotification));
			(WeakDelegate as NSWindowDelegate)?.DidResize(aNotification);
		}
		public virtual void SetFrame(CGRect frameRect, bool display, bool animate) => SetFrame(frameRect, display);
		public virtual void SetFrameOrigin(CGPoint aPoint) => m_aFrame.Location = aPoint;

		/// <summary>The frame as text ("x y width height" of the window, then of the 1440 x 900 screen), as SetFrameFrom reads it.</summary>
		public virtual string StringWithSavedFrame() => FormattableString.Invariant($"{(double)m_aFrame.X} {(double)m_aFrame.Y} {(double)m_aFrame.Width} {(double)m_aFrame.Height} 0 0 1440 900");

		/// <summary>Sets the frame from a text that StringWithSavedFrame made; other texts are ignored.</summary>
		public virtual void SetFrameFrom(string str)
		{
			string[] vParts = (str ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
			double[] vValues = new double[4];
			if (vParts.Length < 4)
				return;
			for (int i = 0; i < 4; i++)
			{
				if (!double.TryParse(vParts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out vValues[i]))
					return;
			}
			SetFrame(new CGRect(vValues[0], vValues[1], vValues[2], vValues[3]), true);
		}
		public virtual void SetFrameTopLeftPoint(CGPoint aPoint) => m_aFrame.Location = new CGPoint(aPoint.X, aPoint.Y - m_aFrame.Height);

		/// <summary>Resizes the window so that its content area has the size (the top edge stays put).</summary>
		public virtual void SetContentSize(CGSize aSize)
		{
			CGRect aNew = FrameRectFor(new CGRect(CGPoint.Empty, aSize));
			SetFrame(new CGRect(m_aFrame.X, m_aFrame.Y + m_aFrame.Height - aNew.Height, aNew.Width, aNew.Height), true);
		}

		// --- content ---

		/// <summary>The root view; setting it moves the new view tree into this window and the old one out.</summary>
		public virtual NSView ContentView
		{
			get => m_aContentView;
			set
			{
				if (m_aContentView == value)
					return;
				NSView aOld = m_aContentView;
				m_aContentView = value;
				if (aOld != null)
				{
					aOld.NextResponder = null;
					aOld.MoveToWindow(null);
				}
				if (value != null)
				{
					value.RemoveFromSuperview();
					value.SetFrameOrigin(CGPoint.Empty);
					value.SetFrameSize(ContentRectFor(m_aFrame).Size);
					value.NextResponder = this;
					value.MoveToWindow(this);
				}
			}
		}

		NSViewController m_aContentViewController;
		public virtual NSViewController ContentViewController
		{
			get => m_aContentViewController;
			set
			{
				m_aContentViewController = value;
				if (value != null)
				{
					CGSize aSize = value.View.Frame.Size;
					if (aSize.Width > 0 && aSize.Height > 0)
						SetContentSize(aSize);
					ContentView = value.View;
				}
			}
		}

		// --- first responder ---

		public virtual NSResponder FirstResponder => m_aFirstResponder ?? this;
		public virtual NSView InitialFirstResponder { get; set; }

		/// <summary>Makes a responder first (null: the window itself): the old one must resign, the new one accept and become.</summary>
		public virtual bool MakeFirstResponder(NSResponder aResponder)
		{
			if (aResponder == m_aFirstResponder)
				return true;
			if (m_aFirstResponder != null && !m_aFirstResponder.ResignFirstResponder())
				return false;
			m_aFirstResponder = null;
			if (aResponder == null || aResponder == this)
				return true;
			if (!aResponder.AcceptsFirstResponder() || !aResponder.BecomeFirstResponder())
				return false;
			m_aFirstResponder = aResponder;
			return true;
		}

		public virtual void SelectNextKeyView(NSObject sender)
		{
			NSView aCurrent = m_aFirstResponder as NSView;
			NSView aNext = aCurrent?.NextValidKeyView ?? InitialFirstResponder;
			if (aNext != null)
				MakeFirstResponder(aNext);
		}
		public virtual void RecalculateKeyViewLoop() { }

		/// <summary>Offers a key equivalent to the content view (buttons with Return/Escape equivalents and so on).</summary>
		public virtual bool PerformKeyEquivalent(NSEvent theEvent) => m_aContentView?.PerformKeyEquivalent(theEvent) ?? false;

		// --- child windows ---

		readonly System.Collections.Generic.List<NSWindow> m_aChildWindows = new System.Collections.Generic.List<NSWindow>();
		public virtual NSWindow ParentWindow { get; internal set; }
		public virtual NSWindow[] ChildWindows => m_aChildWindows.ToArray();
		public virtual void AddChildWindow(NSWindow childWin, NSWindowOrderingMode place)
		{
			if (!m_aChildWindows.Contains(childWin))
				m_aChildWindows.Add(childWin);
			childWin.ParentWindow = this;
		}
		public virtual void RemoveChildWindow(NSWindow childWin)
		{
			m_aChildWindows.Remove(childWin);
			if (childWin.ParentWindow == this)
				childWin.ParentWindow = null;
		}

		/// <summary>The event being dispatched (the host delivers the event itself; a subclass may look at or override this).</summary>
		public virtual void SendEvent(NSEvent theEvent) => CurrentEvent = theEvent;
		public virtual NSEvent CurrentEvent { get; private set; }

		/// <summary>Lays out the content view's tree where NeedsLayout is set.</summary>
		public virtual void LayoutIfNeeded() => m_aContentView?.LayoutSubtreeIfNeeded();

		public override string Description => $"NSWindow \"{Title}\"";

		// --- delegate and events (the host shows, closes and makes windows key) ---

		public virtual NSObject WeakDelegate { get; set; }
		public virtual INSWindowDelegate Delegate { get => WeakDelegate as INSWindowDelegate; set => WeakDelegate = value as NSObject; }

		// As in Xamarin.Mac, the notification events pass the NSNotification as sender (its Object is the window).
		public event EventHandler WillClose;
		public event EventHandler DidBecomeKey;
		public event EventHandler DidResignKey;
		public event EventHandler DidResize;

		/// <summary>WillClose: the event, then the delegate's WillClose.</summary>
		internal void HostRaiseWillClose(NSNotification aNotification)
		{
			WillClose?.Invoke(aNotification, new NSNotificationEventArgs(aNotification));
			(WeakDelegate as NSWindowDelegate)?.WillClose(aNotification);
		}

		/// <summary>Whether the window may close: the delegate's WindowShouldClose (true without a delegate).</summary>
		internal bool HostShouldClose(NSObject aSender) => (WeakDelegate as NSWindowDelegate)?.WindowShouldClose(aSender) ?? true;
	}

	public interface INSWindowDelegate { }

	public class NSWindowDelegate : NSObject, INSWindowDelegate
	{
		public virtual bool WindowShouldClose(NSObject sender) => true;
		public virtual void WillClose(NSNotification notification) { }
		public virtual void DidBecomeKey(NSNotification notification) { }
		public virtual void DidResignKey(NSNotification notification) { }
		public virtual void DidResize(NSNotification notification) { }
	}

	public enum NSWindowTitleVisibility : long
	{
		Visible = 0,
		Hidden = 1,
	}

	public partial class NSPanel : NSWindow
	{
		public NSPanel() { }
		public NSPanel(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) : base(contentRect, aStyle, bufferingType, deferCreation) { }
		protected internal NSPanel(NativeHandle handle) : base(handle) { }

		public virtual bool FloatingPanel { get; set; }
		public virtual bool BecomesKeyOnlyIfNeeded { get; set; }
		public virtual bool WorksWhenModal { get; set; }
	}

	public partial class NSWindowController : NSResponder
	{
		NSWindow m_aWindow;

		public NSWindowController() { }
		public NSWindowController(NSWindow window) { Window = window; }
		public NSWindowController(string windowNibName) { WindowNibName = windowNibName; }
		public NSWindowController(string windowNibName, NSObject owner) { WindowNibName = windowNibName; Owner = owner; }
		protected internal NSWindowController(NativeHandle handle) : base(handle) { }
		/// <summary>initWithCoder: (no archives here).</summary>
		public NSWindowController(NSCoder coder) : this(NativeHandle.Zero) { }

		public virtual string WindowNibName { get; }
		public virtual NSObject Owner { get; }
		public virtual bool IsWindowLoaded => m_aWindow != null;
		public virtual bool ShouldCascadeWindows { get; set; } = true;

		/// <summary>The window (a nib name loads it through LoadWindow on first use).</summary>
		public virtual NSWindow Window
		{
			get
			{
				if (m_aWindow == null && WindowNibName != null && !m_fLoading)
				{
					m_fLoading = true;
					try
					{
						WindowWillLoad();
						LoadWindow();
						WindowDidLoad();
					}
					finally
					{
						m_fLoading = false;
					}
				}
				return m_aWindow;
			}
			set
			{
				if (m_aWindow != null && m_aWindow.WindowController == this)
					m_aWindow.WindowController = null;
				m_aWindow = value;
				if (value != null)
					value.WindowController = this;
			}
		}
		bool m_fLoading;

		/// <summary>Loads the window nib (the host's nib loader, NibLoader).</summary>
		public virtual void LoadWindow() => NibLoader?.Invoke(this, WindowNibName);
		public virtual void WindowWillLoad() { }
		public virtual void WindowDidLoad() { }

		/// <summary>The host's nib loader (Host/NibLoader.cs): loads "name.xib" with the controller as File's Owner.</summary>
		internal static Action<NSObject, string> NibLoader { get; set; } = AppKit.NibLoader.LoadForOwner;

		public virtual NSViewController ContentViewController { get => Window?.ContentViewController; set { if (Window != null) Window.ContentViewController = value; } }
	}

	public partial class NSViewController : NSResponder
	{
		NSView m_aView;

		public NSViewController() { }
		public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull) { NibName = nibNameOrNull; }
		protected internal NSViewController(NativeHandle handle) : base(handle) { }

		public virtual string NibName { get; }
		public virtual string Title { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual bool IsViewLoaded => m_aView != null;
		public virtual CGSize PreferredContentSize { get; set; }

		/// <summary>The view; made by LoadView on first use, then ViewDidLoad runs.</summary>
		public virtual NSView View
		{
			get
			{
				if (m_aView == null && !m_fLoading)
				{
					m_fLoading = true;
					try
					{
						LoadView();
						if (m_aView != null)
							ViewDidLoad();
					}
					finally
					{
						m_fLoading = false;
					}
				}
				return m_aView;
			}
			set
			{
				m_aView = value;
				if (value != null)
					value.NextResponder = this;
			}
		}
		bool m_fLoading;

		public virtual void LoadView()
		{
			if (NibName != null && NSWindowController.NibLoader != null)
				NSWindowController.NibLoader(this, NibName);
			else
				View = new NSView();
		}
		public virtual void ViewDidLoad() { }
		public virtual void ViewWillAppear() { }
		public virtual void ViewDidAppear() { }
		public virtual void ViewWillDisappear() { }
		public virtual void ViewDidDisappear() { }
		public virtual void ViewWillLayout() { }
		public virtual void ViewDidLayout() { }
		public virtual void UpdateViewConstraints() { }

		readonly System.Collections.Generic.List<NSViewController> m_aChildren = new System.Collections.Generic.List<NSViewController>();
		public virtual NSViewController ParentViewController { get; private set; }
		public virtual NSViewController[] ChildViewControllers => m_aChildren.ToArray();
		public virtual void AddChildViewController(NSViewController childViewController)
		{
			childViewController.RemoveFromParentViewController();
			m_aChildren.Add(childViewController);
			childViewController.ParentViewController = this;
		}
		public virtual void RemoveFromParentViewController()
		{
			ParentViewController?.m_aChildren.Remove(this);
			ParentViewController = null;
		}
		public virtual void DismissViewController(NSViewController viewController) { }
	}
}
