/*
 * Supplies a table's rows from an account's payments. The constructor fills an array cache from
 * the view's GetObjects, and every row-based call (GetObject, GetValue, GetRowCount, the arrow
 * keys) indexes that cache, so ReloadCache must run whenever the view's list changes. GetValue
 * turns a column identifier into either a plain model value or a clickable button for the chevron,
 * category and category-icon columns; each button's handler selects its row and then acts on the
 * captured payment. Left and right arrows collapse or expand a selected batch master before
 * falling back to the base behaviour, and double-click or space open the first selected payment.
 */
using AppKit;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared {
    internal class ModelPaymentTableSource : BaseModelTableSource, IContextMenuTableActions {
        /// <summary>
        /// The view that feeds the cache; it is kept so ReloadCache can pull a fresh array later.
        /// </summary>
        private AcctPaymtsView m_aAcctPaymtsView;

        /// <summary>
        /// Row cache: row n is m_vPayments[n], so the array's order is the table's row order and
        /// its length is the row count.
        /// </summary>
        private AcctPaymt[] m_vPayments;

        public ModelPaymentTableSource(AcctPaymtsView aAcctPaymtsView)
            : base(aAcctPaymtsView) {
            m_aAcctPaymtsView = aAcctPaymtsView;
            // Filling the cache here means GetRowCount and GetValue never see a null array.
            ReloadCache();
        }

        public override int RowHeightInTextLines() {
            return 2;
        }

        public override void ReloadCache() {
            m_vPayments = m_aAcctPaymtsView.GetObjects();
        }

        public override bool CanUserResizeColumn(string sColumnIdentifier) {
            // The icon column keeps a fixed width, and every other column can be resized by the
            // user.
            if (sColumnIdentifier == "Icon") {
                return false;
            }

            return true;
        }

        public override ModelObject GetObject(int nRow) {
            return m_vPayments[nRow];
        }

        public override ModelObject[] GetAllObjects() {
            return m_vPayments;
        }

        /// <summary>
        /// Resolves one cell by testing the special columns in order (chevron, category, category
        /// icon, then the helper's icon set) and passes any other identifier to the payment's own
        /// GetTableValue.
        /// </summary>
        public override object GetValue(ModelTableView aTableView, string sColumnIdentifier, int fRow) {
            // fRow indexes the cache directly, so it must lie within the current cache's bounds.
            AcctPaymt aPaymt = m_vPayments[fRow];

            if (sColumnIdentifier == "Chevron") {
                NSButton aChevronButton = TableCellHelpers.GetChevronButton(aPaymt.ChevronType);
                // A null button or a noChevron type falls through to the later checks and, in the
                // end, to GetTableValue for "Chevron".
                if (aChevronButton != null && aPaymt.ChevronType != ModelChevronType.noChevron) {
                    aChevronButton.Activated += (object sender, System.EventArgs e) => {
                            // Only batch masters toggle. The row is selected first if it is not
                            // already, and then Expand gets the opposite of the current state, so
                            // an expanded master collapses with Expand(false).
                            if (aPaymt != null && aPaymt.IsBatchMaster) {
                                if (aPaymt.IsBatchExpanded) {
                                    if (aTableView.SelectedRow != fRow) {
                                        aTableView.SelectRow(fRow, false);
                                    }
                                    aPaymt.Expand(false);
                                } else {
                                    if (aTableView.SelectedRow != fRow) {
                                        aTableView.SelectRow(fRow, false);
                                    }
                                    aPaymt.Expand(true);
                                }
                            }
                        };
                    return aChevronButton;
                }
            }

            if (sColumnIdentifier == "Category") {
                // The raw category value is cast to string and formatted for the grid, and the
                // result becomes the button's text.
                var sCategoryName = Categories.FormatCategoryForGrid((string)aPaymt.GetTableValue(sColumnIdentifier));
                var  aButton = TableCellHelpers.GetTableCategoryButton(sCategoryName);
                // A click selects this row without extending the selection, then opens category
                // selection for a one-item list that holds only this payment.
                aButton.Clicked += (sender, e) => {
                    aTableView.SelectRow(fRow, false);
                    SelectCategory(aButton, new ModelObjectList { aPaymt });
                };

                return aButton;
            }

            if (sColumnIdentifier == "CategoryIcon") {
                string sCategoryIconName = aPaymt.GetUserCategoryIconName();
                NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(sCategoryIconName, aPaymt.GetUserCategoryToolTip());
                aCatgoryIconButton.Activated += (sender, e) => {
                    Table.SelectRow(fRow, false);
                    SelectCategory(aCatgoryIconButton, new ModelObjectList { aPaymt });
                };
                return aCatgoryIconButton;
            }

            // Any remaining icon columns are drawn by the shared helper from the payment.
            if (TableCellHelpers.IsIcon(sColumnIdentifier)) {
                return TableCellHelpers.GetIcon(sColumnIdentifier, aPaymt);
            }

            return (aPaymt).GetTableValue(sColumnIdentifier);
        }

        public override bool LeftArrowPressed() {
            // Acts only on a single selection, and uses the selected row as an index into the
            // cache.
            if (Table.SelectedRowCount == 1) {
                AcctPaymt aPaymt = m_vPayments[Table.SelectedRow];
                // An expanded batch master is collapsed and the key counts as handled; any other
                // case is left to the base class.
                if (aPaymt != null && aPaymt.IsBatchMaster && aPaymt.IsBatchExpanded) {
                    aPaymt.Expand(false);
                    return true;
                }
            }
            return base.LeftArrowPressed();
        }

        public override bool RightArrowPressed() {
            if (Table.SelectedRowCount == 1) {
                AcctPaymt aPaymt = m_vPayments[Table.SelectedRow];
                // The mirror case: a collapsed batch master is expanded.
                if (aPaymt != null && aPaymt.IsBatchMaster && !aPaymt.IsBatchExpanded) {
                    aPaymt.Expand(true);
                    return true;
                }

            }
            return base.RightArrowPressed();
        }

        public override int GetRowCount() {
            return m_vPayments.Length;
        }

        public override string GetStatusValueColumnTag() {
            return "Value";
        }

        public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

        public override void DoubleClick(ModelTableView aTable) {
            ShowFormForSelectedRow(aTable, true);
        }

        public override void SpaceBarPressed(ModelTableView aTable) {
            ShowFormForSelectedRow(aTable, true);
        }

        private void ShowFormForSelectedRow(ModelTableView sortableTableView, bool fReadonly) {
            // Takes the first selected object; a selection that is not a Paymt yields null, which
            // is passed on to Payments as is.
            Paymt aPaymt = sortableTableView.GetFirstSelectedObject() as Paymt;
            // Both callers pass true, so double-click and space open the show form; false would
            // open the edit form instead.
            if (fReadonly) {
                Payments.ShowPaymt(aPaymt);
            } else {
                Payments.EditPaymt(aPaymt);
            }
        }
    }
}
