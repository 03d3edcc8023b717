// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A popover shows its controller's view in a small panel (a PopoverWindow) over the positioning view's window.</summary>
	public partial class NSPopover : NSResponder
	{
		PopoverWindow m_aWindow;

		public NSPopover() { }
		protected internal NSPopover(NativeHandle handle) : base(handle) { }

		public virtual NSViewController ContentViewController { get; set; }
		public virtual NSPopoverBehavior Behavior { get; set; } = NSPopoverBehavior.ApplicationDefined;
		public virtual CGSize ContentSize { get; set; }
		public virtual NSAppearance Appearance { get; set; }
		public virtual bool Animates { get; set; } = true;
		public virtual bool Shown { get; private set; }
		public virtual CGRect PositioningRect { get; set; }
		public virtual NSObject WeakDelegate { get; set; }

		public event EventHandler WillShow;
		public event EventHandler DidShow;
		public event EventHandler WillClose;
		public event EventHandler DidClose;

		/// <summary>Shows the content view next to the view: WillShow, the panel is shown, then DidShow.</summary>
		public virtual void Show(CGRect relativeToRect, NSView positioningView, NSRectEdge preferredEdge)
		{
			if (ContentViewController == null)
				throw new InvalidOperationException("NSPopover needs a ContentViewController before it is shown");
			if (positioningView?.Window == null)
				throw new InvalidOperationException("NSPopover: the positioning view must be in a window");
			if (Shown)
				return;
			PositioningRect = relativeToRect;
			WillShow?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSPopoverWillShowNotification", this)));
			NSView aContent = ContentViewController.View;
			CGSize aSize = ContentSize.Width > 0 && ContentSize.Height > 0 ? ContentSize : aContent.Frame.Size;
			m_aWindow = new PopoverWindow(this, aSize) { Appearance = Appearance };
			m_aWindow.ContentView = aContent;
			m_aWindow.AddToParent(positioningView.Window);
			Shown = true;
			m_aWindow.MakeKeyAndOrderFront(this);
			DidShow?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSPopoverDidShowNotification", this)));
		}

		/// <summary>Closes the popover: WillClose, the panel goes, then DidClose.</summary>
		public virtual void Close()
		{
			if (!Shown)
				return;
			WillClose?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSPopoverWillCloseNotification", this)));
			Shown = false;
			PopoverWindow aWindow = m_aWindow;
			m_aWindow = null;
			aWindow.ContentView = null;
			aWindow.RemoveFromParent();
			aWindow.OrderOut(this);
			DidClose?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSPopoverDidCloseNotification", this)));
		}

		public virtual void PerformClose(NSObject sender) => Close();

		/// <summary>The panel that shows a popover (the host closes a transient one when the user clicks elsewhere).</summary>
		internal sealed class PopoverWindow : NSPanel
		{
			NSWindow m_aParent;

			public PopoverWindow(NSPopover aPopover, CGSize aSize)
				: base(new CGRect(CGPoint.Empty, aSize), NSWindowStyle.Borderless, NSBackingStore.Buffered, false)
			{
				Popover = aPopover;
				Title = "popover";
			}

			public NSPopover Popover { get; }
			public void AddToParent(NSWindow aParent) { m_aParent = aParent; aParent.AddChildWindow(this, NSWindowOrderingMode.Above); }
			public void RemoveFromParent() { m_aParent?.RemoveChildWindow(this); m_aParent = null; }
		}
	}

	public class NSToolbarItem : NSObject
	{
		public NSToolbarItem(string itemIdentifier) { Identifier = itemIdentifier; }
		public virtual string Identifier { get; }
		public virtual string Label { get; set; } = "";
		public virtual string ToolTip { get; set; }
		public virtual NSImage Image { get; set; }
		NSView m_aView;
		public virtual NSView View
		{
			get => m_aView;
			set
			{
				if (m_aView == value)
					return;
				Toolbar?.HostMoveView(m_aView, null);
				m_aView = value;
				Toolbar?.HostMoveView(m_aView, Toolbar.HostWindow);
			}
		}
		public virtual bool Enabled { get; set; } = true;
		public virtual string PaletteLabel { get; set; } = "";
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; }
		public virtual NSToolbar Toolbar { get; internal set; }
		public virtual nint VisibilityPriority { get; set; }
		public virtual bool Autovalidates { get; set; } = true;
		NSMenuItem m_aMenuFormRepresentation;
		/// <summary>The item as a menu item (when the toolbar shows text only or overflows): its label, and the item's action.</summary>
		public virtual NSMenuItem MenuFormRepresentation
		{
			get => m_aMenuFormRepresentation ??= new NSMenuItem(Label);
			set => m_aMenuFormRepresentation = value;
		}
		/// <summary>Refreshes the item's state (AppKit calls it as the window updates; here when the item is inserted).</summary>
		public virtual void Validate() { }
		public event EventHandler Activated;
		internal void Activate() => Activated?.Invoke(this, EventArgs.Empty);
		/// <summary>True when the item has an action (AppKit forwards it to the item's control view: a click on the view sends it).</summary>
		internal bool HostHasAction => Activated != null;
	}

	public class NSToolbar : NSObject
	{
		readonly System.Collections.Generic.List<NSToolbarItem> m_aItems = new System.Collections.Generic.List<NSToolbarItem>();

		public NSToolbar(string identifier) { Identifier = identifier; }

		public static string NSToolbarPrintItemIdentifier => "NSToolbarPrintItem";
		public static string NSToolbarFlexibleSpaceItemIdentifier => "NSToolbarFlexibleSpaceItem";
		public static string NSToolbarSpaceItemIdentifier => "NSToolbarSpaceItem";

		public virtual string Identifier { get; }
		public virtual NSToolbarDisplayMode DisplayMode { get; set; }
		public virtual bool Visible { get; set; } = true;
		public virtual bool AllowsUserCustomization { get; set; }
		public virtual bool ShowsBaselineSeparator { get; set; } = true;
		public virtual NSToolbarItem[] Items => m_aItems.ToArray();
		public virtual NSToolbarItem[] VisibleItems => m_aItems.ToArray();

		public virtual void InsertItem(string itemIdentifier, nint index)
		{
			NSToolbarItem aItem = _AskDelegate(itemIdentifier) ?? new NSToolbarItem(itemIdentifier);
			if (itemIdentifier == NSToolbarPrintItemIdentifier) {
				aItem.Label = "Print";
				aItem.Activated += (s, e) => _PrintDocument(HostWindow?.ContentView, aItem);
			}
			aItem.Toolbar = this;
			m_aItems.Insert((int)Math.Min(Math.Max(index, 0), (nint)m_aItems.Count), aItem);
			HostMoveView(aItem.View, HostWindow);
			aItem.Validate();
		}

		/// <summary>The print item's printDocument: (AppKit sends it to the first responder): here the window's first view that has that action takes it.</summary>
		static bool _PrintDocument(NSView aView, NSObject aSender)
		{
			if (aView == null)
				return false;
			if (NSControl.FindActionMethod(aView.GetType(), "printDocument:") != null)
				return NSApplication.SharedApplication.SendAction(new Selector("printDocument:"), aView, aSender);
			return System.Linq.Enumerable.Any(aView.Subviews ?? new NSView[0], v => _PrintDocument(v, aSender));
		}

		/// <summary>The window whose toolbar this is (set by NSWindow.Toolbar).</summary>
		internal NSWindow HostWindow { get; private set; }

		/// <summary>Puts the items' views into the window (or out of it with null).</summary>
		internal void HostSetWindow(NSWindow aWindow)
		{
			HostWindow = aWindow;
			foreach (NSToolbarItem aItem in m_aItems)
				HostMoveView(aItem.View, aWindow);
		}

		/// <summary>An item's view enters or leaves the toolbar's window; the window is its next responder.</summary>
		internal void HostMoveView(NSView aView, NSWindow aWindow)
		{
			if (aView == null || aView.Superview != null)
				return;
			if (aWindow == null && aView.Window?.FirstResponder is NSView aFirst && (aFirst == aView || aFirst.IsDescendantOf(aView)))
				aView.Window.MakeFirstResponder(null);
			aView.NextResponder = aWindow;
			aView.MoveToWindow(aWindow);
		}

		public virtual NSToolbarSizeMode SizeMode { get; set; }
		/// <summary>The delegate: an object exporting "toolbar:itemForItemIdentifier:willBeInsertedIntoToolbar:" (asked by InsertItem for the item).</summary>
		public virtual NSObject WeakDelegate { get; set; }
		public INSToolbarDelegate Delegate { get => WeakDelegate as INSToolbarDelegate; set => WeakDelegate = value as NSObject; }

		/// <summary>Validates every item (as AppKit does when the window updates).</summary>
		public virtual void ValidateVisibleItems()
		{
			foreach (NSToolbarItem aItem in m_aItems.ToArray())
				aItem.Validate();
		}

		NSToolbarItem _AskDelegate(string sIdentifier)
		{
			object aDelegate = WeakDelegate;
			if (aDelegate == null)
				return null;
			foreach (System.Reflection.MethodInfo aMethod in aDelegate.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
			{
				var aExport = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<ExportAttribute>(aMethod, true);
				if (aExport != null && aExport.Selector == "toolbar:itemForItemIdentifier:willBeInsertedIntoToolbar:")
					return aMethod.Invoke(aDelegate, new object[] { this, sIdentifier, true }) as NSToolbarItem;
			}
			return null;
		}
		public virtual void RemoveItem(nint index)
		{
			NSToolbarItem aItem = m_aItems[(int)index];
			m_aItems.RemoveAt((int)index);
			HostMoveView(aItem.View, null);
			aItem.Toolbar = null;
		}
	}
}
