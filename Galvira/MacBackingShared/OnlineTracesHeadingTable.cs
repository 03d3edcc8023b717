/*
 * Shows the docket items of one online trace as a single-column table with no header and no
 * selection highlight. The nested source copies the trace's docket items into an array and builds
 * one docket cell per row. Each row's height is measured by filling a throwaway cell and asking
 * for its height at the table's current frame width. The view for a row is then built at that
 * measured height.
 */
using System;

using AppKit;

using CoreGraphics;

using Galvira.BankingForms;
using Galvira.FinModel;

namespace Galvira.MacBackingShared;

public class OnlineTracesHeadingTable : NSTableView
{
	class TableHeadingViewSource : NSTableViewSource
	{
		OnlineTrace m_aTrace;
		OnlineDocketItem [] m_vDocketItems = new OnlineDocketItem[0];

		public void SetTrace(OnlineTrace aTrace)
		{
			m_aTrace = aTrace;
			// A null trace and a null item collection both become an empty array, so the row count
			// is 0 instead of a null dereference.
			m_vDocketItems = m_aTrace == null || m_aTrace.DocketItems == null ? new OnlineDocketItem[0] : m_aTrace.DocketItems.ToArray();
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			return m_vDocketItems.Length;
		}

		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			OnlineDocketItem aDocketItem = m_vDocketItems[row];
			// This cell is only used for measuring; its height comes from the item's text and icon
			// at the table's width.
			OnlineDocketCell aCell = new OnlineDocketCell();
			aCell.SetDocketItem(new OnlineDocketListItem(aDocketItem.Text, aDocketItem.Icon));
			return aCell.GetHeight(tableView.Frame.Width);
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			nfloat nHeight = this.GetRowHeight(tableView, row);

			OnlineDocketItem aDocketItem = m_vDocketItems[row];
			OnlineDocketCell aCell = new OnlineDocketCell(new CGRect(0, 0, tableColumn.Width, nHeight));
			aCell.SetDocketItem(new OnlineDocketListItem(aDocketItem.Text, aDocketItem.Icon));
			return aCell;
		}
	}

	TableHeadingViewSource m_aSource;

	public OnlineTracesHeadingTable()
	{
		this.AddColumn(new NSTableColumn());
		// The header gets zero height as well as being hidden, so no space is left above the first
		// row.
		this.HeaderView.Frame = new CGRect(0, 0, this.HeaderView.Frame.Width, 0);
		this.HeaderView.Hidden = true;

		this.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
		this.GridStyleMask = NSTableViewGridStyle.DashedHorizontalGridLine;

		m_aSource = new TableHeadingViewSource();
		this.Source = m_aSource;
	}

	public void SetTrace(OnlineTrace aTrace)
	{
		// Stretches the single column to the table's width before the items are replaced.
		this.SizeLastColumnToFit();
		m_aSource.SetTrace(aTrace);
	}
}
