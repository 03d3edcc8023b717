using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	/// <summary>
	/// The table of a model list: its columns are those of the view's table layout, its rows and cells come from
	/// its BaseModelTableSource. Keys: Return = double click, Space, arrows, + and -, digits go to the source.
	/// </summary>
	public class ModelTableView : NSTableView
	{
		/// <summary>Width of a column when its layout gives none.</summary>
		public const int DEFAULTCOLUMNWIDTH = 120;

		private BaseModelTableSource m_aTableSource;
		private Model m_aModel;
		private string m_sEmptyText;

		/// <summary>The selection changed (by the user or the program).</summary>
		public event EventHandler SelectionChanged;

		/// <summary>Creates the table of the rows of a source.</summary>
		public ModelTableView(CGRect aFrame, BaseModelTableSource aTableSource, Model aModel) : base(aFrame)
		{
			m_aModel = aModel;
			m_aTableSource = aTableSource;
			// The source needs its table before any key or selection callback reaches it.
			m_aTableSource.Table = this;

			AllowsMultipleSelection = true;
			UsesAlternatingRowBackgroundColors = true;
			// A source that returns 0 or less still gets one text line; 3 lines give 3 ×
			// TEXTLINEHEIGHT.
			RowHeight = BaseModelTableSource.TEXTLINEHEIGHT * Math.Max(1, aTableSource.RowHeightInTextLines());
			// _AddColumns reads TableLayout through m_aTableSource, so the source field must
			// already be set.
			_AddColumns();

			Source = aTableSource;
			DoubleClick += ModelTableView_DoubleClick;
		}

		/// <summary>The source of the rows.</summary>
		public BaseModelTableSource TableSource
		{
			get { return m_aTableSource; }
		}

		/// <summary>The model the rows belong to.</summary>
		public Model Model
		{
			get { return m_aModel; }
		}

		/// <summary>The columns of the list (the view's table layout; null when the view has none).</summary>
		public TableLayout TableLayout
		{
			get { return m_aTableSource.ModelObjectView == null ? null : m_aTableSource.ModelObjectView.TableLayout; }
		}

		/// <summary>The text shown in place of the table when it has no rows.</summary>
		public string EmptyText
		{
			get { return m_sEmptyText ?? Txt.Get("ModelTableView_EmptyText"); }
			set { m_sEmptyText = value; }
		}

		private void _AddColumns()
		{
			TableLayout aLayout = TableLayout;
			IEnumerable<TableColumn> vColumns = aLayout == null ? null : aLayout.Columns;
			if (vColumns == null || ! vColumns.Any())
			{
				// No layout: one column with the objects' names.
				AddColumn(new NSTableColumn("Name") { Title = string.Empty, Width = Frame.Width });
				return;
			}
			foreach (TableColumn aColumn in vColumns)
			{
				var aTableColumn = new NSTableColumn(aColumn.Identifier);
				aTableColumn.Title = aColumn.Title ?? string.Empty;
				// A width of 0 or less falls back to DEFAULTCOLUMNWIDTH.
				aTableColumn.Width = aColumn.Width > 0 ? aColumn.Width : DEFAULTCOLUMNWIDTH;
				aTableColumn.ResizingMask = m_aTableSource.CanUserResizeColumn(aColumn.Identifier) ? NSTableColumnResizing.UserResizing : NSTableColumnResizing.None;
				if (m_aTableSource.CanWindowResizeColumn(aColumn.Identifier))
				{
					// Window autoresizing is added on top of whatever user-resizing setting the
					// source chose.
					aTableColumn.ResizingMask |= NSTableColumnResizing.Autoresizing;
				}
				AddColumn(aTableColumn);
			}
		}

		/// <summary>Reads the rows again and keeps the selected objects selected.</summary>
		public void ReloadCache()
		{
			// The selection is captured as objects before the reload, because row indexes can
			// shift. Objects that are no longer listed are simply not reselected.
			ModelObjectList vSelected = GetSelectedModelObjects();
			m_aTableSource.ReloadCache();
			ReloadData();
			if (vSelected.Count > 0)
			{
				// false replaces the current selection instead of extending it.
				SelectRowsForObjects(vSelected.Cast<object>().ToArray(), false);
			}
		}

		/// <summary>The objects of all rows.</summary>
		public ModelObject[] GetItems()
		{
			return m_aTableSource.GetAllObjects() ?? new ModelObject[0];
		}

		/// <summary>The object of the first selected row, or null.</summary>
		public ModelObject GetFirstSelectedObject()
		{
			nint nRow = SelectedRow;
			// SelectedRow is -1 when nothing is selected. A row beyond a shrunk cache also gives
			// null.
			if (nRow < 0 || nRow >= m_aTableSource.GetRowCount())
			{
				return null;
			}
			return m_aTableSource.GetObject((int)nRow);
		}

		/// <summary>The objects of the selected rows.</summary>
		public ModelObjectList GetSelectedModelObjects()
		{
			var vList = new ModelObjectList();
			int nCount = m_aTableSource.GetRowCount();
			foreach (nuint nRow in SelectedRows)
			{
				// Selected rows past the source's row count are skipped, so a selection left over
				// from before a reload cannot index outside the cache.
				if ((int)nRow < nCount)
				{
					vList.Add(m_aTableSource.GetObject((int)nRow));
				}
			}
			return vList;
		}

		/// <summary>Selects the rows of the objects given.</summary>
		public void SelectRowsForObjects(object[] vObjects, bool fExtendSelection)
		{
			var aIndexes = new NSMutableIndexSet();
			ModelObject[] vItems = GetItems();
			foreach (object aObject in vObjects ?? new object[0])
			{
				// Array.IndexOf matches with Equals and takes the first matching row only.
				int nIndex = Array.IndexOf(vItems, aObject);
				if (nIndex >= 0)
				{
					aIndexes.Add((nuint)nIndex);
				}
			}
			SelectRows(aIndexes, fExtendSelection);
		}

		/// <summary>Scrolls the row of the object into view.</summary>
		public void ScrollToRowForObject(object aObject)
		{
			int nIndex = Array.IndexOf(GetItems(), aObject);
			if (nIndex >= 0)
			{
				ScrollRowToVisible(nIndex);
			}
		}

		internal void RaiseSelectionChanged()
		{
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>The context menu of the selected rows (the source's), or an empty menu.</summary>
		public override NSMenu MenuForEvent(NSEvent theEvent)
		{
			base.MenuForEvent(theEvent);
			ContextMenu aModelMenu = m_aTableSource.GetContextMenu();
			if (aModelMenu == null)
			{
				return new NSMenu();
			}
			if (ClickedRow >= 0 && !IsRowSelected(ClickedRow))
			{
				SelectRow(ClickedRow, false);	// a right click on a row not selected acts on that row
			}
			// The enabled state is computed after any click-selection above, so it reflects the
			// row that was right-clicked.
			aModelMenu.RefreshEnabledState(GetSelectedModelObjects());
			var aMacMenu = new ModelContextMenuMac(aModelMenu, GetSelectedModelObjects);
			// The handler is removed before it is added, so a menu instance that the source reuses
			// gets it only once.
			aModelMenu.Activated -= ModelMenu_Activated;
			aModelMenu.Activated += ModelMenu_Activated;
			return aMacMenu.Menu;
		}

		private void ModelMenu_Activated(object sender, ContextMenu.ActivatedArgs e)
		{
			var vObjects = new ModelObjectList();
			// Selected objects that are not ModelObjects are dropped.
			foreach (object aObject in e.SelectedObjects)
			{
				if (aObject is ModelObject aModelObject)
				{
					vObjects.Add(aModelObject);
				}
			}
			m_aTableSource.ContextMenuActivated(e.MenuItem, vObjects);
		}

		private void ModelTableView_DoubleClick(object sender, EventArgs e)
		{
			if (SelectedRow >= 0)
			{
				m_aTableSource.DoubleClick(this);
			}
		}

		/// <summary>Return opens the selected row, Space, arrows, + / - and digits go to the source; up/down move the selection.</summary>
		public override void KeyDown(NSEvent theEvent)
		{
			// Cases that return stop base.KeyDown from running as well. Left and Right fall
			// through to the checks below when the source does not handle them.
			switch (theEvent.KeyCode)
			{
			case 36: // Return
			case 76: // Enter
				if (SelectedRow >= 0)
				{
					m_aTableSource.DoubleClick(this);
				}
				return;
			case 49: // Space
				m_aTableSource.SpaceBarPressed(this);
				return;
			case 123: // Left
				if (m_aTableSource.LeftArrowPressed())
				{
					return;
				}
				break;
			case 124: // Right
				if (m_aTableSource.RightArrowPressed())
				{
					return;
				}
				break;
			case 125: // Down
				// With no selection (-1), Down selects row 0; on the last row nothing changes.
				if (SelectedRow < RowCount - 1)
				{
					SelectRow(SelectedRow + 1, false);
				}
				return;
			case 126: // Up
				if (SelectedRow > 0)
				{
					SelectRow(SelectedRow - 1, false);
				}
				return;
			}
			string sChars = theEvent.Characters ?? string.Empty;
			if (sChars == "+" && m_aTableSource.PlusPressed())
			{
				return;
			}
			if (sChars == "-" && m_aTableSource.MinusPressed())
			{
				return;
			}
			if (m_aTableSource.PerformNumKey(theEvent.KeyCode))
			{
				return;
			}
			base.KeyDown(theEvent);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The handler is detached so the released table no longer points back at its own
				// method.
				DoubleClick -= ModelTableView_DoubleClick;
			}
			base.Dispose(disposing);
		}
	}
}
