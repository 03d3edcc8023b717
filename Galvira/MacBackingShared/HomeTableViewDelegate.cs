/*
 * Drives the home table's per-row behaviour. It reads each row's object from the table's
 * HomeTableViewDataSource and, depending on whether that object is an AcctChoice or a
 * ModelNotification, decides whether the row can be selected, how tall it is and which cell view
 * it gets. After a row is added or the selection changes, highlighting is redrawn. GetAcctCorners
 * walks the HomeView's objects in order to decide which highlighted rows get rounded corners, and
 * _RefreshRow applies those corners, padding and fill color to the cell inside each row view. The
 * HomeView passed in is shared with every cell created here.
 */
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared {
	public class HomeTableViewDelegate : NSTableViewDelegate {
		
		// --- data
		private HomeView m_aHomeView;
		

		// -- - lifecycle ---
		public HomeTableViewDelegate (HomeView aHomeView) {
			m_aHomeView = aHomeView;
		}

		/// <summary>
		/// Disposes the HomeView and clears the reference, so GetAcctCorners and _GetView have no
		/// view to work with afterwards.
		/// </summary>
		public void Dispose () {
			if (m_aHomeView != null) {
				m_aHomeView.Dispose ();
				m_aHomeView = null;
			}
		}

		// --- select ---
		public override bool ShouldSelectRow (NSTableView tableView, nint row) {
			// Only AcctChoice rows can be selected; notification rows and any other object return
			// false.
			object vObject = ((HomeTableViewDataSource)tableView.DataSource).GetObject ((int)row);
			if (vObject as AcctChoice != null) return true;
			return false;
		}

		// --- size ---
		public override nfloat GetRowHeight (NSTableView tableView, nint row) {
			object vObject = ((HomeTableViewDataSource)tableView.DataSource).GetObject ((int)row);
			if (vObject is AcctChoice vAcctChoice) {
				var vGroupCount = vAcctChoice.Model.Groups.Count;
				
				// The summary items are fetched only to count them: the count is read before Clear
				// so it survives, and the list is then emptied.
				AcctSummaryItems aAcctSummaryItems = vAcctChoice.GetSummaryItems ();
				var itemsCount = aAcctSummaryItems == null ? 0 : aAcctSummaryItems.Count;
				if (aAcctSummaryItems != null) {
					aAcctSummaryItems.Clear ();
					aAcctSummaryItems = null;
				}
				// Acct rows size by item count and table width, Group rows by item count, and All
				// rows as a group with zero items; any other type gets a 1-point row.
				switch (vAcctChoice.ChoiceType) {
					default:
						return 1;
					case AcctChoiceType.Acct:
						return HomeAcctCell.CalculateHeight (itemsCount, (float)tableView.Frame.Width);
					case AcctChoiceType.Group:
						return HomeGroupCell.CalculateHeight (itemsCount);
					case AcctChoiceType.All:
						return HomeGroupCell.CalculateHeight (0);
				}
			} else if (vObject is ModelNotification vModelNotification) {
				// A notification is the last of its block when it is the final row or the next row
				// is not a notification. With 5 rows, row 4 fails the test 4 > 4 and stays last;
				// row 2 followed by an AcctChoice is also last.
				bool vIsLastNotification = true;
				if (tableView.DataSource.GetRowCount (tableView) - 1 > row) {
					vIsLastNotification = !(((HomeTableViewDataSource)tableView.DataSource).GetObject ((int)row + 1) is ModelNotification);
				}
				return ModelNotificationCell.GetCellHeight (tableView.Frame.Width, vModelNotification, vIsLastNotification);
			}
			return 1;
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row) {
			object vObject = ((HomeTableViewDataSource)tableView.DataSource).GetObject ((int)row);
			if (vObject is AcctChoice vAcctChoice) {
				return _GetView (vAcctChoice, tableView, tableColumn);
			} else if (vObject is ModelNotification vModelNotification) {
				// The height uses the same last-notification rule as GetRowHeight, so the cell
				// frame matches the row height the table was given.
				nfloat vWidth = tableColumn.Width;
				bool vIsLastNotification = true;
				if (tableView.DataSource.GetRowCount (tableView) - 1 > row) {
					vIsLastNotification = !(((HomeTableViewDataSource)tableView.DataSource).GetObject ((int)row + 1) is ModelNotification);
				}
				nfloat vHeight = ModelNotificationCell.GetCellHeight (vWidth, vModelNotification, vIsLastNotification);
				var vAlertCell = new ModelNotificationCell (vModelNotification, new CGRect (0, 0, vWidth, vHeight));
				// Notifications followed by another notification lose their bottom margin so a
				// block stacks without gaps; Layout runs again because the margin changed after
				// construction.
				if (!vIsLastNotification) {
					vAlertCell.MarginBottom = 0f;
					vAlertCell.Layout ();
				}
				return vAlertCell;
			}
			return new NSView ();
		}

		/// <summary>
		/// Casts the choice to the subclass that matches its ChoiceType and builds the matching
		/// cell; null or any other type yields an empty NSView.
		/// </summary>
		private NSView _GetView (AcctChoice aAcctChoice, NSTableView tableView, NSTableColumn tableColumn) {
			nfloat vWidth = tableColumn.Width;
			
			if (aAcctChoice == null) return new NSView ();
			
			if (aAcctChoice.ChoiceType == AcctChoiceType.Acct) {
				return new HomeAcctCell (m_aHomeView, (Acct)aAcctChoice, vWidth);
			} else if (aAcctChoice.ChoiceType == AcctChoiceType.Group) {
				return new HomeGroupCell (m_aHomeView, (AcctGroup)aAcctChoice, vWidth);
			} else if (aAcctChoice.ChoiceType == AcctChoiceType.All) {
				return new HomeAllAcountsCell (m_aHomeView, (AllAccts)aAcctChoice, vWidth);
			}
			return new NSView ();
		}

		public override void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row) {
			// Makes the table ask again for this row's height once the row view exists.
			tableView.NoteHeightOfRowsWithIndexesChanged (new NSIndexSet((int)row));
			// --- no blue selection color for HomeTableView ---
			rowView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
			// Corners are computed over the whole list because a row's rounding depends on whether
			// its neighbours are highlighted.
			Dictionary<AcctChoice, Corners> vCorners = GetAcctCorners ();
			_RefreshRow (rowView, vCorners);
		}

		public override void SelectionDidChange (NSNotification notification) {
			var vTableView = (HomeTableView)notification.Object;
			vTableView.OnSelectedAccountChanged ();
			_RefreshSelectionColor (vTableView);
		}

		// ---
		private void _RefreshSelectionColor (NSTableView atableView) {
			
			Dictionary<AcctChoice, Corners> vCorners = GetAcctCorners ();
			// Subviews that are not row views cast to null, and _RefreshRow ignores them.
			for (int vIndex = 0; vIndex < atableView.Subviews.Length; vIndex++) {
				NSTableRowView vRowView = atableView.Subviews [vIndex] as NSTableRowView;
				_RefreshRow (vRowView, vCorners);
			}
			atableView.SetNeedsDisplayInRect (atableView.VisibleRect ());
		}


		private void _RefreshRow (NSTableRowView aTableRowView, Dictionary<AcctChoice, Corners> vCorners) {
			if (aTableRowView == null) return;

			if (aTableRowView.Subviews.Length < 1) return;
			
			// The cell is taken to be the row view's last subview; if that is not a HomeBaseCell,
			// a RoundedEdgeView is tried instead.
			HomeBaseCell vCell = aTableRowView.Subviews [aTableRowView.Subviews.Length - 1] as HomeBaseCell;
			if (vCell != null) {
				AcctChoice vAcctChoice = vCell.GetChoice ();
				if (vAcctChoice != null) {
					bool vIsHighlight = ModelSession.Singleton.IsHighlight (vAcctChoice);
					// Corners and padding are reset first, so a row that is no longer highlighted,
					// or no longer at the edge of a run, drops its earlier rounding.
					vCell.ResetCorners ();
					vCell.BackgroundColorPaddingBottom = vCell.BackgroundColorPaddingTop = 0;
					if (vIsHighlight) {
						if (vCorners.ContainsKey (vAcctChoice)) {
							Corners vAcctCorners = vCorners [vAcctChoice];
							vCell.SetCornerRadius (vAcctCorners, 4);
							// Padding of 4 on the rounded side matches the radius of 4, insetting
							// the fill at the top and bottom ends of a run.
							if ((vAcctCorners & (Galvira.Mac.Corners.BottomLeft | Galvira.Mac.Corners.BottomRight)) != 0) vCell.BackgroundColorPaddingBottom = 4;
							if ((vAcctCorners & (Galvira.Mac.Corners.TopLeft | Galvira.Mac.Corners.TopRight)) != 0) vCell.BackgroundColorPaddingTop = 4;
						}
						vCell.BackgroundFillColor = Galvira.AppBase.AppThemeImpl.Singleton.ShinyColorMacNavigationSelection;
					} else {
						vCell.BackgroundFillColor = NSColor.Clear;
					}
				}
			} else {
				// A RoundedEdgeView follows the table's own Selected state rather than the
				// ModelSession highlight.
				Galvira.Mac.RoundedEdgeView vBlueCorner = aTableRowView.Subviews [aTableRowView.Subviews.Length - 1] as Galvira.Mac.RoundedEdgeView;
				if (vBlueCorner != null) {
					vBlueCorner.BackgroundFillColor = aTableRowView.Selected ? Galvira.AppBase.AppThemeImpl.Singleton.ShinyColorMacNavigationSelection : NSColor.Clear;
				}
			}
			// --- no blue selection color for HomeTableView ---
			aTableRowView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
		}

		/// <summary>
		/// For objects A, B, C, D with B and C highlighted, B gets only top corners and C only
		/// bottom ones; a lone highlighted D would get all four. Objects that are not highlighted
		/// have no entry. Each object may appear only once, because Dictionary.Add rejects a
		/// repeated key.
		/// </summary>
		private Dictionary<AcctChoice, Corners> GetAcctCorners () {
			var vAccts = m_aHomeView.GetObjects ();
			Dictionary<AcctChoice, Corners> vCorners = new Dictionary<AcctChoice, Corners> ();
			bool vIsLastHighlight = false;
			for (int vIndex = 0; vIndex < vAccts.Length; vIndex++) {
				var vAcct = vAccts [vIndex];
				var vNextAcct = vIndex + 1 < vAccts.Length ? vAccts [vIndex + 1] : null;
				var vIsNextHighlight = vNextAcct != null ? ModelSession.Singleton.IsHighlight (vNextAcct) : false;
				var vIsHighlight = ModelSession.Singleton.IsHighlight (vAcct);

				Corners vAcctCorners = 0;
				if (vIsHighlight) {
					if (!vIsLastHighlight) vAcctCorners |= Corners.TopLeft | Corners.TopRight;
					if (!vIsNextHighlight) vAcctCorners |= Corners.BottomLeft | Corners.BottomRight;
					vCorners.Add (vAcct, vAcctCorners);
				}
				// Carries this object's highlight state into the next iteration as the
				// previous-row flag.
				vIsLastHighlight = vIsHighlight;
			}
			return vCorners;
		}
	}
}
