/*
 * Feeds an account-statement table from a cached array of entries taken from an AcctStmtView, and
 * turns table input into edits on those entries. ReloadCache fills the array, and GetObject,
 * GetRowCount, GetAllObjects and GetValue all index into it by row, so the cache has to be
 * reloaded when the view's contents change or rows will map to old entries. GetValue builds
 * clickable cells for the category, flag, chevron and split columns; their handlers select the
 * clicked row before editing the entry. Key handlers mark entries read, move the selection, expand
 * or collapse batch masters and set colour flags.
 */
using System;

using Foundation;
using AppKit;

using Galvira.FinModel;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.BankingViews;

namespace Galvira.MacBackingShared
{
    class ModelViewStatementTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        private AcctStmtView m_aAcctStmtView;
        /// <summary>
        /// Cached rows; never null after construction, because ReloadCache stores an empty array
        /// when there is no view.
        /// </summary>
        private AcctStmtEntry[] m_vAcctStmtEntrysCached;


        public ModelViewStatementTableSource(AcctStmtView aAcctStmtView, IMainWindow aMainWindow) :
            base(aAcctStmtView, aMainWindow)
        {
            // Must be assigned before ReloadCache, which reads it.
            m_aAcctStmtView = aAcctStmtView;
            ReloadCache();
        }

        public override int RowHeightInTextLines()
        {
            // Row height comes from a view setting instead of a fixed count like the other table
            // sources.
            return ViewSettings.AcctStmtViewGridLines;
        }

        public override void ReloadCache()
        {
            // A null view gives zero rows instead of an exception in GetRowCount or GetObject.
            if (m_aAcctStmtView == null)
            {
                m_vAcctStmtEntrysCached = new AcctStmtEntry[0];
                return;
            }
            m_vAcctStmtEntrysCached = m_aAcctStmtView.GetObjects();
        }

        public override bool CanUserResizeColumn(string sColumnIdentifier)
        {
            // The three icon columns keep their width; every other column may be resized.
            if (sColumnIdentifier == "FlagIcon" ||
                sColumnIdentifier == "SplitIcon" ||
                sColumnIdentifier == "CategoryIcon")
                return false;
            return true;
        }

        public override ModelObject GetObject(int nRow)
        {
            return m_vAcctStmtEntrysCached[nRow];
        }

        public override ModelObject[] GetAllObjects()
        {
            ModelObject[] aResult = m_vAcctStmtEntrysCached;
            return aResult;
        }

