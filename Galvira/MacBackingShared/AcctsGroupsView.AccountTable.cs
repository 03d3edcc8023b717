/*
 * Builds the account and group table with four columns, whose identifiers are TableColumn names. A
 * TableSource supplies the rows and a TableDelegate supplies the cell views and paints the
 * selection. Selection changes, and the context menu's Settings, New group and Delete items, are
 * raised again as this table's own events for the containing view to handle. Moving a row up or
 * down goes through the data source, which changes the model. The snapshot and the table are then
 * reloaded, and the moved item is selected again by finding its new row.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;

using Foundation;
using AppKit;

using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public partial class AcctsGroupsView
	{
		public class AccountTable : NSTableView
		{
			// attrs
			public enum TableColumn
			{
				Checkbox,
				Name,
				Visible,
				/// <summary>
				/// Sync's value is 3, which equals the Sync column's index in the order the
				/// constructor adds columns (Name 0, Visible 1, AddToBalance 2, Sync 3). The
				/// containing view indexes TableColumns() with this value.
				/// </summary>
				Sync,
				AddToBalance
			}

			/// <summary>
			/// Width shared by the three flag columns. The containing view also uses it to place
			/// and space its toggle buttons above those columns.
			/// </summary>
			public const int PROPERTYWIDTH = 76;

			// members
			private MenuForEventDelegate m_aMenuForEventProvider;
			/// <summary>
			/// Built once in the constructor and reused; its item states are worked out again on
			/// each right click.
			/// </summary>
			private NSMenu m_aMenu;
			private NSMenuItem m_aMenuItemNewGroup, m_aMenuItemDelete, m_aMenuItemSettings;

			// pasteboard type for dragged rows
			public const string PASTEID = @"Galvira.AccountsTable";

			// events
			public event EventHandler SelectionChanged, DeleteSelected, NewGroup, ShowProperties;

			// ctor
			public AccountTable(CGRect aFrame) : base(aFrame)
			{
				// Only the name column follows the table's width. The flag columns keep
				// PROPERTYWIDTH, and user column resizing is switched off below.
				var aNameColumn = new NSTableColumn(TableColumn.Name.ToString());
				aNameColumn.HeaderCell.Title = Txt.Get(TXT.AcctsGroupsView_ColAcctName);
				aNameColumn.ResizingMask = NSTableColumnResizing.Autoresizing | NSTableColumnResizing.UserResizingMask;
				aNameColumn.HeaderCell.Alignment = NSTextAlignment.Center;
				AddColumn(aNameColumn);

				var aVisible = new NSTableColumn(TableColumn.Visible.ToString());
				aVisible.Width = PROPERTYWIDTH;
				aVisible.HeaderCell.Title = Txt.Get(TXT.AcctsGroupsView_ColVisible);
				aVisible.HeaderCell.Alignment = NSTextAlignment.Center;
				aVisible.ResizingMask = NSTableColumnResizing.UserResizingMask;
				AddColumn(aVisible);

				var aAddToBalance = new NSTableColumn(TableColumn.AddToBalance.ToString());
				aAddToBalance.Width = PROPERTYWIDTH;
				aAddToBalance.HeaderCell.Title = Txt.Get(TXT.AcctsGroupsView_ColAddToBalance);
				aAddToBalance.HeaderCell.Alignment = NSTextAlignment.Center;
				aAddToBalance.ResizingMask = NSTableColumnResizing.UserResizingMask;
				AddColumn(aAddToBalance);

				var aSync = new NSTableColumn(TableColumn.Sync.ToString());
				aSync.Width = PROPERTYWIDTH;
				aSync.HeaderCell.Title = Txt.Get(TXT.AcctsGroupsView_ColSync);
				aSync.HeaderCell.Alignment = NSTextAlignment.Center;
				aSync.ResizingMask = NSTableColumnResizing.UserResizingMask;
				AddColumn(aSync);

				DataSource = new TableSource();
				var aTableDelegate = new TableDelegate();
				Delegate = aTableDelegate;
				AllowsMultipleSelection = true;
				// There is no native highlight; TableDelegate paints the background of selected
				// rows itself.
				SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
				AllowsColumnReordering = false;
				AllowsColumnResizing = false;

				// The delegate's event is raised again, with this table as sender, in
				// OnSelectionChanged.
				aTableDelegate.SelectionChanged += OnSelectionChanged;

				// dragging
				RegisterForDraggedTypes(new string[] {PASTEID});

				// create menu
				m_aMenu = CreateMenu();
				// While a provider is set, MenuForEvent returns the provider's menu instead of the
				// native one.
				MenuForEventProvider = _GetMenuEvent;
			}

			internal MenuForEventDelegate MenuForEventProvider { set { m_aMenuForEventProvider = value; } }

			/// <summary>
			/// Works out item states from the current selection, which MenuForEvent has already
			/// adjusted for the clicked row. Settings needs exactly one selected row. New group
			/// needs every selected row to be an account not yet in a group, so two ungrouped
			/// accounts enable it, while one grouped account or any group row disables it.
			/// </summary>
			private NSMenu _GetMenuEvent(NSEvent aEvent)
			{
				m_aMenuItemNewGroup.Enabled = false;
				m_aMenuItemSettings.Enabled = false;

				if (SelectedRowCount > 0)
				{
					var vSelected = GetSelectedAcctChoices();
					m_aMenuItemSettings.Enabled = vSelected.Count == 1;
					m_aMenuItemDelete.Enabled = vSelected.Count > 0;
					// can only put an account into a group
					bool fAllowNewGroup = true;
					foreach (var aIte in vSelected)
					{
						var aAcc = aIte as Acct;
						if (aAcc == null)
						{
							fAllowNewGroup = false;
							break;
						}
						if (aAcc.Group != null)
						{
							fAllowNewGroup = false;
							break;
						}
					}
					m_aMenuItemNewGroup.Enabled = fAllowNewGroup;
				}
				return m_aMenu;
			}

			private void _PrepareRightClick(NSEvent aEvent)
			{

				// point in view coordinate system
				if (aEvent == null)
					return;

				// The window location is converted to this view's coordinates; GetRow gives -1
				// when no row lies under the point.
				CGPoint aPoint = ConvertPointFromView(aEvent.LocationInWindow, null);
				nint nRow = GetRow(aPoint);

				// click outside of the rows clears the selection
				if (nRow < 0 || nRow >= RowCount)
				{
					DeselectAll(this);
					return;
				}

				// add row to selection while shift is pressed
				var fMultiSelect = AllowsMultipleSelection && (aEvent.ModifierFlags & NSEventModifierMask.ShiftKeyMask) != 0;

				// multiselect
				if (fMultiSelect)
				{
					// Shift-click adds the row to the existing selection and keeps the rest.
					SelectRow(nRow, fMultiSelect);
					return;
				}

				// if not in selection, set selection - else all selected items will get context
				if (!SelectedRows.Contains((nuint)nRow))
					SelectRow(nRow, fMultiSelect);
			}

			// show context menu?
			public override NSMenu MenuForEvent(NSEvent aEvent)
			{
				// native impl
				NSMenu aMenu = null;
				// The selection must be adjusted before the menu is built, so that the provider
				// sees the rows the menu will act on.
				_PrepareRightClick(aEvent);
				aMenu = base.MenuForEvent(aEvent);

				// custom provider
				if (m_aMenuForEventProvider != null)
				{
					aMenu = m_aMenuForEventProvider(aEvent);
				}

				return aMenu;
			}


			private NSMenu CreateMenu()
			{
				// create context menu
				m_aMenu = new NSMenu();
				// With auto-enabling off, AppKit keeps the Enabled values set in _GetMenuEvent
				// instead of validating the items itself.
				m_aMenu.AutoEnablesItems = false;
				m_aMenuItemDelete = new NSMenuItem(Txt.Get(TXT.AcctsGroupsView_ContextMenuDelete), OnDelete);
				m_aMenuItemSettings = new NSMenuItem(Txt.Get(TXT.AcctsGroupsView_ContextMenuSettings), OnSettingsShow);
				m_aMenuItemNewGroup = new NSMenuItem(Txt.Get(TXT.AcctsGroupsView_ContextMenuAddGroup), OnNewGroup);

				m_aMenu.AddItem(m_aMenuItemSettings);
				m_aMenu.AddItem(m_aMenuItemNewGroup);
				m_aMenu.AddItem(NSMenuItem.SeparatorItem);
				m_aMenu.AddItem(m_aMenuItemDelete);

				return m_aMenu;
			}


			// Context Menu Handler / bubble up
			private void OnDelete(object sender, EventArgs args)
			{
				if (DeleteSelected != null) DeleteSelected(this, EventArgs.Empty);
			}

			private void OnSettingsShow(object sender, EventArgs args)
			{
				if (ShowProperties != null) ShowProperties(this, EventArgs.Empty);
			}

			private void OnNewGroup(object sender, EventArgs args)
			{
				if (NewGroup != null) NewGroup(this, EventArgs.Empty);
			}

			private void OnSelectionChanged(object obj, EventArgs e)
			{
				if (SelectionChanged != null)
				{
					SelectionChanged(this, EventArgs.Empty);
				}
			}

			public void ReloadSource()
			{
				// Rebuilds only the row snapshot; callers still need ReloadData to redraw the
				// table.
				DataSource.ReloadSource();
			}

			public Acct GetSelectedAcct()
			{
				return GetSelectedAcctChoice() as Acct;
			}

			public List<Acct> GetSelectedAccts()
			{
				// Group rows and other non-account rows are skipped, so the list can be shorter
				// than the selection. It is empty when nothing is selected.
				var vRet = new List<Acct>();
				if (SelectedRowCount < 1) return vRet;

				foreach (var aIndexi in SelectedRows)
				{
					var i = (int)aIndexi;
					var aAcct = DataSource.GetAcctChoice(i) as Acct;
					if (aAcct != null)
					{
						vRet.Add(aAcct);
					}
				}
				return vRet;
			}

			public List<AcctChoice> GetSelectedAcctChoices()
			{
				// One entry per selected row in index order, whatever the row's type.
				var vRet = new List<AcctChoice>();
				if (SelectedRowCount < 1) return vRet;

				foreach (var aIndexi in SelectedRows)
				{
					var i = (int)aIndexi;
					var aAcctChoice = DataSource.GetAcctChoice(i);
					vRet.Add(aAcctChoice);
				}
				return vRet;
			}

			public void SelectAcctChoices(List<AcctChoice> vChoices)
			{
				// Choices not found in the rebuilt snapshot (row -1) are dropped. The result
				// replaces the selection rather than extending it.
				var aSet = new NSMutableIndexSet();
				foreach (var aAcctChoice in vChoices)
				{
					int row = DataSource.RowForAcctChoice(aAcctChoice);
					if (row >= 0)
						aSet.Add(new NSIndexSet((nuint)row));
				}
				SelectRows(aSet, false);
			}

			public AcctChoice GetSelectedAcctChoice()
			{
				// Returns null for zero or several selected rows, which turns the single-item
				// operations here and in the containing view into no-ops.
				if (SelectedRowCount != 1) return null;
				var nRow = (int)SelectedRow;
				return DataSource.GetAcctChoice(nRow);
			}

			public void MoveSelectedUp()
			{
				// An account's target is the row just above it, so selected row 3 gives 2. A
				// group's target is the row of the nearest group above it, which the data source
				// turns into that group's Position.
				if (!CanSelectedRowMoveUp()) return;
				var aSelected = GetSelectedAcctChoice();
				int nGroupIndex = -1;
				// account
				if (aSelected.ChoiceType == AcctChoiceType.Account)
				{
					nGroupIndex = (int)SelectedRow - 1;
				}

				if (aSelected.ChoiceType == AcctChoiceType.Group)
				{
					var aGrp = (AcctGroup)aSelected;
					if (aGrp.Position == 0) return;
					DataSource.GetPreviousGroup(aGrp, out nGroupIndex);
				}
				DataSource.MoveSource((int)SelectedRow, nGroupIndex);
				DataSource.ReloadSource();
				ReloadData();
				// Row indexes change after the move, so the moved choice is found again in the
				// fresh snapshot before it is reselected.
				var i = DataSource.RowForAcctChoice(aSelected);
				SelectRow(i, false);
			}

			public bool CanSelectedRowMoveUp()
			{
				// This check covers both no selection (-1) and the first row. A group at Position
				// 0 cannot move up either.
				if (SelectedRow < 1)
					return false;
				var aSelected = GetSelectedAcctChoice(); 
				if (aSelected == null)
					return false;
				if (aSelected.ChoiceType == AcctChoiceType.Group && ((AcctGroup)aSelected).Position == 0)
					return false;

				return true;
			}



			public void MoveSelectedDown()
			{
				if (!CanSelectedRowMoveDown()) return;

				var aSelected = GetSelectedAcctChoice();
				int nGroupIndex = -1;
				// account
				if (aSelected.ChoiceType == AcctChoiceType.Account)
				{
					// An account's target is the row just below it; a group's target is the row of
					// the next group.
					nGroupIndex = (int)SelectedRow + 1;
				}

				if (aSelected.ChoiceType == AcctChoiceType.Group)
				{
					var aGrp = (AcctGroup)aSelected;
					DataSource.GetNextGroup(aGrp, out nGroupIndex);
				}
				DataSource.MoveSource((int)SelectedRow, nGroupIndex);
				DataSource.ReloadSource();
				ReloadData();
				var i = DataSource.RowForAcctChoice(aSelected);
				SelectRow(i, false);
			}

			public bool CanSelectedRowMoveDown()
			{
				// Returns false with no selection or on the last row. A group also needs a group
				// row somewhere below it.
				if (SelectedRow < 0 || SelectedRow >= RowCount - 1)
					return false;
				var aSelected = GetSelectedAcctChoice();
				if (aSelected == null)
					return false;
				if (aSelected.ChoiceType == AcctChoiceType.Group)
				{
					var aGrp = (AcctGroup)aSelected;
					DataSource.GetNextGroup(aGrp, out int nRow);
					if (nRow == -1)
						return false;
				}

				return true;
			}

			/// <summary>
			/// Hides the base property to expose the TableSource API; the getter assumes the
			/// assigned data source is a TableSource.
			/// </summary>
			public new TableSource DataSource
			{
				get { return (TableSource)base.DataSource; }
				set { base.DataSource = value; }
			}
		}
	}
}
