// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSCollectionViewDelegate { }

	/// <summary>An item of a collection view: a view controller that shows one content object.</summary>
	public partial class NSCollectionViewItem : NSViewController
	{
		public NSCollectionViewItem() { }
		protected internal NSCollectionViewItem(NativeHandle handle) : base(handle) { }

		public virtual bool Selected { get; set; }
		public virtual NSCollectionView CollectionView { get; internal set; }
	}

	/// <summary>
	/// The older content-based collection view: setting Content makes one item per object, a copy of ItemPrototype
	/// (made through its (NativeHandle) constructor, as AppKit copies it), laid out in one row at the prototype view's size.
	/// SelectionIndexes selects items (sets their Selected).
	/// </summary>
	public partial class NSCollectionView : NSView
	{
		readonly List<NSCollectionViewItem> m_vItems = new List<NSCollectionViewItem>();
		NSObject[] m_vContent = new NSObject[0];
		NSIndexSet m_aSelection = new NSIndexSet();

		public NSCollectionView() { }
		public NSCollectionView(CGRect frameRect) : base(frameRect) { }
		protected internal NSCollectionView(NativeHandle handle) : base(handle) { }

		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool Selectable { get; set; }
		public virtual nuint MaxNumberOfRows { get; set; }
		public virtual nuint MaxNumberOfColumns { get; set; }
		public virtual NSColor[] BackgroundColors { get; set; }
		public virtual NSCollectionViewItem ItemPrototype { get; set; }
		public virtual NSObject WeakDelegate { get; set; }

		/// <summary>The content objects; one item each.</summary>
		public virtual NSObject[] Content
		{
			get => m_vContent;
			set
			{
				m_vContent = value ?? new NSObject[0];
				_MakeItems();
			}
		}

		public virtual NSIndexSet SelectionIndexes
		{
			get => m_aSelection;
			set
			{
				m_aSelection = value ?? new NSIndexSet();
				for (int i = 0; i < m_vItems.Count; i++) {
					bool fSelected = m_aSelection.Contains((nuint)i);
					if (m_vItems[i].Selected != fSelected) {
						m_vItems[i].Selected = fSelected;
					}
				}
			}
		}

		public virtual nint GetNumberOfItems(nint section) => m_vItems.Count;
		public virtual NSCollectionViewItem GetItem(nint index) => index >= 0 && index < m_vItems.Count ? m_vItems[(int)index] : null;
		public virtual NSCollectionViewItem ItemAtIndex(nint index) => GetItem(index);

		public virtual CGRect GetFrameForItem(nint index)
		{
			CGSize aSize = _ItemSize();
			return new CGRect(index * aSize.Width, 0, aSize.Width, aSize.Height);
		}

		CGSize _ItemSize()
		{
			NSView aView = ItemPrototype?.View;
			return aView != null ? aView.Frame.Size : new CGSize(Frame.Height, Frame.Height);
		}

		void _MakeItems()
		{
			foreach (NSCollectionViewItem aOld in m_vItems) {
				if (aOld.IsViewLoaded) {
					aOld.View.RemoveFromSuperview();
				}
			}
			m_vItems.Clear();
			m_aSelection = new NSIndexSet();
			for (int i = 0; i < m_vContent.Length; i++) {
				NSCollectionViewItem aItem = _CopyPrototype();
				aItem.CollectionView = this;
				aItem.RepresentedObject = m_vContent[i];
				m_vItems.Add(aItem);
				NSView aView = aItem.View;
				if (aView != null) {
					aView.Frame = GetFrameForItem(i);
					AddSubview(aView);
				}
			}
			CGSize aSize = _ItemSize();
			SetFrameSize(new CGSize(Math.Max((double)Frame.Width, (double)(aSize.Width * m_vContent.Length)), Frame.Height));
		}

		NSCollectionViewItem _CopyPrototype()
		{
			if (ItemPrototype == null) {
				return new NSCollectionViewItem();
			}
			Type aType = ItemPrototype.GetType();
			ConstructorInfo aCtor = aType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(NativeHandle) }, null);
			if (aCtor != null) {
				return (NSCollectionViewItem)aCtor.Invoke(new object[] { NativeHandle.NewHandle() });
			}
			return (NSCollectionViewItem)Activator.CreateInstance(aType, true);
		}
	}
}