        /// <summary>
        /// Branch order matters: TableIconHelper is asked first, so any identifier it claims never
        /// reaches the CategoryIcon, FlagIcon or later checks below.
        /// </summary>
        public override object GetValue(ModelTableView aTableView, string sColumnIdentifier, int fRow)
        {
            AcctStmtEntry aStmtEntry = (AcctStmtEntry)GetObject(fRow);

            if (TableIconHelper.IsIcon(sColumnIdentifier))
            {
                return TableIconHelper.GetIcon(sColumnIdentifier, aStmtEntry);
            }
            if (sColumnIdentifier == "CategoryIcon")
            {
                string sIconName = aStmtEntry.GetUserCategoryIconName();
                NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(sIconName, aStmtEntry.GetUserCategoryToolTip());
                // The handler captures this row and entry, selects the row without extending the
                // selection, then opens the category chooser for this single entry.
                aCatgoryIconButton.Activated += (object sender, EventArgs e) =>
                {
                    aTableView.SelectRow(fRow, false);
                    SelectCategory(aCatgoryIconButton, new ModelObjectList()
                    {
                        aStmtEntry
                    });
                };
                return aCatgoryIconButton;
            }
            if (sColumnIdentifier == "FlagIcon")
            {
                NSImage aImage = FlagColor.GetFlag(aStmtEntry.Flag);
                NSButton aFlagIconButton = TableCellHelpers.GetImageButton(aImage, null);
                // Entries whose flag has no description get an empty tooltip rather than a null
                // one.
                aFlagIconButton.ToolTip = AcctStmtEntryFlagConverter.GetDescription(aStmtEntry.Model, aStmtEntry.Flag) ?? String.Empty;
                aFlagIconButton.Activated += (object e, EventArgs s) =>
                {
                    // Choosing a colour goes through _SetFlagEntry, so it also marks the entry
                    // read.
                    ShowSelectColorFlagPopover(aFlagIconButton, aStmtEntry);
                };
                return aFlagIconButton;
            }
            if (sColumnIdentifier == "Category")
            {
                // The grid shows the formatted table value, while the tooltip below shows the
                // unformatted UserCategory.
                string sCategory = Categories.FormatCategoryForGrid((string)aStmtEntry.GetTableValue(sColumnIdentifier));
                CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(sCategory);
                aButton.ToolTip = aStmtEntry.UserCategory;
                aButton.Clicked += (object sender, EventArgs e) =>
                {
                    aTableView.SelectRow(fRow, false);
                    SelectCategory(aButton, new ModelObjectList()
                    {
                        aStmtEntry
                    });
                };
                return aButton;
            }
            if (sColumnIdentifier == "Chevron")
            {
                // A null table value leaves the chevron type at None.
                var eChevronType = ModelChevronType.None;
                object aValue = aStmtEntry.GetTableValue(sColumnIdentifier);
                if (aValue != null)
                {
                    eChevronType = (ModelChevronType)aValue;
                }
                var aChevronButton = TableCellHelpers.GetChevronButton(eChevronType);
                // If no button is returned or the entry is a transfer side, nothing is returned
                // here; control falls past the SplitIcon check to the raw table value at the end.
                if (aChevronButton != null && aStmtEntry.ChevronType != ModelChevronType.TransferSide)
                {
                    aChevronButton.Activated += (object sender, EventArgs e) =>
                    {
                        if (aStmtEntry != null)
                        {
                            // Toggles the batch: an expanded entry collapses, a collapsed one
                            // expands, with the row selected first so the selection follows the
                            // clicked chevron.
                            if (aStmtEntry.IsBatchExpanded)
                            {
                                if (aTableView.SelectedRow != fRow)
                                {
                                    aTableView.SelectRow(fRow, false);
                                }
                                aStmtEntry.Expand(false);
                            }
                            else
                            {
                                if (aTableView.SelectedRow != fRow)
                                {
                                    aTableView.SelectRow(fRow, false);
                                }
                                aStmtEntry.Expand(true);
                            }
                        }
                    };
                    return aChevronButton;
                }
            }
            if (sColumnIdentifier == "SplitIcon")
            {
                // Unsplit entries get an empty cell.
                if (aStmtEntry.Split == AcctStmtEntrySplit.None)
                {
                    return null;
                }
                AcctStmtEntrySplit nSplitRenderFlags = m_aAcctStmtView.GetSplitRenderingFlags(aStmtEntry);
                NSView aView = TableCellHelpers.GetSplitDashView(aStmtEntry, nSplitRenderFlags);

                object aColumnValue = aStmtEntry.GetTableValue(sColumnIdentifier);
                // The tooltip amount is formatted with the column's layout info, so it matches how
                // the table formats that column.
                TableColumnInfo aColumnInfo = TableView.TableLayout.FindColumn(sColumnIdentifier).ColumnInfo;
                string sTooltipAmount = aColumnValue != null ? aStmtEntry.FormatTableValue(aColumnInfo, aColumnValue) : null;
                aView.ToolTip = sTooltipAmount ?? String.Empty;
                return aView;
            }
            return aStmtEntry.GetTableValue(sColumnIdentifier);
        }

        public override int GetRowCount()
        {
            return m_vAcctStmtEntrysCached.Length;
        }

        public override string GetStatusValueColumnTag()
        {
            // Unlike the other table sources, which return null, this one names the "Value" column
            // for the status bar.
            return "Value";
        }

        public override void DoubleClick(ModelTableView aTableView)
        {
            Paymt aSelectedPaymt = aTableView.GetFirstSelectedObject() as Paymt;
            Payments.ShowPaymt(aSelectedPaymt);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            // Every selected entry is marked read first; only with exactly one row selected does
            // the selection then advance. With 5 rows and row 4 selected, 4 < 4 fails, so the last
            // row stays selected.
            _SelectedItemsMarkAsRead(aTable);
            if (aTable.SelectedRowCount == 1)
            {
                nint nRow = aTable.SelectedRow;
                if (nRow >= 0 && nRow < aTable.RowCount - 1)
                {
                    aTable.SelectRow(nRow + 1, false);
                }
            }
        }

