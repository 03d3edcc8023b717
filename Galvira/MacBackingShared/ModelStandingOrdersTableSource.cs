/*
 * Presents an account's standing orders in a table. The view's array is cached at construction and
 * on ReloadCache, and row, count and cell requests are answered from that cache. The view also
 * supplies the sorted column, and each column's display style in the view's layout decides which
 * columns the window may resize. Category and category-icon cells become buttons that select their
 * row and open category selection for that one order; icon columns come from the shared helper and
 * all other cells from the order's own value. Double-click and space open the first selected
 * object through the payments show form.
 */
using AppKit;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared {
    internal class ModelStandingOrdersTableSource : BaseModelTableSource, IContextMenuTableActions {
        private AcctStosView m_aAcctStosView;

        /// <summary>
        /// Row cache: row n is m_vStos[n], and its length is the row count.
        /// </summary>
        private AcctSto[] m_vStos;

        public ModelStandingOrdersTableSource(AcctStosView aAcctStosView)
            : base(aAcctStosView) {
            m_aAcctStosView = aAcctStosView;
            ReloadCache();
        }

        public override int RowHeightInTextLines() {
            return 2;
        }

        public override void ReloadCache() {
            m_vStos = m_aAcctStosView.GetObjects();
        }

        public override string GetTableSortedColumnIdentifer() {
            // Read from the view on each call rather than stored here.
            return m_aAcctStosView.SortColumn;
        }

        public override bool CanUserResizeColumn(string sColumnIdentifier) {
            if (sColumnIdentifier == "Icon") {
                return false;
            }

            return true;
        }

        public override bool CanWindowResizeColumn(string sColumnIdentifier) {
            // The window may resize a column only if the column exists in the view's layout and
            // has the Autosizable style bit set; an unknown identifier, or a column without that
            // bit, returns false.
            TableColumn aColumn = m_aAcctStosView.TableLayout.FindColumn(sColumnIdentifier);
            if (aColumn != null) {
                // A bitwise test, so any other style bits set alongside Autosizable make no
                // difference.
                if ((aColumn.DisplayStyle & ModelDisplayStyle.Autosizable) != 0) {
                    return true;
                }
            }

            return false;
        }

        public override string GetStatusValueColumnTag() {
            return "Value";
        }

        public override ModelObject GetObject(int nRow) {
            return m_vStos[nRow];
        }

        public override ModelObject[] GetAllObjects() {
            return m_vStos;
        }

        /// <summary>
        /// Checks run in order: category, category icon, helper icons, and finally the order's own
        /// GetTableValue.
        /// </summary>
        public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow) {
            AcctSto aAcctSto = m_vStos[fRow];

            if (sColumnIdentifier == "Category") {
                var sCategoryName = Categories.FormatCategoryForGrid((string)aAcctSto.GetTableValue(sColumnIdentifier));
                var aButton = TableCellHelpers.GetTableCategoryButton(sCategoryName);
                // A click selects this row without extending the selection, then opens category
                // selection for this order alone.
                aButton.Clicked += (sender, e) => {
                    tableView.SelectRow(fRow, false);
                    SelectCategory(aButton, new ModelObjectList { aAcctSto });
                };

                return aButton;
            }

            if (sColumnIdentifier == "CategoryIcon") {
                string sCategoryIconName = aAcctSto.GetUserCategoryIconName();
                NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(sCategoryIconName, aAcctSto.GetUserCategoryToolTip());
                aCatgoryIconButton.Activated += (sender, e) => {
                    Table.SelectRow(fRow, false);
                    SelectCategory(aCatgoryIconButton, new ModelObjectList { aAcctSto });
                };
                return aCatgoryIconButton;
            }

            if (TableCellHelpers.IsIcon(sColumnIdentifier)) {
                return TableCellHelpers.GetIcon(sColumnIdentifier, aAcctSto);
            }

            return (aAcctSto).GetTableValue(sColumnIdentifier);
        }

        public override int GetRowCount() {
            return m_vStos.Length;
        }

        public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

        public override void DoubleClick(ModelTableView sortableTableView) {
            ShowFormForSelectedRow(sortableTableView);
        }

        public override void SpaceBarPressed(ModelTableView aTable) {
            ShowFormForSelectedRow(aTable);
        }

        /// <summary>
        /// fEdit defaults to false and both callers omit it, so only the show path runs; passing
        /// true would open the edit form.
        /// </summary>
        private void ShowFormForSelectedRow(ModelTableView sortableTableView, bool fEdit=false) {
            // The selection is cast to Paymt, and a selected object that is not one reaches
            // Payments as null.
            Paymt aPaymt = sortableTableView.GetFirstSelectedObject() as Paymt;
            if (fEdit) {
                Payments.EditPaymt(aPaymt);
            } else {
                Payments.ShowPaymt(aPaymt);
            }
        }

    }
}
