// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableColumn : NSObject
	{
		public NSTableColumn() { }
		public NSTableColumn(string identifier) { Identifier = identifier; }
		protected internal NSTableColumn(NativeHandle handle) : base(handle) { }

		public virtual string Identifier { get; set; }
		public virtual NSTableView TableView { get; internal set; }
		public virtual nfloat Width { get; set; } = 100;
		public virtual nfloat MinWidth { get; set; } = 10;
		public virtual nfloat MaxWidth { get; set; } = 100000;
		public virtual NSTableColumnResizing ResizingMask { get; set; } = NSTableColumnResizing.Autoresizing | NSTableColumnResizing.UserResizing;
		public virtual NSTableHeaderCell HeaderCell { get; set; } = new NSTableHeaderCell();
		/// <summary>The header's text (the header cell's title).</summary>
		public virtual string Title { get => HeaderCell?.Title ?? ""; set { if (HeaderCell != null) HeaderCell.Title = value ?? ""; } }
		public virtual bool Editable { get; set; } = true;
		public virtual bool Hidden { get; set; }
		public virtual NSCell DataCell { get; set; } = new NSTextFieldCell();
		public virtual string HeaderToolTip { get; set; }
	}

	/// <summary>The cell that shows a column's header text.</summary>
	public class NSTableHeaderCell : NSTextFieldCell
	{
		public NSTableHeaderCell() { }
		public NSTableHeaderCell(string title) { Title = title ?? ""; }
	}

	public class NSTableRowView : NSView
	{
		public NSTableRowView() { }
		public NSTableRowView(CGRect frameRect) : base(frameRect) { }
		protected internal NSTableRowView(NativeHandle handle) : base(handle) { }

		public virtual bool Selected { get; set; }
		public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool Emphasized { get; set; }
		public virtual bool GroupRowStyle { get; set; }
		/// <summary>
		/// Both draw nothing in this stub; AppKit's row view draws the selection highlight and the
		/// background in them.
		/// </summary>
		public virtual void DrawSelection(CGRect dirtyRect) { }
		public virtual void DrawBackground(CGRect dirtyRect) { }
	}

	public class NSTableHeaderView : NSView
	{
		public NSTableHeaderView() { }
		public NSTableHeaderView(CGRect frameRect) : base(frameRect) { }
	}

	public class NSTableCellView : NSView
	{
		public NSTableCellView() { }
		public NSTableCellView(CGRect frameRect) : base(frameRect) { }
		protected internal NSTableCellView(NativeHandle handle) : base(handle) { }
		public virtual NSTextField TextField { get; set; }
		public virtual NSImageView ImageView { get; set; }
		public virtual NSObject ObjectValue { get; set; }
	}

	public interface INSTableViewDataSource { }

	public static class NSTableViewDataSource_Extensions
	{
		/// <summary>The data source's row count for a table (0 when it tells none).</summary>
		public static nint GetRowCount(this INSTableViewDataSource This, NSTableView tableView)
		{
			if (This is NSTableViewSource s) return s.GetRowCount(tableView);
			if (This is NSTableViewDataSource d) return d.GetRowCount(tableView);
			return 0;
		}
	}
	public interface INSTableViewDelegate { }

	public class NSTableViewDataSource : NSObject, INSTableViewDataSource
	{
		public virtual nint GetRowCount(NSTableView tableView) => 0;
		public virtual NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		public virtual void SetObjectValue(NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, nint row) { }
		public virtual INSPasteboardWriting GetPasteboardWriterForRow(NSTableView tableView, nint row) => null;
		public virtual NSDragOperation ValidateDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) => NSDragOperation.None;
		public virtual bool AcceptDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) => false;
	}

	public class NSTableViewDelegate : NSObject, INSTableViewDelegate
	{
		public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		public virtual NSTableRowView CoreGetRowView(NSTableView tableView, nint row) => null;
		public virtual nfloat GetRowHeight(NSTableView tableView, nint row) => tableView.RowHeight;
		public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;
		public virtual void SelectionDidChange(NSNotification notification) { }
		public virtual void SelectionIsChanging(NSNotification notification) { }
		public virtual void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row) { }
		public virtual void DidRemoveRowView(NSTableView tableView, NSTableRowView rowView, nint row) { }
		public virtual bool IsGroupRow(NSTableView tableView, nint row) => false;
	}

	/// <summary>Data source and delegate in one (as Xamarin's NSTableViewSource).</summary>
	public class NSTableViewSource : NSObject, INSTableViewDataSource, INSTableViewDelegate
	{
		public NSTableViewSource() { }

		public virtual nint GetRowCount(NSTableView tableView) => 0;
		public virtual NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		public virtual void SetObjectValue(NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, nint row) { }
		public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		public virtual NSTableRowView GetRowView(NSTableView tableView, nint row) => null;
		public virtual nfloat GetRowHeight(NSTableView tableView, nint row) => tableView.RowHeight;
		public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;
		public virtual void SelectionDidChange(NSNotification notification) { }
		public virtual void SelectionIsChanging(NSNotification notification) { }
		public virtual void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row) { }
		public virtual void DidRemoveRowView(NSTableView tableView, NSTableRowView rowView, nint row) { }
		public virtual bool IsGroupRow(NSTableView tableView, nint row) => false;
		public virtual INSPasteboardWriting GetPasteboardWriterForRow(NSTableView tableView, nint row) => null;
		public virtual NSDragOperation ValidateDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) => NSDragOperation.None;
		public virtual bool AcceptDrop(NSTableView tableView, INSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) => false;
	}

	/// <summary>
	/// A view-based table: ReloadData asks the source for the row count; row views and cell views are made on demand
	/// (GetView, GetRowView, layout) from GetViewForItem / GetRowHeight, then DidAddRowView. Selection posts SelectionDidChange.
	/// ClickRow / DoubleClickRow are a user's clicks (the console's `select` and `open`).
	/// </summary>
	public partial class NSTableView : NSControl
	{
		readonly List<NSTableColumn> m_aColumns = new List<NSTableColumn>();
		readonly SortedSet<nint> m_aSelected = new SortedSet<nint>();
		List<NSTableRowView> m_aRowViews;
		nint m_nRowCount = -1;

		public NSTableView() { }
		public NSTableView(CGRect frameRect) : base(frameRect) { }
		protected internal NSTableView(NativeHandle handle) : base(handle) { }

		public override bool IsFlipped => true;

		NSTableViewSource m_aSource;
		public NSTableViewSource Source
		{
			get => m_aSource;
			set
			{
				m_aSource = value;
				WeakDataSource = value;
				WeakDelegate = value;
			}
		}
		public virtual NSObject WeakDataSource { get; set; }
		public virtual NSObject WeakDelegate { get; set; }
		public INSTableViewDataSource DataSource { get => WeakDataSource as INSTableViewDataSource; set => WeakDataSource = value as NSObject; }
		public INSTableViewDelegate Delegate { get => WeakDelegate as INSTableViewDelegate; set => WeakDelegate = value as NSObject; }

		public virtual NSTableHeaderView HeaderView { get; set; } = new NSTableHeaderView();
		public virtual nfloat RowHeight { get; set; } = 17;
		public virtual CGSize IntercellSpacing { get; set; } = new CGSize(3, 2);
		public virtual bool UsesAlternatingRowBackgroundColors { get; set; }
		public virtual NSTableViewGridStyle GridStyleMask { get; set; }
		public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool AllowsEmptySelection { get; set; } = true;
		public virtual bool AllowsColumnReordering { get; set; } = true;
		public virtual bool AllowsColumnResizing { get; set; } = true;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual Selector DoubleAction { get; set; }
		public virtual nint ClickedRow { get; private set; } = -1;
		public virtual nint ClickedColumn { get; private set; } = -1;

		public event EventHandler DoubleClick;

		public virtual void AddColumn(NSTableColumn tableColumn)
		{
			m_aColumns.Add(tableColumn);
			tableColumn.TableView = this;
			InvalidateRows();
		}
		public virtual void RemoveColumn(NSTableColumn tableColumn)
		{
			if (m_aColumns.Remove(tableColumn))
				tableColumn.TableView = null;
			InvalidateRows();
		}
		public virtual NSTableColumn[] TableColumns() => m_aColumns.ToArray();
		public virtual nint ColumnCount => m_aColumns.Count;
		public virtual NSTableColumn FindTableColumn(NSString identifier) => m_aColumns.FirstOrDefault(c => c.Identifier == identifier);
		/// <summary>How the columns follow the table's width (AppKit's default: uniformly, the columns that autoresize).</summary>
		public virtual NSTableViewColumnAutoresizingStyle ColumnAutoresizingStyle { get; set; } = NSTableViewColumnAutoresizingStyle.Uniform;

		/// <summary>Fits the autoresizing columns to the table's width (as AppKit does when it tiles the table).</summary>
		void FitColumnsToWidth()
		{
			NSTableColumn[] vShown = m_aColumns.Where(c => !c.Hidden).ToArray();
			NSTableColumn[] vResizing = vShown.Where(c => (c.ResizingMask & NSTableColumnResizing.Autoresizing) != 0).ToArray();
			if (ColumnAutoresizingStyle == NSTableViewColumnAutoresizingStyle.None || vResizing.Length == 0 || Frame.Width <= 0)
				return;
			// FirstColumnOnly and ReverseSequential fall through to the uniform share. Sequential
			// goes the LastColumnOnly way, so the last autoresizing column takes the whole width
			// change. In AppKit, Sequential moves the change back from the last column as each
			// column reaches its limit, and FirstColumnOnly changes only the first column.
			if (ColumnAutoresizingStyle == NSTableViewColumnAutoresizingStyle.LastColumnOnly || ColumnAutoresizingStyle == NSTableViewColumnAutoresizingStyle.Sequential)
				vResizing = new NSTableColumn[] { vResizing[^1] };
			double dUsed = vShown.Sum(c => (double)c.Width) + Math.Max(0, vShown.Length - 1) * (double)IntercellSpacing.Width;
			double dExtra = ((double)Frame.Width - dUsed) / vResizing.Length;
			foreach (NSTableColumn aColumn in vResizing)
				aColumn.Width = nfloat.Min(aColumn.MaxWidth, nfloat.Max(aColumn.MinWidth, (nfloat)((double)aColumn.Width + dExtra)));
		}

		/// <summary>Fits the columns to the table's width (a table's frame follows its scroll view, not its content).</summary>
		public override void SizeToFit() => FitColumnsToWidth();

		public virtual void SizeLastColumnToFit()
		{
			if (m_aColumns.Count > 0)
				m_aColumns[^1].Width = nfloat.Max(m_aColumns[^1].MinWidth, (nfloat)((double)Frame.Width - m_aColumns.Take(m_aColumns.Count - 1).Sum(c => (double)c.Width)));
		}

		// --- data ---

		/// <summary>Reads the row count again and drops the row views (made again on demand); keeps the selection within the rows.</summary>
		public virtual void ReloadData()
		{
			m_nRowCount = AskRowCount();
			InvalidateRows();
			m_aSelected.RemoveWhere(r => r >= m_nRowCount);
		}

		public virtual nint RowCount
		{
			get
			{
				if (m_nRowCount < 0)
					m_nRowCount = AskRowCount();
				return m_nRowCount;
			}
		}

		public virtual void NoteNumberOfRowsChanged() => ReloadData();
		/// <summary>
		/// The index set is ignored here and every row is measured and placed again; AppKit asks
		/// again only for the heights of the given rows.
		/// </summary>
		public virtual void NoteHeightOfRowsWithIndexesChanged(NSIndexSet indexSet) => LayoutRows();
		/// <summary>
		/// Both index sets are ignored: this stub does a full reload and asks for the row count
		/// again. AppKit's form reloads only the given cells and does not ask for the number of
		/// rows.
		/// </summary>
		public virtual void ReloadData(NSIndexSet rowIndexes, NSIndexSet columnIndexes) => ReloadData();
		/// <summary>
		/// Both are empty in this stub; AppKit gathers the row inserts, removes and moves made
		/// between the two calls into one animated update.
		/// </summary>
		public virtual void BeginUpdates() { }
		public virtual void EndUpdates() { }

		nint AskRowCount()
		{
			if (WeakDataSource is NSTableViewSource s) return s.GetRowCount(this);
			if (WeakDataSource is NSTableViewDataSource d) return d.GetRowCount(this);
			return 0;
		}

		void InvalidateRows()
		{
			if (m_aRowViews != null)
			{
				foreach (NSTableRowView v in m_aRowViews)
					v.RemoveFromSuperview();
				for (int i = 0; i < m_aRowViews.Count; i++)
					DidRemoveRow(m_aRowViews[i], i);
			}
			m_aRowViews = null;
			NeedsLayout = true;
		}

		/// <summary>Makes the row views and cell views if they are not made yet.</summary>
		internal void EnsureRowViews()
		{
			if (m_aRowViews != null)
				return;
			FitColumnsToWidth();
			nint nCount = RowCount;
			m_aRowViews = new List<NSTableRowView>();
			NSTableColumn[] vColumns = m_aColumns.Count > 0 ? m_aColumns.Where(c => !c.Hidden).ToArray() : new NSTableColumn[] { null };
			for (nint nRow = 0; nRow < nCount; nRow++)
			{
				NSTableRowView aRowView = AskRowView(nRow) ?? new NSTableRowView();
				aRowView.SelectionHighlightStyle = SelectionHighlightStyle;
				aRowView.Selected = m_aSelected.Contains(nRow);
				nfloat nX = 0;
				foreach (NSTableColumn aColumn in vColumns)
				{
					NSView aCell = AskView(aColumn, nRow);
					if (aCell == null)
					{
						NSObject aValue = AskObjectValue(aColumn, nRow);
						if (aValue != null)
							aCell = NSTextField.CreateLabel(aValue.Description);
					}
					nfloat nWidth = aColumn?.Width ?? Frame.Width;
					if (aCell != null)
					{
						aCell.Frame = new CGRect(nX, 0, nWidth, aCell.Frame.Height);
						aRowView.AddSubview(aCell);
					}
					nX += nWidth + IntercellSpacing.Width;
				}
				m_aRowViews.Add(aRowView);
				AddSubview(aRowView);
			}
			LayoutRows();
			for (int i = 0; i < m_aRowViews.Count; i++)
				DidAddRow(m_aRowViews[i], i);
		}

		void LayoutRows()
		{
			if (m_aRowViews == null)
				return;
			nfloat nY = 0;
			for (int i = 0; i < m_aRowViews.Count; i++)
			{
				nfloat nHeight = AskRowHeight(i);
				NSTableRowView aRow = m_aRowViews[i];
				aRow.Frame = new CGRect(0, nY, Frame.Width, nHeight + IntercellSpacing.Height);
				foreach (NSView aCell in aRow.Subviews)
					aCell.Frame = new CGRect(aCell.Frame.X, 0, m_aColumns.Count <= 1 ? Frame.Width : aCell.Frame.Width, nHeight);
				nY += nHeight + IntercellSpacing.Height;
			}
		}

		NSTableRowView AskRowView(nint nRow)
		{
			if (WeakDelegate is NSTableViewSource s) return s.GetRowView(this, nRow);
			if (WeakDelegate is NSTableViewDelegate d) return d.CoreGetRowView(this, nRow);
			return null;
		}
		NSView AskView(NSTableColumn aColumn, nint nRow)
		{
			if (WeakDelegate is NSTableViewSource s) return s.GetViewForItem(this, aColumn, nRow);
			if (WeakDelegate is NSTableViewDelegate d) return d.GetViewForItem(this, aColumn, nRow);
			return null;
		}
		NSObject AskObjectValue(NSTableColumn aColumn, nint nRow)
		{
			if (WeakDataSource is NSTableViewSource s) return s.GetObjectValue(this, aColumn, nRow);
			if (WeakDataSource is NSTableViewDataSource d) return d.GetObjectValue(this, aColumn, nRow);
			return null;
		}
		nfloat AskRowHeight(nint nRow)
		{
			if (WeakDelegate is NSTableViewSource s) return s.GetRowHeight(this, nRow);
			if (WeakDelegate is NSTableViewDelegate d) return d.GetRowHeight(this, nRow);
			return RowHeight;
		}
		bool AskShouldSelect(nint nRow)
		{
			if (WeakDelegate is NSTableViewSource s) return s.ShouldSelectRow(this, nRow);
			if (WeakDelegate is NSTableViewDelegate d) return d.ShouldSelectRow(this, nRow);
			return true;
		}
		void DidAddRow(NSTableRowView v, nint nRow)
		{
			if (WeakDelegate is NSTableViewSource s) s.DidAddRowView(this, v, nRow);
			else if (WeakDelegate is NSTableViewDelegate d) d.DidAddRowView(this, v, nRow);
		}
		void DidRemoveRow(NSTableRowView v, nint nRow)
		{
			if (WeakDelegate is NSTableViewSource s) s.DidRemoveRowView(this, v, nRow);
			else if (WeakDelegate is NSTableViewDelegate d) d.DidRemoveRowView(this, v, nRow);
		}

		public override void LayoutSubtreeIfNeeded()
		{
			EnsureRowViews();
			LayoutRows();
			base.LayoutSubtreeIfNeeded();
		}

		/// <summary>The cell view of a row and column (made when makeIfNecessary), or null.</summary>
		public virtual NSView GetView(nint column, nint row, bool makeIfNecessary)
		{
			if (makeIfNecessary)
				EnsureRowViews();
			NSTableRowView aRow = GetRowView(row, false);
			return aRow == null ? null : aRow.Subviews.ElementAtOrDefault((int)column);
		}

		public virtual NSTableRowView GetRowView(nint row, bool makeIfNecessary)
		{
			if (makeIfNecessary)
				EnsureRowViews();
			return m_aRowViews != null && row >= 0 && row < m_aRowViews.Count ? m_aRowViews[(int)row] : null;
		}

		public virtual nint RowForView(NSView view)
		{
			if (m_aRowViews == null)
				return -1;
			for (int i = 0; i < m_aRowViews.Count; i++)
				if (view != null && view.IsDescendantOf(m_aRowViews[i]))
					return i;
			return -1;
		}

		/// <summary>
		/// Always null in this stub, so a delegate that relies on it gets no view. AppKit returns a
		/// view registered or designed under the identifier and reuses a free one when it can.
		/// </summary>
		public virtual NSView MakeView(string identifier, NSObject owner) => null;

		public virtual CGRect RectOfRow(nint row)
		{
			nfloat nY = 0;
			for (nint i = 0; i < row && i < RowCount; i++)
				nY += AskRowHeight(i) + IntercellSpacing.Height;
			return new CGRect(0, nY, Frame.Width, row < RowCount ? AskRowHeight(row) + IntercellSpacing.Height : 0);
		}
		public virtual CGRect RectForRow(nint row) => RectOfRow(row);

		/// <summary>The row at a point of the table's (flipped) coordinates, -1 when none.</summary>
		public virtual nint GetRow(CGPoint point)
		{
			if (point.X < 0 || point.X >= Frame.Width)
				return -1;
			nfloat nY = 0;
			for (nint i = 0; i < RowCount; i++)
			{
				nfloat nHeight = AskRowHeight(i) + IntercellSpacing.Height;
				if (point.Y >= nY && point.Y < nY + nHeight)
					return i;
				nY += nHeight;
			}
			return -1;
		}

		/// <summary>The rows that meet a rectangle (Location -1 when none).</summary>
		public virtual NSRange RowsInRect(CGRect rect)
		{
			nint nFirst = -1, nCount = 0;
			for (nint i = 0; i < RowCount; i++)
			{
				if (RectOfRow(i).IntersectsWith(rect))
				{
					if (nFirst < 0)
						nFirst = i;
					nCount++;
				}
			}
			return new NSRange(nFirst, nCount);
		}

		public virtual NSTableViewStyle Style { get; set; } = NSTableViewStyle.Automatic;

		/// <summary>
		/// Does nothing in this stub; AppKit scrolls the enclosing scroll view until the row shows.
		/// </summary>
		public virtual void ScrollRowToVisible(nint row) { }

		// --- selection ---

		public virtual nint SelectedRow => m_aSelected.Count == 0 ? -1 : m_aSelected.Min;
		public virtual nint SelectedRowCount => m_aSelected.Count;
		public virtual NSIndexSet SelectedRows
		{
			get
			{
				var aSet = new NSMutableIndexSet();
				foreach (nint n in m_aSelected)
					aSet.Add((nuint)n);
				return aSet;
			}
		}
		public virtual bool IsRowSelected(nint row) => m_aSelected.Contains(row);

		/// <summary>Selects a row (the program's call: no ShouldSelectRow); posts SelectionDidChange when the selection changes.</summary>
		public virtual void SelectRow(nint row, bool byExtendingSelection)
		{
			var aSet = new NSMutableIndexSet();
			if (row >= 0)
				aSet.Add((nuint)row);
			SelectRows(aSet, byExtendingSelection);
		}

		public virtual void SelectRows(NSIndexSet indexes, bool byExtendingSelection)
		{
			var aNew = new SortedSet<nint>(byExtendingSelection ? m_aSelected : Enumerable.Empty<nint>());
			foreach (nuint n in indexes)
				if ((nint)n < RowCount)
					aNew.Add((nint)n);
			SetSelection(aNew);
		}

		public virtual void DeselectRow(nint row)
		{
			var aNew = new SortedSet<nint>(m_aSelected);
			aNew.Remove(row);
			SetSelection(aNew);
		}

		public virtual void DeselectAll(NSObject sender) => SetSelection(new SortedSet<nint>());
		public virtual void SelectAll(NSObject sender) => SetSelection(new SortedSet<nint>(Enumerable.Range(0, (int)RowCount).Select(i => (nint)i)));

		void SetSelection(SortedSet<nint> aNew)
		{
			if (aNew.SetEquals(m_aSelected))
				return;
			m_aSelected.Clear();
			m_aSelected.UnionWith(aNew);
			if (m_aRowViews != null)
				for (int i = 0; i < m_aRowViews.Count; i++)
					m_aRowViews[i].Selected = m_aSelected.Contains(i);
			// In this stub only the delegate hears of the change; AppKit also posts the
			// notification through the default notification center, where other observers get it.
			var aNotification = new NSNotification("NSTableViewSelectionDidChangeNotification", this);
			if (WeakDelegate is NSTableViewSource s) s.SelectionDidChange(aNotification);
			else if (WeakDelegate is NSTableViewDelegate d) d.SelectionDidChange(aNotification);
		}

		/// <summary>A user's click on a row: ShouldSelectRow decides, the row is selected, then Activated and the action run.</summary>
		public virtual void ClickRow(nint row)
		{
			if (!Enabled || row < 0 || row >= RowCount)
				return;
			ClickedRow = row;
			ClickedColumn = 0;
			Window?.MakeFirstResponder(this);
			if (AskShouldSelect(row))
				SelectRow(row, false);
			OnActivated();
			ClickedRow = -1;
		}

		/// <summary>A user's double click on a row: the click, then DoubleClick and the DoubleAction sent to Target.</summary>
		public virtual void DoubleClickRow(nint row)
		{
			if (!Enabled || row < 0 || row >= RowCount)
				return;
			ClickRow(row);
			ClickedRow = row;
			DoubleClick?.Invoke(this, EventArgs.Empty);
			if (DoubleAction != null && Target != null)
				SendAction(DoubleAction, Target);
			ClickedRow = -1;
		}

		public override bool AcceptsFirstResponder() => true;

		// --- drag and drop ---

		public virtual void SetDraggingSourceOperationMask(NSDragOperation mask, bool isLocal) { }
	}

	public partial class NSScrollView : NSView
	{
		NSView m_aDocumentView;

		public NSScrollView() { }
		public NSScrollView(CGRect frameRect) : base(frameRect) { }
		protected internal NSScrollView(NativeHandle handle) : base(handle) { }

		/// <summary>The scrolled view; it is a subview of the scroll view (there is no clip view here).</summary>
		public virtual NSView DocumentView
		{
			get => m_aDocumentView;
			set
			{
				m_aDocumentView?.RemoveFromSuperview();
				m_aDocumentView = value;
				if (value != null)
				{
					AddSubview(value);
					TileDocumentView();
				}
			}
		}

		/// <summary>A table as document view follows the scroll view's width and is at least as high (as the clip view keeps it).</summary>
		void TileDocumentView()
		{
			if (m_aDocumentView is NSTableView aTable)
			{
				nfloat nHeight = nfloat.Max(aTable.Frame.Height, Frame.Height);
				if (aTable.Frame.Width != Frame.Width || aTable.Frame.Height != nHeight)
					aTable.Frame = new CGRect(aTable.Frame.X, aTable.Frame.Y, Frame.Width, nHeight);
			}
		}

		public override void ResizeSubviewsWithOldSize(CGSize oldSize)
		{
			base.ResizeSubviewsWithOldSize(oldSize);
			TileDocumentView();
		}
		/// <summary>
		/// This stub gives the whole frame; AppKit's content size leaves out the borders and any
		/// scrollers that show.
		/// </summary>
		public virtual CGSize ContentSize => Frame.Size;
		public virtual bool HasVerticalScroller { get; set; }
		public virtual bool HasVerticalRuler { get; set; }
		public virtual bool HasHorizontalRuler { get; set; }
		public virtual NSScroller VerticalScroller { get; set; } = new NSScroller();
		public virtual NSScroller HorizontalScroller { get; set; } = new NSScroller();
		public virtual bool HasHorizontalScroller { get; set; }
		public virtual bool AutohidesScrollers { get; set; }
		public virtual NSBorderType BorderType { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSEdgeInsets ContentInsets { get; set; }
		public virtual bool AutomaticallyAdjustsContentInsets { get; set; } = true;
		/// <summary>
		/// This stub returns the scroll view itself; AppKit returns its NSClipView, which holds the
		/// document view.
		/// </summary>
		public virtual NSView ContentView => this;
	}

	public class NSScroller : NSControl
	{
		public NSScroller() { }
		public NSScroller(CGRect frameRect) : base(frameRect) { }
	}

	public struct NSEdgeInsets
	{
		public nfloat Top, Left, Bottom, Right;
		public NSEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right) { Top = top; Left = left; Bottom = bottom; Right = right; }
	}
}
