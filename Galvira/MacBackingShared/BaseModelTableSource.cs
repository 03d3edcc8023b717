using System;
using System.Collections.Generic;
using System.Globalization;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	/// <summary>
	/// The table source of a model list: the table asks it for the row count, the cells and the row heights;
	/// the rows are the view's objects (each subclass caches its view's GetObjects()), a cell is the object's
	/// GetTableValue(column) (or what the subclass makes of it: a button, an icon).
	/// </summary>
	public abstract class BaseModelTableSource : NSTableViewSource
	{
		/// <summary>Height of one text line of a row.</summary>
		public const int TEXTLINEHEIGHT = 17;

		private IModelObjectView m_aModelObjectView;
		private ModelTableView m_aTable;
		private Payments m_aPayments;

		/// <summary>Creates the source of the rows of a model view.</summary>
		protected BaseModelTableSource(IModelObjectView aModelObjectView)
		{
			m_aModelObjectView = aModelObjectView;
		}

		/// <summary>The model view whose objects are the rows.</summary>
		public IModelObjectView ModelObjectView
		{
			get { return m_aModelObjectView; }
		}

		/// <summary>The table showing the rows (set when the table takes this source).</summary>
		public ModelTableView Table
		{
			get { return m_aTable; }
			internal set { m_aTable = value; }
		}

		/// <summary>The table showing the rows.</summary>
		public ModelTableView TableView
		{
			get { return m_aTable; }
		}

		/// <summary>The forms of the banking window (show or edit the row objects).</summary>
		public Payments Payments
		{
			get
			{
				// Created lazily on first read. The host is read at that moment, so FormHost must
				// already give the right window.
				if (m_aPayments == null)
				{
					m_aPayments = new Payments(FormHost);
				}
				return m_aPayments;
			}
		}

		/// <summary>The window hosting the forms this source opens.</summary>
		public virtual IBankingFormHost FormHost
		{
			// Default host is the shared banking main window. Subclasses that open forms in
			// another window override this.
			get { return BankingMainWindowController.Shared; }
		}

		/*
		 * What a list's source tells its table.
		 */

		/// <summary>Height of a row in text lines.</summary>
		public virtual int RowHeightInTextLines() { return 1; }

		/// <summary>Reads the view's objects again (after the view changed).</summary>
		public virtual void ReloadCache() { }

		/// <summary>The column the rows are sorted by (null: the view's order).</summary>
		public virtual string GetTableSortedColumnIdentifer() { return null; }

		/// <summary>True when the user may resize the column.</summary>
		public virtual bool CanUserResizeColumn(string sColumnIdentifier) { return true; }

		/// <summary>True when the column takes the width the window gives the table.</summary>
		public virtual bool CanWindowResizeColumn(string sColumnIdentifier) { return false; }

		/// <summary>True when the column sorts ascending first.</summary>
		public virtual bool IsColumnDefaultAscending(string sColumnIdentifier) { return true; }

		/// <summary>Where the table scrolls to when shown.</summary>
		public virtual TableScrollPosition GetScrollPosition() { return default(TableScrollPosition); }

		/// <summary>The column whose values the status line sums up (e.g. "Value").</summary>
		public virtual string GetStatusValueColumnTag() { return null; }

		/// <summary>The object of a row.</summary>
		public abstract ModelObject GetObject(int nRow);

		/// <summary>The objects of all rows.</summary>
		public virtual ModelObject[] GetAllObjects()
		{
			// Builds the array from the row count and GetObject, so it matches the rows as the
			// table sees them. With zero rows it returns an empty array, not null.
			int nCount = GetRowCount();
			ModelObject[] vObjects = new ModelObject[nCount];
			for (int i = 0; i < nCount; i++)
			{
				vObjects[i] = GetObject(i);
			}
			return vObjects;
		}

		/// <summary>The number of rows.</summary>
		public abstract int GetRowCount();

		/// <summary>The value of a cell: the row object's table value of the column.</summary>
		public virtual object GetValue(ModelTableView aTableView, string sColumnIdentifier, int nRow)
		{
			ModelObject aObject = GetObject(nRow);
			// A row without an object gives an empty cell (null) instead of throwing.
			return aObject == null ? null : aObject.GetTableValue(sColumnIdentifier);
		}

		/// <summary>A row was double-clicked (or Return pressed).</summary>
		public virtual void DoubleClick(ModelTableView aTableView) { }

		/// <summary>Space was pressed on the table.</summary>
		public virtual void SpaceBarPressed(ModelTableView aTableView) { }

		/// <summary>Left arrow; true when handled.</summary>
		public virtual bool LeftArrowPressed() { return false; }

		/// <summary>Right arrow; true when handled.</summary>
		public virtual bool RightArrowPressed() { return false; }

		/// <summary>Plus key; true when handled.</summary>
		public virtual bool PlusPressed() { return false; }

		/// <summary>Minus key; true when handled.</summary>
		public virtual bool MinusPressed() { return false; }

		/// <summary>A digit key (virtual key code); true when handled.</summary>
		internal virtual bool PerformNumKey(ushort nKeyCode) { return false; }

		/// <summary>Background colour of a row (null: the table's).</summary>
		public virtual NSColor GetRowColor(NSTableView aTableView, nint nRow) { return null; }

		/// <summary>The context menu of the rows (null: none).</summary>
		public virtual ContextMenu GetContextMenu() { return null; }

		/// <summary>An item of the context menu was chosen for the selected objects.</summary>
		protected virtual void OnContextMenu_Activated(ContextMenuItem aMenuItem, ModelObjectList vSelectedObjects) { }

		internal void ContextMenuActivated(ContextMenuItem aMenuItem, ModelObjectList vSelectedObjects)
		{
			// Lets the table's context menu reach the protected handler that subclasses override.
			OnContextMenu_Activated(aMenuItem, vSelectedObjects);
		}

		/// <summary>The category button of a row was clicked: opens the form of the (first) object, where its category is chosen.</summary>
		protected void SelectCategory(NSView aSender, ModelObjectList vObjects)
		{
			// Null or empty selections are ignored. Only the first object is used; the rest of the
			// list is not.
			if (vObjects == null || vObjects.Count < 1)
			{
				return;
			}
			ModelObject aObject = vObjects[0];
			// Payments open in their own editor. Any other object opens its form through the
			// context menu in OK/Cancel edit mode.
			if (aObject is Paymt aPaymt)
			{
				Payments.EditPaymt(aPaymt);
			}
			else
			{
				ModelListContextMenu.Show(Payments, aObject, Galvira.Forms.FormMode.EditOkCancel);
			}
		}

		/*
		 * The table's questions (NSTableViewSource).
		 */

		public override nint GetRowCount(NSTableView tableView)
		{
			return GetRowCount();
		}

		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			// Line counts below 1 are treated as 1, plus 4 points of padding. For example, 1 line
			// gives 17 + 4 = 21 and 3 lines give 51 + 4 = 55.
			return (TEXTLINEHEIGHT * Math.Max(1, RowHeightInTextLines())) + 4;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			string sColumn = tableColumn == null ? null : tableColumn.Identifier;
			object oValue = GetValue(m_aTable, sColumn, (int)row);
			// Views and images skip text formatting so CreateCellView can show them as they are.
			// Everything else is turned into text first.
			if (oValue is NSView || oValue is NSImage || oValue is ModelTableViewImage)
			{
				return CreateCellView(oValue, tableColumn);
			}
			return CreateCellView(_FormatCell(sColumn, (int)row, oValue), tableColumn);
		}

		public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			string sColumn = tableColumn == null ? null : tableColumn.Identifier;
			string sText = _FormatCell(sColumn, (int)row, GetValue(m_aTable, sColumn, (int)row));
			return sText == null ? null : new NSString(sText);
		}

		/// <summary>The text of a cell: the object's own formatting of the column (its layout's column info), else FormatValue.</summary>
		private string _FormatCell(string sColumn, int nRow, object oValue)
		{
			// Null and strings pass through without looking up the layout or the row object.
			if (oValue == null || oValue is string)
			{
				return (string)oValue;
			}
			TableLayout aLayout = m_aTable == null ? null : m_aTable.TableLayout;
			TableColumn aColumn = (aLayout == null || sColumn == null) ? null : aLayout.FindColumn(sColumn);
			// A row at or past the current row count has no object. This avoids asking GetObject
			// for a row that no longer exists.
			ModelObject aObject = nRow < GetRowCount() ? GetObject(nRow) : null;
			if (aColumn != null && aColumn.ColumnInfo != null && aObject != null)
			{
				// The object's own formatting for the column wins. If it returns null, the generic
				// FormatValue is used.
				string sText = aObject.FormatTableValue(aColumn.ColumnInfo, oValue);
				if (sText != null)
				{
					return sText;
				}
			}
			return FormatValue(oValue);
		}

		public override NSTableRowView GetRowView(NSTableView tableView, nint row)
		{
			NSColor aColor = GetRowColor(tableView, row);
			if (aColor == null)
			{
				// Null makes the table fall back to its default row view.
				return null;
			}
			return new NSTableRowView() { BackgroundColor = aColor };
		}

		public override void SelectionDidChange(NSNotification notification)
		{
			// Nothing is raised until a table has taken this source and set Table.
			if (m_aTable != null)
			{
				m_aTable.RaiseSelectionChanged();
			}
		}

		/// <summary>The cell view of a value: a view as it is, an icon as an image view, anything else as a text.</summary>
		protected virtual NSView CreateCellView(object oValue, NSTableColumn aColumn)
		{
			// Without a column the cell is 100 points wide. The height is always one text line,
			// whatever the row height.
			nfloat nWidth = aColumn == null ? 100 : aColumn.Width;
			nfloat nHeight = TEXTLINEHEIGHT;
			if (oValue is NSView aView)
			{
				return aView;
			}
			if (oValue is ModelTableViewImage aTableImage)
			{
				var aImageView = new NSImageView(new CGRect(0, 0, nWidth, nHeight));
				aImageView.Image = aTableImage.Image;
				aImageView.ToolTip = aTableImage.ToolTip ?? string.Empty;
				return aImageView;
			}
			if (oValue is NSImage aImage)
			{
				var aImageView = new NSImageView(new CGRect(0, 0, nWidth, nHeight));
				aImageView.Image = aImage;
				return aImageView;
			}
			NSTextField aLabel = NSTextField.CreateLabel(FormatValue(oValue) ?? string.Empty);
			aLabel.Frame = new CGRect(0, 0, nWidth, nHeight);
			aLabel.LineBreakMode = NSLineBreakMode.TruncatingTail;
			// Numeric values are right-aligned. This only applies when the value reaches here
			// unformatted; a string is not a number here.
			if (oValue is decimal || oValue is double || oValue is int || oValue is long)
			{
				aLabel.Alignment = NSTextAlignment.Right;
			}
			return aLabel;
		}

		/// <summary>The text of a cell value (amounts with two decimals, dates as short dates).</summary>
		public static string FormatValue(object oValue)
		{
			// Order matters. decimal and double must be matched before IFormattable to get two
			// decimals, and NSObject before IFormattable to use its Description.
			switch (oValue)
			{
			case null:
				return null;
			case string s:
				return s;
			case decimal d:
				// "N2" uses the current culture's group separator. For example, 1234.5 shows as
				// "1,234.50" in an English culture.
				return d.ToString("N2", CultureInfo.CurrentCulture);
			case double f:
				return f.ToString("N2", CultureInfo.CurrentCulture);
			case DateTime t:
				// DateTime.MinValue means "no date" and shows empty. Midnight shows the date only;
				// any other time shows the short date and short time.
				return t == DateTime.MinValue ? string.Empty : (t.TimeOfDay == TimeSpan.Zero ? t.ToShortDateString() : t.ToString("g", CultureInfo.CurrentCulture));
			case bool b:
				// False shows an empty cell rather than a mark.
				return b ? "✓" : string.Empty;
			case NSObject ns:
				return ns.Description;
			case IFormattable aFormattable:
				return aFormattable.ToString(null, CultureInfo.CurrentCulture);
			default:
				return oValue.ToString();
			}
		}
	}
}
