// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSMenuItemCell : NSButtonCell
	{
		public NSMenuItemCell() { }
		public NSMenuItemCell(string title) : base(title) { }
		protected internal NSMenuItemCell(NativeHandle handle) : base(handle) { }
		public virtual NSMenuItem MenuItem { get; set; }
	}

	/// <summary>A pop-up button's cell holds its menu and the selected item.</summary>
	public class NSPopUpButtonCell : NSMenuItemCell
	{
		NSMenu m_aMenu = new NSMenu { IsPopUpMenu = true };
		nint m_nSelected = -1;

		public NSPopUpButtonCell() { }
		public NSPopUpButtonCell(string stringValue, bool pullDown) { PullsDown = pullDown; if (!string.IsNullOrEmpty(stringValue)) AddItem(stringValue); }
		protected internal NSPopUpButtonCell(NativeHandle handle) : base(handle) { }

		public override NSMenu Menu { get => m_aMenu; set { m_aMenu = value ?? new NSMenu(); m_aMenu.IsPopUpMenu = true; Clamp(); } }
		public virtual bool PullsDown { get; set; }
		/// <summary>
		/// This value is only stored. Title always shows the selected item's title, even when this
		/// is false, while AppKit then shows the cell's own menu item instead.
		/// </summary>
		public virtual bool UsesItemFromMenu { get; set; } = true;
		public virtual bool AutoEnablesItems { get => m_aMenu.AutoEnablesItems; set => m_aMenu.AutoEnablesItems = value; }
		public virtual NSRectEdge PreferredEdge { get; set; } = NSRectEdge.MaxYEdge;
		public virtual bool AltersStateOfSelectedItem { get; set; } = true;

		void Clamp()
		{
			if (m_nSelected >= m_aMenu.Count)
				m_nSelected = m_aMenu.Count - 1;
			if (m_nSelected < 0 && m_aMenu.Count > 0 && !PullsDown)
				m_nSelected = 0;
		}

		public virtual NSMenuItem[] Items() => m_aMenu.Items;
		public virtual nint Count => m_aMenu.Count;
		public virtual string[] ItemTitles => m_aMenu.Items.Select(i => i.Title).ToArray();
		public virtual NSMenuItem ItemAt(nint index) => m_aMenu.ItemAt(index);
		public virtual NSMenuItem ItemWithTitle(string title) => m_aMenu.ItemWithTitle(title);
		public virtual NSMenuItem LastItem => m_aMenu.Count > 0 ? m_aMenu.ItemAt(m_aMenu.Count - 1) : null;
		public virtual nint IndexOf(NSMenuItem item) => m_aMenu.IndexOf(item);
		public virtual nint IndexOfItem(string title) => m_aMenu.IndexOf(title);
		public virtual nint IndexOfItemWithRepresentedObject(NSObject obj) => m_aMenu.IndexOfItemWithRepresentedObject(obj);

		public virtual void AddItem(string title) { RemoveItem(title); m_aMenu.AddItem(new NSMenuItem(title)); Clamp(); }
		public virtual void AddItems(string[] itemTitles) { foreach (string s in itemTitles) AddItem(s); }
		public virtual void InsertItem(string title, nint index)
		{
			RemoveItem(title);
			m_aMenu.InsertItem(new NSMenuItem(title), index);
			if (m_nSelected >= index) m_nSelected++;
			Clamp();
		}
		public virtual void RemoveItem(string title)
		{
			nint n = m_aMenu.IndexOf(title);
			if (n >= 0)
				RemoveItem(n);
		}
		public virtual void RemoveItem(nint index)
		{
			m_aMenu.RemoveItemAt(index);
			if (m_nSelected > index || m_nSelected >= m_aMenu.Count) m_nSelected--;
			Clamp();
		}
		public virtual void RemoveAllItems() { m_aMenu.RemoveAllItems(); m_nSelected = -1; }

		public virtual NSMenuItem SelectedItem => m_nSelected >= 0 ? m_aMenu.ItemAt(m_nSelected) : null;
		public virtual nint SelectedItemIndex => m_nSelected;
		public virtual void SelectItem(NSMenuItem item) => SelectItem(item == null ? -1 : m_aMenu.IndexOf(item));
		public virtual void SelectItem(nint index)
		{
			Clamp();
			m_nSelected = index >= 0 && index < m_aMenu.Count ? index : -1;
			if (AltersStateOfSelectedItem && !PullsDown)
				foreach (NSMenuItem i in m_aMenu.Items)
					i.State = i == SelectedItem ? NSCellStateValue.On : NSCellStateValue.Off;
		}
		public virtual string TitleOfSelectedItem => SelectedItem?.Title;
		/// <summary>
		/// The body is empty because Title and Image are read from the selection each time.
		/// AppKit's version updates the item the cell displays.
		/// </summary>
		public virtual void SynchronizeTitleAndSelectedItem() { }

		/// <summary>The shown title: the selected item's (a pull-down shows its first item).</summary>
		public override string Title
		{
			get => PullsDown ? (m_aMenu.ItemAt(0)?.Title ?? "") : (SelectedItem?.Title ?? "");
			set
			{
				if (PullsDown)
					return;
				nint n = m_aMenu.IndexOf(value);
				if (n < 0)
				{
					AddItem(value);
					n = m_aMenu.IndexOf(value);
				}
				SelectItem(n);
			}
		}
		public override NSImage Image { get => SelectedItem?.Image ?? base.Image; set => base.Image = value; }

		/// <summary>A pop-up button's value is the index of its selected item.</summary>
		public override string StringValue { get => m_nSelected.ToString(); set => SelectItem(nint.TryParse(value, out nint n) ? n : -1); }
		public override int IntValue { get => (int)m_nSelected; set => SelectItem(value); }

		/// <summary>
		/// The size comes from the text measure plus fixed padding (36 wide, 8 high). AppKit's size
		/// also depends on the control size and bezel style. With items "Cash" and "Giro", the
		/// width is the wider title plus 36.
		/// </summary>
		public override CGSize CellSize
		{
			get
			{
				nfloat nWidth = 0;
				foreach (NSMenuItem i in m_aMenu.Items)
					nWidth = nfloat.Max(nWidth, TextMeasure.Size(i.Title, Font).Width + (i.Image?.Size.Width ?? 0));
				return new CGSize(nWidth + 36, TextMeasure.Size("X", Font).Height + 8);
			}
		}
	}

	public partial class NSPopUpButton : NSButton
	{
		public NSPopUpButton() { }
		public NSPopUpButton(CGRect frameRect) : base(frameRect) { }
		public NSPopUpButton(CGRect buttonFrame, bool pullsDown) : base(buttonFrame) { PullsDown = pullsDown; }
		protected internal NSPopUpButton(NativeHandle handle) : base(handle) { }

		protected override NSCell CreateCell() => new NSPopUpButtonCell();

		NSPopUpButtonCell PopUpCell => Cell ?? throw new InvalidOperationException("The pop-up button's cell is not an NSPopUpButtonCell");

		/// <summary>The button's cell (an NSPopUpButtonCell).</summary>
		public new NSPopUpButtonCell Cell { get => base.Cell as NSPopUpButtonCell; set => base.Cell = value; }

		public override NSMenu Menu { get => PopUpCell.Menu; set => PopUpCell.Menu = value; }
		public virtual bool PullsDown { get => PopUpCell.PullsDown; set => PopUpCell.PullsDown = value; }
		public virtual bool AutoEnablesItems { get => PopUpCell.AutoEnablesItems; set => PopUpCell.AutoEnablesItems = value; }
		public virtual NSRectEdge PreferredEdge { get => PopUpCell.PreferredEdge; set => PopUpCell.PreferredEdge = value; }
		public virtual NSMenuItem[] Items() => PopUpCell.Items();
		public virtual nint ItemCount => PopUpCell.Count;
		public virtual string[] ItemTitles => PopUpCell.ItemTitles;
		public virtual NSMenuItem ItemAtIndex(nint index) => PopUpCell.ItemAt(index);
		public virtual NSMenuItem ItemWithTitle(string title) => PopUpCell.ItemWithTitle(title);
		public virtual NSMenuItem LastItem => PopUpCell.LastItem;
		public virtual nint IndexOfItem(NSMenuItem item) => PopUpCell.IndexOf(item);
		public virtual nint IndexOfItem(string title) => PopUpCell.IndexOfItem(title);
		public virtual nint IndexOfItemWithRepresentedObject(NSObject obj) => PopUpCell.IndexOfItemWithRepresentedObject(obj);
		public virtual void AddItem(string title) { PopUpCell.AddItem(title); InvalidateIntrinsicContentSize(); }
		public virtual void AddItems(string[] itemTitles) { PopUpCell.AddItems(itemTitles); InvalidateIntrinsicContentSize(); }
		public virtual void InsertItem(string title, nint index) { PopUpCell.InsertItem(title, index); InvalidateIntrinsicContentSize(); }
		public virtual void RemoveItem(string title) => PopUpCell.RemoveItem(title);
		public virtual void RemoveItem(nint index) => PopUpCell.RemoveItem(index);
		public virtual void RemoveAllItems() => PopUpCell.RemoveAllItems();
		public virtual NSMenuItem SelectedItem => PopUpCell.SelectedItem;
		public virtual nint IndexOfSelectedItem => PopUpCell.SelectedItemIndex;
		public virtual string TitleOfSelectedItem => PopUpCell.TitleOfSelectedItem;
		public virtual void SelectItem(NSMenuItem item) => PopUpCell.SelectItem(item);
		public virtual void SelectItem(nint index) => PopUpCell.SelectItem(index);
		public virtual void SelectItem(string title) => PopUpCell.SelectItem(PopUpCell.IndexOfItem(title));
		public virtual bool SelectItemWithTag(nint tag) { NSMenuItem i = Menu.ItemWithTag(tag); if (i == null) return false; SelectItem(i); return true; }
		public virtual void SetTitle(string aString) => Cell.Title = aString;
		public virtual void SynchronizeTitleAndSelectedItem() => PopUpCell.SynchronizeTitleAndSelectedItem();

		/// <summary>
		/// A user's choice of item n (the console's `select`/`pick`): the menu opens (delegate, validation), a pop-up selects the item,
		/// the item's Activated runs, then the button's Activated. Nothing happens for a disabled button or item.
		/// </summary>
		public virtual void ChooseItem(nint index)
		{
			if (!Enabled)
				return;
			NSMenu aMenu = Menu;
			aMenu.WillOpenForUser();
			NSMenuItem aItem = aMenu.ItemAt(index);
			aMenu.DidCloseForUser();
			if (aItem == null || !aItem.Enabled || aItem.IsSeparatorItem || aItem.Hidden)
				return;
			if (!PullsDown)
				SelectItem(index);
			aItem.Activate();
			OnActivated();
		}

		/// <summary>A click opens the menu; the choice comes from the console (ChooseItem).</summary>
		public override void PerformClick(NSObject sender)
		{
			if (!Enabled)
				return;
			Menu.PopUpMenu(SelectedItem, CGPoint.Empty, this);
		}
	}
}
