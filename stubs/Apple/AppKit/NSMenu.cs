// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSMenu : NSObject
	{
		readonly List<NSMenuItem> m_aItems = new List<NSMenuItem>();

		public NSMenu() { }
		public NSMenu(string aTitle) { Title = aTitle ?? ""; }
		protected internal NSMenu(NativeHandle handle) : base(handle) { }

		public virtual string Title { get; set; } = "";
		/// <summary>Whether the menu bar is shown (the console's `menus` prints it either way).</summary>
		public static bool MenuBarVisible { get; set; } = true;
		public virtual NSMenuItem[] Items { get => m_aItems.ToArray(); set { RemoveAllItems(); foreach (var i in value ?? new NSMenuItem[0]) AddItem(i); } }
		public virtual nint Count => m_aItems.Count;
		public virtual NSMenu Supermenu { get; internal set; }
		public virtual bool AutoEnablesItems { get; set; } = true;
		public virtual NSFont Font { get; set; }
		public virtual nfloat MinimumWidth { get; set; }
		public virtual bool ShowsStateColumn { get; set; } = true;
		public virtual NSMenuItem HighlightedItem { get; internal set; }
		public virtual NSObject WeakDelegate { get; set; }
		public virtual INSMenuDelegate Delegate { get => WeakDelegate as INSMenuDelegate; set => WeakDelegate = value as NSObject; }

		public virtual void AddItem(NSMenuItem newItem) => InsertItem(newItem, m_aItems.Count);
		public virtual NSMenuItem AddItem(string title, Selector action, string charCode)
		{
			var aItem = new NSMenuItem(title, action, charCode);
			AddItem(aItem);
			return aItem;
		}
		public virtual void InsertItem(NSMenuItem newItem, nint index)
		{
			if (newItem == null)
				throw new ArgumentNullException(nameof(newItem));
			if (newItem.Menu != null && newItem.Menu != this)
				throw new InvalidOperationException($"Menu item \"{newItem.Title}\" is already in another menu");
			m_aItems.Remove(newItem);
			m_aItems.Insert((int)Math.Min(index, (nint)m_aItems.Count), newItem);
			newItem.Menu = this;
		}
		public virtual void RemoveItem(NSMenuItem item)
		{
			if (m_aItems.Remove(item))
				item.Menu = null;
		}
		public virtual void RemoveItemAt(nint index) => RemoveItem(m_aItems[(int)index]);
		public virtual void RemoveAllItems()
		{
			foreach (NSMenuItem i in m_aItems)
				i.Menu = null;
			m_aItems.Clear();
		}
		public virtual NSMenuItem ItemAt(nint index) => index >= 0 && index < m_aItems.Count ? m_aItems[(int)index] : null;
		public virtual NSMenuItem ItemWithTitle(string title) => m_aItems.FirstOrDefault(i => i.Title == title);
		public virtual NSMenuItem ItemWithTag(nint tag) => m_aItems.FirstOrDefault(i => i.Tag == tag);
		public virtual nint IndexOf(NSMenuItem item) => m_aItems.IndexOf(item);
		public virtual nint IndexOf(string title) => m_aItems.FindIndex(i => i.Title == title);
		public virtual nint IndexOfItem(NSMenuItem item) => m_aItems.IndexOf(item);
		public virtual nint IndexOfItemWithRepresentedObject(NSObject obj) => m_aItems.FindIndex(i => i.RepresentedObject == obj);
		public virtual void Update() => ValidateItems();
		public virtual void CancelTracking() => Tracking = false;
		public virtual void CancelTrackingWithoutAnimation() => Tracking = false;

		/// <summary>The menu of a pop-up button (its items without an action of their own are enabled).</summary>
		internal bool IsPopUpMenu { get; set; }

		/// <summary>Whether the menu is open (between WillOpenForUser and DidCloseForUser).</summary>
		internal bool Tracking { get; set; }

		/// <summary>Runs the item's action as a user's choice does: its Activated event, then its target/action.</summary>
		public virtual void PerformActionForItem(nint index)
		{
			NSMenuItem aItem = ItemAt(index);
			if (aItem != null && aItem.Enabled && !aItem.IsSeparatorItem)
				aItem.Activate();
		}

		/// <summary>What AppKit does when the user opens this menu: the delegate's NeedsUpdate and MenuWillOpen, then item validation.</summary>
		internal void WillOpenForUser()
		{
			Tracking = true;
			INSMenuDelegate aDelegate = Delegate;
			(aDelegate as NSMenuDelegate)?.NeedsUpdate(this);
			(aDelegate as NSMenuDelegate)?.MenuWillOpen(this);
			ValidateItems();
		}

		internal void DidCloseForUser()
		{
			Tracking = false;
			HighlightedItem = null;
			(Delegate as NSMenuDelegate)?.MenuDidClose(this);
		}

		/// <summary>With AutoEnablesItems, an item is enabled when its target (or, without one, nothing) accepts it: an item with an Activated handler or a target that has the action is enabled.</summary>
		void ValidateItems()
		{
			if (!AutoEnablesItems)
				return;
			foreach (NSMenuItem aItem in m_aItems)
				aItem.AutoValidate();
		}

		/// <summary>
		/// Shows the menu at a point of a view and waits for the user's choice (the console's `pick`); true when an item was chosen.
		/// The host sets PopUpHandler; without one the menu opens and closes with no choice.
		/// </summary>
		public virtual bool PopUpMenu(NSMenuItem item, CGPoint location, NSView view)
		{
			WillOpenForUser();
			try
			{
				return PopUpHandler?.Invoke(this, view) ?? false;
			}
			finally
			{
				DidCloseForUser();
			}
		}

		public static void PopUpContextMenu(NSMenu menu, NSEvent theEvent, NSView view) => menu.PopUpMenu(null, CGPoint.Empty, view);

		/// <summary>Set by the host: shows an open menu to the user and runs the chosen item (returns whether one was chosen).</summary>
		internal static Func<NSMenu, NSView, bool> PopUpHandler { get; set; }
	}

	public interface INSMenuDelegate { }

	public class NSMenuDelegate : NSObject, INSMenuDelegate
	{
		public virtual void MenuWillOpen(NSMenu menu) { }
		public virtual void MenuDidClose(NSMenu menu) { }
		public virtual void NeedsUpdate(NSMenu menu) { }
		public virtual void MenuWillHighlightItem(NSMenu menu, NSMenuItem item) { }
	}

	public partial class NSMenuItem : NSObject
	{
		NSMenu m_aSubmenu;
		bool m_fEnabled = true;

		public NSMenuItem() { }
		public NSMenuItem(string title) { Title = title ?? ""; }
		public NSMenuItem(string title, EventHandler handler) : this(title) { if (handler != null) Activated += handler; }
		public NSMenuItem(string title, string charCode) : this(title) { KeyEquivalent = charCode ?? ""; }
		public NSMenuItem(string title, string charCode, EventHandler handler) : this(title, handler) { KeyEquivalent = charCode ?? ""; }
		public NSMenuItem(string title, string charCode, EventHandler handler, Func<NSMenuItem, bool> validator) : this(title, charCode, handler) { ValidateHandler = validator; }
		public NSMenuItem(string title, Selector selectorAction, string charCode) : this(title) { Action = selectorAction; KeyEquivalent = charCode ?? ""; }
		protected internal NSMenuItem(NativeHandle handle) : base(handle) { }

		public virtual string Identifier { get; set; }

		public static NSMenuItem SeparatorItem => new NSMenuItem { IsSeparatorItem = true };

		public virtual string Title { get; set; } = "";
		public virtual NSAttributedString AttributedTitle { get; set; }
		public virtual bool IsSeparatorItem { get; private set; }
		public virtual NSMenu Menu { get; internal set; }
		public virtual NSMenu Submenu
		{
			get => m_aSubmenu;
			set
			{
				if (m_aSubmenu != null)
					m_aSubmenu.Supermenu = null;
				m_aSubmenu = value;
				if (value != null)
					value.Supermenu = Menu;
			}
		}
		public virtual bool HasSubmenu => m_aSubmenu != null;
		public virtual string KeyEquivalent { get; set; } = "";
		public virtual NSEventModifierMask KeyEquivalentModifierMask { get; set; } = NSEventModifierMask.CommandKeyMask;
		public virtual NSCellStateValue State { get; set; }
		public virtual bool Enabled { get => m_fEnabled; set => m_fEnabled = value; }
		public virtual bool Hidden { get; set; }
		public virtual bool Highlighted => Menu?.HighlightedItem == this;
		public virtual NSImage Image { get; set; }
		public virtual NSImage OnStateImage { get; set; }
		public virtual NSImage OffStateImage { get; set; }
		public virtual NSImage MixedStateImage { get; set; }
		public virtual nint Tag { get; set; }
		public virtual nint IndentationLevel { get; set; }
		public virtual NSObject Target { get; set; }
		public virtual Selector Action { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual NSView View { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual bool Alternate { get; set; }
		public virtual string AccessibilityLabel { get; set; }
		public Func<NSMenuItem, bool> ValidateHandler { get; set; }

		public event EventHandler Activated;

		/// <summary>Raises Activated, then sends Action to Target.</summary>
		internal void Activate()
		{
			Activated?.Invoke(this, EventArgs.Empty);
			if (Action != null && Target != null)
				NSControl.FindActionMethod(Target.GetType(), Action.Name)?.Invoke(Target, new object[] { this });
			else if (Action != null)
				NSApplication.SharedApplication.SendAction(Action, null, this);   // no target: the responder chain
		}

		/// <summary>Menu validation: a separator, a submenu or an item with no action stays as is; ValidateHandler or the target's ValidateMenuItem decides.</summary>
		internal void AutoValidate()
		{
			if (IsSeparatorItem)
				return;
			if (ValidateHandler != null)
			{
				m_fEnabled = ValidateHandler(this);
				return;
			}
			if (HasSubmenu)
			{
				m_fEnabled = true;
				return;
			}
			if (Activated != null)
			{
				m_fEnabled = true;
				return;
			}
			if (Action == null)
			{
				// a pop-up button's items send the button's action
				m_fEnabled = Menu != null && Menu.IsPopUpMenu;
				return;
			}
			NSObject aTarget = Target;
			if (aTarget == null && !(Menu != null && Menu.IsPopUpMenu))
			{
				// no target (a nib's First Responder): the responder chain's object that takes the action, none: disabled
				aTarget = NSApplication.SharedApplication.TargetForAction(Action);
				if (aTarget == null)
				{
					m_fEnabled = false;
					return;
				}
			}
			if (aTarget != null)
			{
				var aValidate = NSControl.FindActionMethod(aTarget.GetType(), "validateMenuItem:");	// AppKit calls the exported selector, whatever its visibility
				m_fEnabled = NSControl.FindActionMethod(aTarget.GetType(), Action.Name) != null
					&& (aValidate == null || (bool)aValidate.Invoke(aTarget, new object[] { this }));
			}
		}

		public override string Description => IsSeparatorItem ? "---" : Title;
	}
}
