/*
 * Defines the item type used by RangeSelectorCollectionView and its backing SelectorView. Each
 * item's represented object is a caller-supplied NSView that SelectorView hosts as a full-size
 * subview. A selected item checks whether it holds the first or last index of the selection, so
 * side borders are drawn only at the ends and the range reads as one outlined block. An actual
 * change of base.Selected calls the collection view's RaiseSelectionChanged.
 */
using Galvira.Forms;
using Galvira.Mac;
using Galvira.AppBase;

using ObjCRuntime;

using Foundation;
using AppKit;
using CoreGraphics;
using System;

namespace Galvira.MacBackingShared
{
	public class SelectorViewItem : NSCollectionViewItem
	{
		public static string DATEID = "Date";
		CGSize m_nItemSize;

		public SelectorViewItem(NativeHandle ptr) : base(ptr)
		{
		}

		/// <summary>
		/// The size is kept for the view built in LoadView.
		/// </summary>
		public SelectorViewItem(CGSize nSize)
		{
			m_nItemSize = nSize;
		}

		public override void LoadView()
		{
			View = CreateView();
		}

		public override NSObject RepresentedObject
		{
			get { return base.RepresentedObject; }
			set
			{
				// A null value is ignored, so the item keeps its previous represented view.
				if (value != null)
				{
					base.RepresentedObject = value;
					// The represented view replaces whatever SelectorView was hosting.
					View.AdditionalView = base.RepresentedObject as NSView;
				}
			}
		}

		public NSView RepresentedView
		{
			get { return RepresentedObject as NSView; }
		}

		public override bool Selected
		{
			get { return base.Selected; }
			set
			{
				if (value == true)
				{
					int nIndex = _GetIndex();
					// For selection {2, 3, 4}, item 2 is first and item 4 is last, while item 3
					// gets neither and shows only top and bottom borders. An item whose view is
					// not in the content has index -1 and counts as neither.
					bool fFirstSelected = nIndex >= 0 && nIndex == (int)CollectionView.SelectionIndexes.FirstIndex;
					bool fLastSelected = nIndex >= 0 && nIndex == (int)CollectionView.SelectionIndexes.LastIndex;

					View.SetSelected(value, fFirstSelected, fLastSelected);
				}
				else
				{
					View.SetSelected(value, false, false);
				}

				// The view is refreshed on every set, but the collection view is notified only
				// when the stored state actually changes.
				if (base.Selected != value)
				{
					base.Selected = value;
					CollectionView.RaiseSelectionChanged();
				}
			}
		}

		bool _IsIndexThis(int nIndex)
		{
			if (nIndex < 0)
				return false;
			return nIndex == _GetIndex();
		}

		int _GetIndex()
		{
			// Position of this item's represented view in the collection view's content array, or
			// -1 if absent.
			return Array.IndexOf(CollectionView.Content, RepresentedObject);
		}

		new public RangeSelectorCollectionView CollectionView { get { return (RangeSelectorCollectionView)base.CollectionView; } }

		new public SelectorView View
		{
			get { return (SelectorView)base.View; }
			set { base.View = value; }
		}

		SelectorView CreateView()
		{
			return new SelectorView(new CGRect(0, 0, m_nItemSize.Width, m_nItemSize.Height))
			{
				AdditionalView = RepresentedView
			};
		}

		public sealed class SelectorView : Mac.View
		{
			bool m_fSelected;
			bool m_fFirstSelected;
			bool m_fLastSelected;

			NSView m_aView;
			NSColor m_aUnselectedColor = NSColor.Clear;
			/// <summary>
			/// The selected color is read from the theme once, when the view is built.
			/// </summary>
			NSColor m_aSelectedColor = AppTheme.Singleton.ShinyColorBackgroundSelected;

			public SelectorView(CGRect aFrame)
				: base(aFrame)
			{
				RefreshColorSelection();
			}

			internal void SetSelected(bool fSelected, bool isFirstSelected, bool isLastSelected)
			{
				m_fLastSelected = isLastSelected;
				m_fFirstSelected = isFirstSelected;
				Selected = fSelected;
			}

			public bool Selected
			{
				get { return m_fSelected; }
				set
				{
					m_fSelected = value;
					this.RefreshColorSelection();
				}
			}

			public NSView AdditionalView
			{
				get { return m_aView; }
				set
				{
					if (m_aView != null)
					{
						m_aView.RemoveFromSuperview();
					}
					m_aView = value;
					if (m_aView != null)
					{
						AddSubview(m_aView);
					}
					// Layout runs at once so a newly added view is sized to fill this view.
					Layout();
				}
			}

			public override void Layout()
			{
				base.Layout();

				if (m_aView != null)
				{
					m_aView.Frame = new CGRect(0, 0, this.Frame.Width, this.Frame.Height);
				}
			}

			private void RefreshColorSelection()
			{
				NSColor tBackgroundColor = AppTheme.Singleton.ShinyColorBackground;
				// The background blends 20% toward the selected color in the light theme and 80%
				// in the dark theme.
				nfloat toneOverlayPercentage = AppTheme.Singleton.IsLightTheme ? 0.2f : 0.8f;

				BackgroundColor = m_fSelected ? tBackgroundColor.BlendedColor(toneOverlayPercentage, m_aSelectedColor) : m_aUnselectedColor;
				BorderColor = m_fSelected ? AppTheme.Singleton.ShinyColorBackgroundSelected : AppTheme.Singleton.ShinyColorDivider;
				
				// Top and bottom borders are always set; left and right are added only at the
				// range ends, and the border shows only while selected.
				DrawBorders = BorderSides.Top | BorderSides.Bottom;
				if (m_fSelected)
				{
					if (m_fFirstSelected)
						DrawBorders |= BorderSides.Left;
					if (m_fLastSelected)
						DrawBorders |= BorderSides.Right;
					Border = true;
				}
				else
				{
					Border = false;
				}
			}
		}
	}
}
