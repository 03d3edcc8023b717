/*
 * Supplies the cell views and row styling for the account table. Every row gets the same height,
 * and each cell is chosen from the row's AcctChoice and the column identifier, which is a
 * TableColumn name. Selection is not highlighted natively, so row backgrounds are repainted here
 * whenever rows are added or the selection changes. Selection changes are then passed on through
 * SelectionChanged.
 */
using System;
using CoreGraphics;

using AppKit;
using Foundation;
using Galvira.EBICS.Core;
using Galvira.FinModel;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public partial class AcctsGroupsView
	{
		// Delegate
		public class TableDelegate : NSTableViewDelegate
		{
			// attrs
			private const float ACCTINDENT = 24f;
			/// <summary>
			/// Icon tint for a flag in its on state; the off state uses the disabled variant below.
			/// </summary>
			private NSColor m_aIconColor = AppTheme.Singleton.ShinyColorTextPrimary;
			private NSColor m_aIconDisabledColor = AppTheme.Singleton.ShinyColorTextPrimary.ThemeDisabled();
			/// <summary>
			/// Also the basis for vertically centring text cells.
			/// </summary>
			private nfloat m_fRowHeight = AcctHeaderView.HEIGHT;

			// events
			public event EventHandler SelectionChanged;

			// ctor
			public TableDelegate()
			{
			}

			public override nfloat GetRowHeight(NSTableView tableView, nint row)
			{
				return m_fRowHeight;
			}

			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				// The row index goes straight into the data source's snapshot, so the snapshot
				// must match the table's current rows.
				var aMod = ((TableSource)tableView.DataSource).GetAcctChoice((int)row);

				if (tableColumn.Identifier == AccountTable.TableColumn.Name.ToString())
				{
					if (aMod.ChoiceType == AcctChoiceType.Account)
					{
						var aAcct = (Acct)aMod;
						// The container lets the header view be shifted right by the indent while
						// the cell still fills the column width.
						var aRet = new NSView(new CGRect(0, 0, tableColumn.Width, AcctHeaderView.HEIGHT));
						aRet.AutoresizingMask = NSViewResizingMask.WidthSizable;
						aRet.AutoresizesSubviews = true;
						float fIndent = aAcct.Group == null ? 0 : ACCTINDENT; // empty in group => use indent to layout under group disclosure arrow
						var aNameView = new AcctHeaderView(aAcct, tableColumn.Width - fIndent);
						aNameView.SetFrameOrigin(new CGPoint(fIndent, 0));
						aNameView.AutoresizingMask = NSViewResizingMask.WidthSizable;
						aNameView.AutoresizesSubviews = true;
						aRet.AddSubview(aNameView);
						return aRet;
					}
					if (aMod.ChoiceType == AcctChoiceType.Group)
					{
						return new AcctGroupHeaderView((AcctGroup)aMod, tableColumn.Width);
					}
				}

				// visibility switch
				if (tableColumn.Identifier == AccountTable.TableColumn.Visible.ToString())
				{
					// Group rows and other non-account rows get an empty cell in every flag
					// column.
					if (aMod.ChoiceType != AcctChoiceType.Account)
					{
						return new NSView();
					}

					var aAcc = (Acct)aMod;
					// The icon shows on while the Excluded bit is clear. The balance and sync
					// columns follow the same pattern with ExcludedFromSum and OffDuty.
					bool fVisible = (aAcc.Flags & AcctFlags.Excluded) == 0;

					NSImage aButtonImage = fVisible ? AcctsGroupsView.GetImage(@"ToolVisibilityOn", m_aIconColor) : AcctsGroupsView.GetImage(@"ToolVisibilityOff", m_aIconDisabledColor);
					string sToolTip = fVisible ? Txt.Get(TXT.AcctsGroupsView_StateVisibility) : Txt.Get(TXT.AcctsGroupsView_StateVisibilityoff);

					return _CreateImageView(tableColumn.Width, aButtonImage, sToolTip);
				}

				// balance switch
				if (tableColumn.Identifier == AccountTable.TableColumn.AddToBalance.ToString())
				{
					if (aMod.ChoiceType != AcctChoiceType.Account)
					{
						return new NSView();
					}

					var aAcc = (Acct)aMod;
					bool fAdd = (aAcc.Flags & AcctFlags.ExcludedFromSum) == 0;

					NSImage aButtonImage = fAdd ? AcctsGroupsView.GetImage(@"ToolBalanceOn", m_aIconColor) : AcctsGroupsView.GetImage(@"ToolBalanceOff", m_aIconDisabledColor);
					string sToolTip = fAdd ? Txt.Get(TXT.AcctsGroupsView_StateBalance) : Txt.Get(TXT.AcctsGroupsView_StateBalanceoff);
					return _CreateImageView(tableColumn.Width, aButtonImage, sToolTip);
				}

				// offline switch
				if (tableColumn.Identifier == AccountTable.TableColumn.Sync.ToString())
				{
					if (aMod.ChoiceType != AcctChoiceType.Account)
					{
						return new NSView();
					}

					var aAcc = (Acct)aMod;
					bool fSync = (aAcc.Flags & AcctFlags.OffDuty) == 0;

					NSImage aButtonImage = fSync ? AcctsGroupsView.GetImage(@"ToolRundrufOn", m_aIconColor) : AcctsGroupsView.GetImage(@"ToolRundrufOff", m_aIconDisabledColor);
					string sToolTip = fSync ? Txt.Get(TXT.AcctsGroupsView_StateRefresh) : Txt.Get(TXT.AcctsGroupsView_StateRefreshoff);
					return _CreateImageView(tableColumn.Width, aButtonImage, sToolTip);
				}

				// Reached for any other column, and for name-column rows that are neither an
				// account nor a group.
				return _CreateTextView(tableColumn.Width, aMod.ListSecondaryText);
			}

			private NSView _CreateTextView(nfloat nWidth, string sValue)
			{
				var aRet = new NSView(new CGRect(0, 0, nWidth, m_fRowHeight));
				var aText = ElementFactory.CreateLabel(sValue ?? string.Empty);
				aText.TextColor = AppTheme.Singleton.ShinyColorTextPrimary;
				aText.Alignment = NSTextAlignment.Center;
				// A 16-point label is centred on the row and shifted by one point: with a 40-point
				// row, y is 40/2 - 8 + 1 = 13.
				aText.Frame = new CGRect(0, m_fRowHeight / 2 - 8 + 1, nWidth, 16);
				aRet.AddSubview(aText);
				return aRet;
			}

			private NSImageView _CreateImageView(nfloat nWidth, NSImage aImage, string sToolTip)
			{
				// The frame is as tall as the image, and the image is centred rather than scaled.
				return new NSImageView(new CGRect(0, 0, nWidth, aImage.Size.Height)) {
					Image = aImage,
					ImageScaling = NSImageScale.None,
					LayerContentsPlacement = NSViewLayerContentsPlacement.Center,
					ToolTip = sToolTip ?? string.Empty
				};
			}

			public override void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row)
			{
				// Newly added row views need their background set to match their selection state.
				_RefreshSelectionColor(tableView);
			}

			public override void SelectionDidChange(NSNotification notification)
			{
				// Rows are repainted first, so the new selection is visible before listeners
				// react.
				var aTableView = notification.Object as NSTableView;
				_RefreshSelectionColor(aTableView);

				if (SelectionChanged != null)
				{
					SelectionChanged(aTableView, EventArgs.Empty);
				}
			}

			private void _RefreshSelectionColor(NSTableView atableView)
			{
				// Walks the table's direct subviews and recolours only NSTableRowView children:
				// selected rows get the theme colour and the others are cleared.
				for (int i = 0; i < atableView.Subviews.Length; i++)
				{
					var aView = atableView.Subviews[i] as NSTableRowView;
					if (aView != null)
					{
						aView.BackgroundColor = aView.Selected ? AppTheme.Singleton.ShinyColorBackgroundSelected : NSColor.Clear;
					}
				}
				atableView.SetNeedsDisplayInRect(atableView.VisibleRect());
			}
		}
	}
}
