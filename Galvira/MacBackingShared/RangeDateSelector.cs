/*
 * Wraps a single-row, horizontally scrolling RangeSelectorCollectionView whose items each host a
 * caller-supplied view, and exposes the selection as a contiguous index range. The constructor
 * sets up the collection view with a SelectorViewItem prototype of the given item size and
 * installs it as the document view; SetContent replaces the hosted views. SelectRange and the
 * SelectedStart, SelectedEnd and NumberOfSelectedItems properties translate between a start/end
 * span and the collection view's index set. ScrollToSelection brings that span into view. Layout
 * rebuilds the tracking area so it matches the current bounds.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;

using Galvira.Forms;
using Galvira.AppBase;
using Galvira.Mac;
using ObjCRuntime;

namespace Galvira.MacBackingShared
{
	public sealed class RangeDateSelector : NSScrollView
	{
		RangeSelectorCollectionView m_aCollectionView;
		NSTrackingArea m_aFocusTrackingArea;

		public RangeDateSelector(CGRect aFrame, CGSize aItemSize, NSMenu aMenu) : base(aFrame)
		{
			m_aCollectionView = new RangeSelectorCollectionView();
			m_aCollectionView.Frame = aFrame;
			m_aCollectionView.Menu = aMenu;
			m_aCollectionView.ItemPrototype = new SelectorViewItem(aItemSize);
			// The selector starts empty; items appear only once SetContent supplies views.
			m_aCollectionView.Content = new NSView[] { };
			m_aCollectionView.BackgroundColors = new NSColor[] { NSColor.Clear };

			HasVerticalScroller = false;
			HasHorizontalScroller = true;

			this.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			this.AutoresizesSubviews = true;
			this.DrawsBackground = false;
			this.DocumentView = m_aCollectionView;
		}

		public override void Layout()
		{
			base.Layout();

			// A tracking area's rectangle is fixed when created, so it is rebuilt after every
			// layout to follow size changes.
			_UpdateTrackingArea();
		}
		private void _UpdateTrackingArea()
		{
			// The previous area is removed first so repeated layouts do not pile up tracking
			// areas.
			if (m_aFocusTrackingArea != null)
			{
				this.RemoveTrackingArea(m_aFocusTrackingArea);
			}
			NSTrackingAreaOptions aOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveInActiveApp;
			m_aFocusTrackingArea = new NSTrackingArea(this.Bounds, aOptions, this, null);
			this.AddTrackingArea(m_aFocusTrackingArea);
		}

		public RangeSelectorCollectionView CollectionView
		{
			get { return m_aCollectionView; }
		}

		public void SetContent(NSView[] vViews)
		{
			m_aCollectionView.Content = vViews;
		}

		public void SelectRange(int nIndexStart, int nIndexEnd)
		{
			// Arguments may come in either order; SelectRange(5, 2) selects indices 2 through 5.
			if (nIndexEnd < nIndexStart)
			{
				// Swap the start with the end.
				int nIndexTemp = nIndexStart;
				nIndexStart = nIndexEnd;
				nIndexEnd = nIndexTemp;
			}

			NSMutableIndexSet aIndexSet = new NSMutableIndexSet();
			for (int nIndex = nIndexStart; nIndex <= nIndexEnd; nIndex++)
			{
				aIndexSet.Add((uint)nIndex);
			}

			// Passing false keeps SelectionChanged from firing, so a range set in code does not
			// notify listeners.
			m_aCollectionView.SetSelectionIndices(aIndexSet, false);
		}

		public void ScrollToSelection()
		{
			if (m_aCollectionView.SelectionIndexes.Count < 1)
				return;

			nuint nFirstIndex = m_aCollectionView.SelectionIndexes.FirstIndex;
			var aFirstRect = m_aCollectionView.GetFrameForItem((int)nFirstIndex);
			CGRect aScrollRect = aFirstRect;

			if (m_aCollectionView.SelectionIndexes.Count > 1)
			{
				var aLastRect = m_aCollectionView.GetFrameForItem((int)m_aCollectionView.SelectionIndexes.LastIndex);
				// The rectangle runs from the first item's left edge to the last item's right
				// edge; with the first at X 0 and the last at X 120 with width 40, it is 160 wide.
				aScrollRect = new CGRect(aFirstRect.X, aFirstRect.Y, aLastRect.X + aLastRect.Width - aFirstRect.X, aFirstRect.Height);
			}

			// The scroll runs after a 50 ms timer, on the main thread, instead of right away.
			NSTimer.CreateScheduledTimer(TimeSpan.FromMilliseconds(50), (NSTimer t) =>
			{
				m_aCollectionView.InvokeOnMainThread(() => m_aCollectionView.ScrollRectToVisible(aScrollRect));
			});
		}

		public int SelectedStart
		{
			get
			{
				if (m_aCollectionView.SelectionIndexes.Count < 1)
					return int.MinValue;

				uint nFirst = uint.MaxValue;
				foreach (uint aIndex in m_aCollectionView.SelectionIndexes)
				{
					if (aIndex < nFirst)
					{
						nFirst = aIndex;
					}
				}

				return (int)nFirst;
			}
		}

		public int SelectedEnd
		{
			get
			{
				if (m_aCollectionView.SelectionIndexes.Count < 1)
					return int.MinValue;

				uint nLast = uint.MinValue;
				foreach (uint aIndex in m_aCollectionView.SelectionIndexes)
				{
					if (aIndex > nLast)
					{
						nLast = aIndex;
					}
				}

				return (int)nLast;
			}
		}

		public int NumberOfSelectedItems
		{
			get
			{
				// With two or more indices the count is the span from lowest to highest, gaps
				// included; {2, 3, 7} gives 6.
				if (m_aCollectionView.SelectionIndexes.Count > 1)
				{
					uint nFirst = uint.MaxValue;
					uint nLast = uint.MinValue;
					foreach (uint aIndex in m_aCollectionView.SelectionIndexes)
					{
						if (aIndex < nFirst)
						{
							nFirst = aIndex;
						}

						if (aIndex > nLast)
						{
							nLast = aIndex;
						}
					}

					return (int)nLast - (int)nFirst + 1;
				}

				// With zero or one index the set's own count (0 or 1) is returned.
				return (int)m_aCollectionView.SelectionIndexes.Count;
			}
		}
	}
}
