// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// A tab view: its items' labels as tabs, the selected item's view shown (the others are not in the view tree).
	/// The console's `select` picks a tab (the tab view prints its labels, the selected one in brackets).
	/// </summary>
	public class NSTabView : NSView
	{
		readonly List<NSTabViewItem> m_vItems = new List<NSTabViewItem>();
		NSTabViewItem m_aSelected;

		public NSTabView() { }
		public NSTabView(CGRect frameRect) : base(frameRect) { }
		protected internal NSTabView(NativeHandle handle) : base(handle) { }

		public virtual NSTabViewBorderType BorderType { get; set; } = NSTabViewBorderType.Bezel;
		public virtual NSTabViewItem[] Items => m_vItems.ToArray();
		public virtual nint Count => m_vItems.Count;
		public virtual NSTabViewItem Selected => m_aSelected;

		/// <summary>The area the selected item's view fills.</summary>
		public virtual CGRect ContentRect => Bounds;

		public virtual void Add(NSTabViewItem tabViewItem)
		{
			if (tabViewItem == null)
				return;
			m_vItems.Add(tabViewItem);
			tabViewItem.TabView = this;
			if (m_aSelected == null)
				Select(tabViewItem);
		}

		public virtual void SelectAt(nint index)
		{
			if (index >= 0 && index < m_vItems.Count)
				Select(m_vItems[(int)index]);
		}

		public virtual void Select(NSTabViewItem tabViewItem)
		{
			if (tabViewItem == null || !m_vItems.Contains(tabViewItem) || tabViewItem == m_aSelected)
				return;
			m_aSelected?.View?.RemoveFromSuperview();
			m_aSelected = tabViewItem;
			ShowSelectedView();
		}

		internal void ShowSelectedView()
		{
			NSView aView = m_aSelected?.View;
			if (aView != null && aView.Superview != this)
			{
				aView.Frame = ContentRect;
				AddSubview(aView);
			}
		}

		/// <summary>The tabs' labels, the selected one in brackets (what the console prints).</summary>
		public virtual string TabLabels => string.Join(" | ", m_vItems.Select(i => i == m_aSelected ? "[" + i.Label + "]" : i.Label));
	}

	public class NSTabViewItem : NSObject
	{
		NSView m_aView;

		public NSTabViewItem() { }

		public virtual string Label { get; set; } = "";
		public virtual NSTabView TabView { get; internal set; }

		/// <summary>The item's view (shown while the item is selected).</summary>
		public virtual NSView View
		{
			get => m_aView;
			set
			{
				if (TabView != null && TabView.Selected == this)
					m_aView?.RemoveFromSuperview();
				m_aView = value;
				if (TabView != null && TabView.Selected == this)
					TabView.ShowSelectedView();
			}
		}
	}
}
