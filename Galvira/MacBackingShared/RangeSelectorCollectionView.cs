/*
 * Turns a one-row NSCollectionView into a click-and-drag range picker. A plain mouse down records
 * the drag origin; dragging selects every item whose frame meets the box between origin and
 * pointer; mouse up applies the final box, clears the origin and raises SelectionChanged. Shift or
 * Command clicks go to the built-in handling. While a drag is active, SelectionChanged and hover
 * MouseMove are held back. SetSelectionIndices fills gaps, so any selection it sets is contiguous.
 * It can also suppress the event via a flag that RaiseSelectionChanged checks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;

using ObjCRuntime;

using Foundation;
using AppKit;
using CoreGraphics;

using Galvira.Forms;
using Galvira.AppBase;
using Galvira.Mac;


namespace Galvira.MacBackingShared
{
	public class RangeSelectorCollectionView : NSCollectionView, INSCollectionViewDelegate
	{
		public event EventHandler SelectionChanged;
		public event EventHandler<MouseMovedArgs> MouseMove;
		public event EventHandler MouseExit;

		/// <summary>
		/// Set while selection changes in code, so RaiseSelectionChanged calls coming from item
		/// Selected setters return early.
		/// </summary>
		bool m_fIgnoreSelectionChanged;
		/// <summary>
		/// CGPoint.Empty, the point (0,0), doubles as the marker for no drag in progress.
		/// </summary>
		CGPoint m_tDragStartPoint = CGPoint.Empty;

		public RangeSelectorCollectionView()
		{
			this.AllowsMultipleSelection = true;
			this.MaxNumberOfRows = 1;
			this.Selectable = true;
			_CreateTrackingArea();
		}
		private void _CreateTrackingArea()
		{
			// With InVisibleRect the area follows the visible rectangle, so the empty bounds at
			// construction do not limit it.
			NSTrackingAreaOptions aOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveInActiveApp | NSTrackingAreaOptions.AssumeInside | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.EnabledDuringMouseDrag;
			NSTrackingArea aTrackingArea = new NSTrackingArea(this.Bounds, aOptions, this, null);
			this.AddTrackingArea(aTrackingArea);
		}

		public SelectorViewItem GetItemAtIndex(nint index)
		{
			// An index outside 0 through count minus 1 in section 0 gives null instead of
			// throwing.
			if (this.GetNumberOfItems(0) <= index || index < 0)
			{
				return null;
			}

			return (SelectorViewItem)this.GetItem(index);
		}

		public void RaiseSelectionChanged()
		{
			if (m_fIgnoreSelectionChanged)
				return;

			// Held back during a drag; MouseUp clears the origin before calling here so the final
			// change is reported.
			if (m_tDragStartPoint != CGPoint.Empty)
				return;

			// Reapplying the current selection makes it contiguous and refreshes item borders,
			// with the flag set so the resulting item Selected changes do not re-enter this
			// method.
			m_fIgnoreSelectionChanged = true;
			SetSelectionIndices(SelectionIndexes, false);
			m_fIgnoreSelectionChanged = false;

			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}

		public override NSMenu MenuForEvent(NSEvent theEvent)
		{
			// A right-click first selects the item under the pointer, so the context menu acts on
			// that item.
			this.SelectCellAtMouseLocation(theEvent);
			return base.MenuForEvent(theEvent);
		}

		private void SelectCellAtMouseLocation(NSEvent theEvent)
		{
			CGPoint pointMouseLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

			for (int nIndex = 0; nIndex < Content.Length; nIndex++)
			{
				if (GetFrameForItem(nIndex).Contains(pointMouseLocation))
				{
					SelectionIndexes = new NSIndexSet(nIndex);
				}
			}
		}

		void _SelectCellsAtRect(CGRect aRect, bool fFireEvent)
		{
			NSMutableIndexSet aIndexSet = new NSMutableIndexSet();

			for (int nIndex = 0; nIndex < Content.Length; nIndex++)
			{
				if (GetFrameForItem(nIndex).IntersectsWith(aRect))
				{
					aIndexSet.Add((uint)nIndex);
				}
			}

			// If the box hits no item, for example in a gap, the current selection is left as it
			// is.
			if (aIndexSet.Count > 0)
			{
				SetSelectionIndices(aIndexSet, fFireEvent);
			}
		}

		public override void MouseDown(NSEvent theEvent)
		{
			bool fShift = (theEvent.ModifierFlags & NSEventModifierMask.ShiftKeyMask) != 0;
			bool fCommand = (theEvent.ModifierFlags & NSEventModifierMask.CommandKeyMask) != 0;
			// Modified clicks get the built-in toggle or extend behavior and record no drag
			// origin.
			if (fShift || fCommand)
			{
				base.MouseDown(theEvent);
				return;
			}
			m_tDragStartPoint = ConvertPointFromView(theEvent.LocationInWindow, null);
		}

		public override void MouseDragged(NSEvent theEvent)
		{
			CGPoint aCurrentPoint = ConvertPointFromView(theEvent.LocationInWindow, null);
			// The union of 1x1 boxes at both points covers the dragged span; start (10,5) and
			// current (95,5) give a box from x 10 to 96, 86 wide and 1 high.
			CGRect aRect = CGRect.Union(new CGRect(m_tDragStartPoint, new CGSize(1, 1)), new CGRect(aCurrentPoint, new CGSize(1, 1)));

			_SelectCellsAtRect(aRect, false);

			base.MouseDragged(theEvent);
		}

		public override void MouseUp(NSEvent theEvent)
		{
			base.MouseUp(theEvent);

			CGPoint aCurrentPoint = ConvertPointFromView(theEvent.LocationInWindow, null);
			CGRect aRect = CGRect.Union(new CGRect(m_tDragStartPoint, new CGSize(1, 1)), new CGRect(aCurrentPoint, new CGSize(1, 1)));

			// Only a drag begun by a plain mouse down reselects here; a modified click keeps the
			// selection the base class made.
			if (m_tDragStartPoint != CGPoint.Empty)
				_SelectCellsAtRect(aRect, false);

			m_tDragStartPoint = CGPoint.Empty;

			// Called after the origin is cleared; otherwise the drag check would swallow the
			// event.
			RaiseSelectionChanged();
		}

		public override void MouseMoved(NSEvent theEvent)
		{
			base.MouseMoved(theEvent);

			if (m_tDragStartPoint != CGPoint.Empty)
				return;

			CGPoint aCurrentPoint = ConvertPointFromView(theEvent.LocationInWindow, null);

			int nSelectedIndex = -1;
			// Every item is tested and the last one under the pointer wins; no event fires over a
			// gap.
			for (int nIndex = 0; nIndex < Content.Length; nIndex++)
			{
				if (GetFrameForItem(nIndex).IntersectsWith(new CGRect(aCurrentPoint, new CGSize(1, 1))))
				{
					nSelectedIndex = nIndex;
				}
			}

			if (nSelectedIndex > -1)
			{
				if (MouseMove != null)
					MouseMove(this, new MouseMovedArgs() { Index = nSelectedIndex, Point = aCurrentPoint });
			}
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			if (MouseExit != null)
				MouseExit(this, EventArgs.Empty);
		}

		public void SetSelectionIndices(NSIndexSet aIndexSet, bool fFireSelectionChangedEvent)
		{
			// The suppression flag covers the whole update, including item Selected setters
			// triggered below.
			if (!fFireSelectionChangedEvent)
			{
				m_fIgnoreSelectionChanged = true;
			}

			NSMutableIndexSet aNewIndexSet = null;

			if (aIndexSet != null)
			{
				aNewIndexSet = new NSMutableIndexSet();
				// Fills every index from first to last; {2, 5} becomes 2, 3, 4, 5. The Count check
				// keeps an empty set from entering the loop.
				for (int nIndex = (int)aIndexSet.FirstIndex; aIndexSet.Count > 0 && nIndex <= (int)aIndexSet.LastIndex; nIndex++)
				{
					aNewIndexSet.Add(new NSIndexSet(nIndex));
				}
			}

			SelectionIndexes = aNewIndexSet;

			// Make sure selection border gets highlighted
			if (SelectionIndexes != null)
			{
				// Each item in the span is marked selected so its view redraws with the right
				// first/last edges.
				for (int nIndex = (int)SelectionIndexes.FirstIndex; nIndex <= (int)SelectionIndexes.LastIndex; nIndex++)
				{
					SelectorViewItem aViewItem = GetItemAtIndex(nIndex);
					if (aViewItem != null)
					{
						aViewItem.Selected = true;
					}
				}
			}

			if (!fFireSelectionChangedEvent)
			{
				m_fIgnoreSelectionChanged = false;
			}
		}
	}
}