        public override bool LeftArrowPressed()
        {
            // Left collapses a single selected, expanded batch master and consumes the key; any
            // other case falls back to the base behaviour.
            if (Table.SelectedRowCount == 1)
            {
                AcctStmtEntry aStmtEntry = m_vAcctStmtEntrysCached[Table.SelectedRow];
                if (aStmtEntry != null && aStmtEntry.IsBatchMaster && aStmtEntry.IsBatchExpanded)
                {
                    aStmtEntry.Expand(false);
                    return true;
                }
            }
            return base.LeftArrowPressed();
        }

        public override bool RightArrowPressed()
        {
            // Mirror of LeftArrowPressed: expands a collapsed batch master.
            if (Table.SelectedRowCount == 1)
            {
                AcctStmtEntry aStmtEntry = m_vAcctStmtEntrysCached[Table.SelectedRow];
                if (aStmtEntry != null && aStmtEntry.IsBatchMaster && !aStmtEntry.IsBatchExpanded)
                {
                    aStmtEntry.Expand(true);
                    return true;
                }
            }
            return base.RightArrowPressed();
        }

        private void _SelectedItemsMarkAsRead(ModelTableView aTable)
        {
            // With no selection there is nothing to mark.
            if (aTable.SelectedRowCount < 1)
                return;
            ModelObjectList vModelObjects = aTable.GetSelectedModelObjects();
            _MarkAsRead(vModelObjects);
        }

        private void _SetFlagEntry(AcctStmtEntry aStmtEntry, AcctStmtEntryFlag nFlag)
        {
            // Flag and read status change inside one update bracket, so both are committed
            // together by EndUpdate.
            aStmtEntry.BeginUpdate();
            aStmtEntry.Flag = nFlag;
            aStmtEntry.ReadStatus = true; // marking it also as read
            aStmtEntry.EndUpdate();
        }

        public override bool PerformNumKey(ushort keyCode)
        {
            // -1 is a sentinel for "no mapping"; key codes outside the switch keep it and return
            // false so the caller can handle the key.
            AcctStmtEntryFlag nFlag = (AcctStmtEntryFlag)(-1);
            switch (keyCode)
            {
                case 18: nFlag = AcctStmtEntryFlag.Red; break;
                case 19: nFlag = AcctStmtEntryFlag.Orange; break;
                case 20: nFlag = AcctStmtEntryFlag.Yellow; break;
                case 21: nFlag = AcctStmtEntryFlag.Green; break;
                case 23: nFlag = AcctStmtEntryFlag.Blue; break;
                case 22: nFlag = AcctStmtEntryFlag.Purple; break;
                case 26: nFlag = AcctStmtEntryFlag.Gray; break;
                case 29: nFlag = AcctStmtEntryFlag.None; break;
            }
            if (nFlag == (AcctStmtEntryFlag)(-1))
            {
                return false;
            }
            // Unlike _SetFlagEntry, this sets Flag directly on every selected entry without an
            // update bracket and without marking it read.
            Table.GetSelectedModelObjects()
                 .ForEach((ModelObject aModelObject) => ((AcctStmtEntry)aModelObject).Flag = nFlag);
            return true;
        }

        private void _MarkAsRead(ModelObjectList vSelection)
        {
            // Every entry's update is opened before any is closed, so the read status of the whole
            // selection is committed in a second pass.
            foreach (AcctStmtEntry aEntry in vSelection)
            {
                aEntry.BeginUpdate();
                aEntry.ReadStatus = true;
            }
            foreach (var aEntry in vSelection)
            {
                ((AcctStmtEntry)aEntry).EndUpdate();
            }
        }

        private void ShowSelectColorFlagPopover(NSButton aFlagIconButton, AcctStmtEntry aStmtEntry)
        {
            // Builds a menu for just this one entry and shows it at the flag button's frame
            // location; the chosen flag is applied through _SetFlagEntry.
            ColorFlagMenu aColorFlagMenu = new ColorFlagMenu();
            ModelObjectList list = new ModelObjectList
            {
                aStmtEntry
            };
            aColorFlagMenu.RefreshSelection(list);
            aColorFlagMenu.FlagChanged += (object obj, AcctStmtEntryFlag nFlag) => _SetFlagEntry(aStmtEntry, nFlag);
            aColorFlagMenu.PopUpMenu(null, aFlagIconButton.Frame.Location, aFlagIconButton);
        }

    }
}
