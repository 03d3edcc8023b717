/*
 * Drives an account statement table. Entries are cached from the statement view, and each cell is
 * built from one entry: a plain value, a helper icon, a button for the category, category-icon,
 * flag and chevron columns, or a dash view for split rows. Flag and read-status changes made
 * through the popover, the context menu and the space bar go through BeginUpdate and EndUpdate on
 * each entry, while the number keys set Flag directly. The context menu is built once and cached,
 * each item is enabled by a test on the selection, and OnContextMenu_Activated dispatches on the
 * item ID. Space marks the selection read and moves a single selection down one row, and the left
 * and right arrows collapse or expand a selected batch master.
 */
using System;
using System.Linq;
using AppKit;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared {
    internal class ModelStatementTableSource : BaseModelTableSource, IContextMenuTableActions {
        /// <summary>
        /// May be null; ReloadCache then produces an empty cache, so the table shows no rows.
        /// </summary>
        private AcctStmtView m_aAcctStmtView;

        /// <summary>
        /// Row cache: entry n is row n, and its length is the row count.
        /// </summary>
        private AcctStmtEntry[] m_vAcctStmtEntrysCached;

        public ModelStatementTableSource(AcctStmtView aAcctStmtView)
            : base(aAcctStmtView) {
            m_aAcctStmtView = aAcctStmtView;
            ReloadCache();
        }

        public override int RowHeightInTextLines() {
            // Row height comes from a view setting rather than a fixed value.
            return ViewSettings.AcctStmtViewGridLines;
        }

        public override void ReloadCache() {
            if (m_aAcctStmtView == null) {
                // An empty array keeps GetRowCount at 0 and keeps the cache from being null.
                m_vAcctStmtEntrysCached = new AcctStmtEntry[0];
                return;
            }

            m_vAcctStmtEntrysCached = m_aAcctStmtView.GetObjects();
        }

        public override bool CanUserResizeColumn(string sColumnIdentifier) {
            // The three icon columns keep a fixed width.
            if (sColumnIdentifier == "FlagIcon" || sColumnIdentifier == "SplitIcon" || sColumnIdentifier == "CategoryIcon") {
                return false;
            }

            return true;
        }

        public override ModelObject GetObject(int nRow) {
            return m_vAcctStmtEntrysCached[nRow];
        }

        public override ModelObject[] GetAllObjects() {
            return m_vAcctStmtEntrysCached;
        }

        public override object GetValue(ModelTableView aTableView, string sColumnIdentifier, int fRow) {
            // Goes through GetObject, so the same cache indexing applies; the cast expects the
            // cache to hold only statement entries.
            AcctStmtEntry aStmtEntry = (AcctStmtEntry)(GetObject(fRow));

            // The helper's icon test comes first, so the "CategoryIcon", "FlagIcon" and
            // "SplitIcon" branches below are reached only for identifiers it does not claim.
            if (TableCellHelpers.IsIcon(sColumnIdentifier)) {
                return TableCellHelpers.GetIcon(sColumnIdentifier, aStmtEntry);
            }

            if (sColumnIdentifier == "CategoryIcon") {
                string sCategoryIconName = aStmtEntry.GetUserCategoryIconName();
                NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(sCategoryIconName, aStmtEntry.GetUserCategoryToolTip());
                aCatgoryIconButton.Activated += (sender, e) => {
                    aTableView.SelectRow(fRow, false);
                    SelectCategory(aCatgoryIconButton, new ModelObjectList { aStmtEntry });
                };
                return aCatgoryIconButton;
            }

            if (sColumnIdentifier == "FlagIcon") {
                // The cell uses the large flag image, and the tooltip falls back to an empty
                // string when no description comes back.
                NSImage aFlag = FlagColor.GetFlag(aStmtEntry.Flag, fSmall: false);
                NSButton aFlagIconButton = TableCellHelpers.GetImageButton(aFlag);
                aFlagIconButton.ToolTip = AcctStmtEntryFlagConverter.GetDescription(aStmtEntry.Model, aStmtEntry.Flag) ?? string.Empty;
                // A click pops up the colour menu anchored at this button; it does not change the
                // row selection.
                aFlagIconButton.Activated += (e, o) => {
                    ShowSelectColorFlagPopover(aFlagIconButton, aStmtEntry);
                };
                return aFlagIconButton;
            }

            if (sColumnIdentifier == "Category") {
                var sCategoryName = Categories.FormatCategoryForGrid((string)aStmtEntry.GetTableValue(sColumnIdentifier));
                var aButton = TableCellHelpers.GetTableCategoryButton(sCategoryName);
                // The tooltip shows the raw user category, while the button text is the
                // grid-formatted name.
                aButton.ToolTip = aStmtEntry.UserCategory;
                aButton.Clicked += (sender, e) => {
                    aTableView.SelectRow(fRow, false);
                    SelectCategory(aButton, new ModelObjectList { aStmtEntry });
                };

                return aButton;
            }

            if (sColumnIdentifier == "Chevron") {
                // Don't know why, but unboxing there seems to be a delay till the grid properly refreshes, so going for this approach
                ModelChevronType aChevronType = default;
                // A null table value leaves the chevron type at its default; otherwise the boxed
                // value is cast.
                object oTableValue = aStmtEntry.GetTableValue(sColumnIdentifier);
                if (oTableValue != null) {
                    aChevronType = (ModelChevronType)oTableValue;
                }

                NSButton aChevronButton = TableCellHelpers.GetChevronButton(aChevronType);
                // The button's image comes from the table value, but whether it gets a handler
                // depends on the entry's ChevronType property. A null button or noChevron falls
                // through to the split check and, failing that, to GetTableValue.
                if (aChevronButton != null && aStmtEntry.ChevronType != ModelChevronType.noChevron) {
                    // Unlike the arrow keys, this handler does not test IsBatchMaster, so any
                    // entry with a chevron toggles; the row is selected first, then the expanded
                    // state is flipped.
                    aChevronButton.Activated += (object sender, System.EventArgs e) => {
                            if (aStmtEntry != null) {
                                if (aStmtEntry.IsBatchExpanded) {
                                    if (aTableView.SelectedRow != fRow) {
                                        aTableView.SelectRow(fRow, false);
                                    }
                                    aStmtEntry.Expand(false);
                                } else {
                                    if (aTableView.SelectedRow != fRow) {
                                        aTableView.SelectRow(fRow, false);
                                    }
                                    aStmtEntry.Expand(true);
                                }
                            }
                        };
                    return aChevronButton;
                }
            }

            if (sColumnIdentifier == "SplitIcon") {
                // An undetermined split gives an empty cell.
                if (aStmtEntry.Split == AcctStmtEntrySplit.Undetermined) {
                    return null;
                }

                // The view supplies this entry's split rendering flags, which the helper uses to
                // draw the dash view.
                AcctStmtEntrySplit nSplitFlags = m_aAcctStmtView.GetSplitRenderingFlags(aStmtEntry);
                NSView aDashView = TableCellHelpers.GetSplitDashView(aStmtEntry, nSplitFlags);

                object oValue = aStmtEntry.GetTableValue(sColumnIdentifier);
                // FindColumn's result is dereferenced, so a "SplitIcon" cell needs that column to
                // be present in the view's layout.
                TableColumnInfo aColumnInfo = TableView.TableLayout.FindColumn(sColumnIdentifier).ColumnInfo;
                // The tooltip is the formatted split value, or an empty string when the value is
                // null.
                var sToolTip = oValue != null ? aStmtEntry.FormatTableValue(aColumnInfo, oValue) : null;
                aDashView.ToolTip = sToolTip ?? string.Empty;
                return aDashView;
            }

            return aStmtEntry.GetTableValue(sColumnIdentifier);
        }

        public override int GetRowCount() {
            return m_vAcctStmtEntrysCached.Length;
        }

        public override string GetStatusValueColumnTag() {
            return "Value";
        }

        public override void DoubleClick(ModelTableView aTableView) {
            // Opens the show form for the first selected object cast to Paymt.
            Paymt aPaymt = aTableView.GetFirstSelectedObject() as Paymt;
            Payments.ShowPaymt(aPaymt);
        }

        public override void SpaceBarPressed(ModelTableView aTable) {
            // Marks every selected entry read first, then, when exactly one row is selected, moves
            // the selection down one row.
            _SelectedItemsMarkAsRead(aTable);

            if (aTable.SelectedRowCount == 1) {
                nint nFirstSelectedRow = aTable.SelectedRow;
                // Stops at the last row: with 10 rows, row 9 selected fails 9 < 9 and stays put,
                // while row 3 moves to row 4.
                if (nFirstSelectedRow >= 0 && nFirstSelectedRow < aTable.RowCount - 1) {
                    aTable.SelectRow(nFirstSelectedRow + 1, false);
                }                
            }

        }

        public override bool LeftArrowPressed() {
            if (Table.SelectedRowCount == 1) {
                // The selected row indexes the cache directly, so the cache must match the table's
                // current rows.
                AcctStmtEntry aStmtEntry = m_vAcctStmtEntrysCached[Table.SelectedRow];
                // Collapses an expanded batch master and reports the key as handled; otherwise the
                // base class handles it.
                if (aStmtEntry != null && aStmtEntry.IsBatchMaster && aStmtEntry.IsBatchExpanded) {
                    aStmtEntry.Expand(false);
                    return true;
                }
            }
            return base.LeftArrowPressed();
        }

        public override bool RightArrowPressed() {
            if (Table.SelectedRowCount == 1) {
                AcctStmtEntry aStmtEntry = m_vAcctStmtEntrysCached[Table.SelectedRow];
                // The mirror case: a collapsed batch master is expanded.
                if (aStmtEntry != null && aStmtEntry.IsBatchMaster && !aStmtEntry.IsBatchExpanded) {
                    aStmtEntry.Expand(true);
                    return true;
                }

            }
            return base.RightArrowPressed();
        }

        // The rows' context menu: show, edit (category, flag; an offline account's entry fully), mark as read, a colour flag, delete an offline account's entry.
        private ContextMenu m_aContextMenu;
        public override ContextMenu GetContextMenu() {
            if (m_aContextMenu == null) {
                m_aContextMenu = new ContextMenu("ContextMenuStatement", FormHost);
                // fnOne enables an item for exactly one selected object and fnAny for one or more;
                // both tests receive the selection array.
                Func<object[], bool> fnOne = v => v.Length == 1, fnAny = v => v.Length > 0;
                m_aContextMenu.AddItem("Show", Txt.Get("ContextMenuStatement_Show"), fnOne);
                m_aContextMenu.AddItem("Edit", Txt.Get("ContextMenuStatement_Edit"), fnOne);
                m_aContextMenu.AddItem("Read", Txt.Get("ContextMenuStatement_MarkRead"), fnAny);
                // Adds one item per distinct flag value with the ID "Flag" plus the numeric value
                // (value 2 gives "Flag2"), which OnContextMenu_Activated parses back. Distinct
                // drops enum members that share a value.
                foreach (AcctStmtEntryFlag nFlag in Enum.GetValues<AcctStmtEntryFlag>().Distinct()) {
                    m_aContextMenu.AddItem("Flag" + (int)nFlag, Txt.Get("ColorFlagMenu_" + nFlag), fnAny);
                }
                // Delete is enabled only when every selected object is a statement entry whose
                // account is set and is not an online account.
                m_aContextMenu.AddItem("Delete", Txt.Get("ContextMenuStatement_Delete"), v => v.Length > 0 && v.All(o => o is AcctStmtEntry e && e.Acct != null && !e.Acct.IsOnlineAccount));
            }
            return m_aContextMenu;
        }

        protected override void OnContextMenu_Activated(ContextMenuItem aMenuItem, ModelObjectList vSelection) {
            // Show and Edit use the first selected object as a statement entry, or null when the
            // selection is empty or its first object is not an entry.
            AcctStmtEntry aFirst = vSelection.Count > 0 ? vSelection[0] as AcctStmtEntry : null;
            // IDs are compared in order, and the "Flag" prefix is checked last; Substring(4)
            // strips "Flag", so "Flag3" gives 3, which is cast back to a flag for every selected
            // entry. Delete runs only after the user confirms, and then deletes the whole
            // selection as an entry array.
            if (aMenuItem.ID == "Show") Payments.ShowPaymt(aFirst);
            else if (aMenuItem.ID == "Edit") Payments.EditPaymt(aFirst);
            else if (aMenuItem.ID == "Read") _MarkAsRead(vSelection);
            else if (aMenuItem.ID == "Delete") FormHost.ShowConfirm(Txt.Get("ContextMenuStatement_Delete"), Txt.Get("ContextMenuStatement_DeleteQuestion"), () => AcctStmtEntry.Delete(vSelection.ToTypedArray<AcctStmtEntry>()), null);
            else if (aMenuItem.ID.StartsWith("Flag")) foreach (AcctStmtEntry aEntry in vSelection) _SetFlagEntry(aEntry, (AcctStmtEntryFlag)int.Parse(aMenuItem.ID.Substring(4)));
        }

        private void _SelectedItemsMarkAsRead(ModelTableView aTable) {
            // Nothing selected means there is nothing to mark.
            if (aTable.SelectedRowCount < 1) {
                return;
            }

            var vSelection = aTable.GetSelectedModelObjects();
            _MarkAsRead(vSelection);
        }

        private void _SetFlagEntry(AcctStmtEntry aStmtEntry, AcctStmtEntryFlag nFlag) {
            // Flag and read status are set together between BeginUpdate and EndUpdate, so setting
            // a flag this way also marks the entry read.
            aStmtEntry.BeginUpdate();
            aStmtEntry.Flag = nFlag;
            aStmtEntry.ReadStatus = true;
            aStmtEntry.EndUpdate();
        }

        internal override bool PerformNumKey(ushort keyCode) {
            // Handling Colour flagging as well, such to change the colour flag to anything
            AcctStmtEntryFlag nFlag = (AcctStmtEntryFlag)(-1);
            switch (keyCode) {
                case MacGridsKeyboardHelpers.NUM_1:
                    nFlag = AcctStmtEntryFlag.Red;
                    break;
                case MacGridsKeyboardHelpers.NUM_2:
                    nFlag = AcctStmtEntryFlag.Orange;
                    break;
                case MacGridsKeyboardHelpers.NUM_3:
                    nFlag = AcctStmtEntryFlag.Yellow;
                    break;
                case MacGridsKeyboardHelpers.NUM_4:
                    nFlag = AcctStmtEntryFlag.Green;
                    break;
                case MacGridsKeyboardHelpers.NUM_5:
                    nFlag = AcctStmtEntryFlag.Blue;
                    break;
                case MacGridsKeyboardHelpers.NUM_6:
                    nFlag = AcctStmtEntryFlag.Purple;
                    break;
                case MacGridsKeyboardHelpers.NUM_7:
                    nFlag = AcctStmtEntryFlag.Gray;
                    break;
                case MacGridsKeyboardHelpers.NUM_0:
                    nFlag = AcctStmtEntryFlag.NoFlag;
                    break;
            }

            if (nFlag == (AcctStmtEntryFlag)(-1)) {
                return false;
            }

            // Every selected object is cast to a statement entry and its Flag is set directly,
            // without BeginUpdate, EndUpdate or a change to its read status.
            Table.GetSelectedModelObjects().ForEach(aModelObject => {
                    ((AcctStmtEntry)aModelObject).Flag = nFlag;
                });

            return true;
        }

        private void _MarkAsRead(ModelObjectList vSelection) {
            // The first pass calls BeginUpdate and sets the read flag on every entry; only then
            // does a second pass call EndUpdate on each, so all entries are changed before any
            // update ends.
            foreach (AcctStmtEntry aStmtEntry in vSelection) {
                aStmtEntry.BeginUpdate();
                aStmtEntry.ReadStatus = true;
            }
            foreach (AcctStmtEntry aModelObject in vSelection) {
                aModelObject.EndUpdate();
            }
        }

        private void ShowSelectColorFlagPopover(NSButton aFlagIconButton, AcctStmtEntry aStmtEntry) {
            // A new menu is built on each call and preset to this entry's current flag through
            // RefreshSelection; a chosen flag goes through _SetFlagEntry, which also marks the
            // entry read.
            ColorFlagMenu aFlagMenu = new ColorFlagMenu();
            ModelObjectList vCurrent = new ModelObjectList {aStmtEntry};
            aFlagMenu.RefreshSelection(vCurrent);
            aFlagMenu.FlagChanged += (obj, nFlag) => {
                _SetFlagEntry(aStmtEntry, nFlag);
            };
            // The menu pops up at the origin of the button's frame, with the button passed as the
            // view.
            aFlagMenu.PopUpMenu(null, aFlagIconButton.Frame.Location, aFlagIconButton);
        }
    }
}
