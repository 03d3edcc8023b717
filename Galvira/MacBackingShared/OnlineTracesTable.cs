/*
 * Lists online traces in a single column with no header, one custom cell per row, and its own
 * selection colouring. The data source holds the trace array. The delegate reads each row's trace
 * back by casting the table's DataSource, so both must be installed together, as the constructor
 * does. A selection change raises the table's Change event and repaints every row view: selected
 * rows get the theme's selected background and the others are cleared. The selection getters map
 * the selected row indexes back to traces.
 */
using System;

using AppKit;

using CoreGraphics;

using Foundation;

using Galvira.FinModel;

namespace Galvira.MacBackingShared;

public sealed class OnlineTracesTable : NSTableView
{
	/// <summary>Data source to the table for displaying OnlineTraces.</summary>
	public sealed class OnlineTracesTableDataSource : NSTableViewDataSource
	{
		OnlineTrace[] m_vTraces;

		public OnlineTracesTableDataSource(OnlineTrace[] vTraces) : base()
		{
			// Unlike SetTraces, the constructor stores a null array as it is; GetRowCount then
			// reports 0.
			m_vTraces = vTraces;
		}

		public void SetTraces(OnlineTrace[] vTraces)
		{
			m_vTraces = vTraces == null ? new OnlineTrace[0] : vTraces;
		}

		/// <summary>Returns the number of rows in the view.</summary>
		public override nint GetRowCount(NSTableView tableView)
		{
			if (m_vTraces == null)
				return 0;
			return m_vTraces.Length;
		}

		/// <summary>Returns the object value of the cell for the specified column and row.</summary>
		public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			OnlineTrace aTraces = this.GetTracesValue((int)row);
			// Wraps the trace with FromObject; the visible cell comes from the delegate's
			// GetViewForItem.
			return FromObject(aTraces);
		}

		public OnlineTrace GetTracesValue(int row)
		{
			// Throws for a row outside the array, or when the array is null.
			return m_vTraces[row];
		}
	}

	/// <summary>View delegate for the data source</summary>
	public sealed class OnlineTracesTableDelegate : NSTableViewDelegate
	{
		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			// Every row has the same fixed height, taken from the cell's constant.
			return OnlineTracesTableCell.CELLHEIGHT;
		}

		/// <summary>Returns the view for the particular column and row.</summary>
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// The cast assumes the table's data source is an OnlineTracesTableDataSource and
			// throws otherwise.
			OnlineTracesTableDataSource aDataSource = (OnlineTracesTableDataSource) tableView.DataSource;

			OnlineTrace aTraces = aDataSource.GetTracesValue((int)row);
			OnlineTracesTableCell aCell = new OnlineTracesTableCell();

			aCell.SetItem(aTraces);
			// The cell lays out its subviews before the table receives it.
			aCell.Layout();

			return aCell;
		}

		public override void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row)
		{
			// Newly added row views get the selection background right away, so rows that scroll
			// into view match the current selection.
			_RefreshSelectionColor(tableView);
		}

		public override void SelectionDidChange(NSNotification notification)
		{
			// Notifications from any table other than this class are ignored.
			OnlineTracesTable aTable = notification.Object as OnlineTracesTable;
			if (aTable == null)
				return;
			aTable.OnChange();

			this._RefreshSelectionColor(aTable);
		}

		private void _RefreshSelectionColor(NSTableView atableView)
		{
			// Only direct subviews that are NSTableRowView instances are recoloured.
			for (int i = 0 ; i < atableView.Subviews.Length ; i++)
			{
				NSTableRowView t = atableView.Subviews[i] as NSTableRowView;
				if (t != null)
				{
					t.BackgroundColor = t.Selected ? Galvira.AppBase.AppThemeImplBase<NSColor>.Singleton.ShinyColorBackgroundSelected : NSColor.Clear;
				}
			}
			// Marks the visible area for redraw so that the changed backgrounds appear.
			atableView.SetNeedsDisplayInRect(atableView.VisibleRect());
		}
	}

	public EventHandler Change;

	public OnlineTracesTable(OnlineTrace[] vTraces)
	{
		this.DataSource = new OnlineTracesTableDataSource(vTraces);
		this.Delegate = new OnlineTracesTableDelegate();
		NSTableColumn column = new NSTableColumn("Main");
		column.ResizingMask = NSTableColumnResizing.Autoresizing;

		AddColumn(column);

		this.FocusRingType = NSFocusRingType.None;

		this.HeaderView.Hidden = true;
		this.HeaderView.SetFrameSize(new CGSize(this.HeaderView.Frame.Width, 0));
		// The built-in highlight is turned off; selection is shown only through the row
		// backgrounds set in _RefreshSelectionColor.
		this.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

		// Multiple selection is allowed but empty selection is not, so once rows exist at least
		// one stays selected.
		this.AllowsEmptySelection = false;
		this.AllowsMultipleSelection = true;
		this.BackgroundColor = NSColor.Clear;
	}

	public void OnChange()
	{
		if (Change != null)
		{
			Change(this, EventArgs.Empty);
		}
	}

	public void SetTraces(OnlineTrace[] vTraces)
	{
		((OnlineTracesTableDataSource) this.DataSource).SetTraces(vTraces);
		ReloadData();
	}

	public OnlineTrace GetSelectedTrace()
	{
		// Returns null unless exactly one row is selected, including when several are selected.
		if (this.SelectedRowCount != 1)
		{
			return null;
		}

		return ((OnlineTracesTableDataSource) this.DataSource).GetTracesValue((int)this.SelectedRow);
	}

	public OnlineTrace[] GetSelectedTraces()
	{
		if (SelectedRowCount < 1)
		{
			return new OnlineTrace[0];
		}

		// The array is sized to the selected-row count and filled in the ascending order in which
		// the index set enumerates.
		OnlineTrace[] vTraces = new OnlineTrace[this.SelectedRows.Count];
		int i = 0;

		foreach (nuint eRow in this.SelectedRows)
		{
			uint nRow = (uint)eRow;
			vTraces[i] = ((OnlineTracesTableDataSource) this.DataSource).GetTracesValue((int)nRow);
			i++;
		}

		return vTraces;
	}

	/// <summary>
	/// Builds the same selection as GetSelectedTraces, but as a ModelObjectList; the list is empty
	/// when nothing is selected.
	/// </summary>
	public ModelObjectList GetSelectedModelObjectList()
	{
		if (SelectedRowCount < 1)
		{
			return new ModelObjectList();
		}

		ModelObjectList aSelectedObjects = new ModelObjectList();

		foreach (nuint eRow in this.SelectedRows)
		{
			uint nRow = (uint)eRow;
			OnlineTrace aTraces = ((OnlineTracesTableDataSource) this.DataSource).GetTracesValue((int)nRow);
			aSelectedObjects.Add(aTraces);
		}

		return aSelectedObjects;
	}
}
