/*
 * Feeds a table with an account's portfolio items. The view's array is cached at construction and
 * again on ReloadCache, so each row index the table asks for maps straight into that array. Cells
 * are either icons drawn by the shared helper or the item's own table value. Space and
 * double-click both open the first selected item in show mode, but double-click acts only when
 * exactly one row is selected, and both do nothing when the selection is not a portfolio item.
 */
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.MacBackingShared {
    internal class ModelPortfolioTableSource : BaseModelTableSource, IContextMenuTableActions {
        /// <summary>
        /// Readonly: the source stays bound to the view it was built for.
        /// </summary>
        private readonly AcctPortfView m_aAcctPortfView;
        /// <summary>
        /// Row cache: row n is m_vPortfItems[n], and Length is the row count.
        /// </summary>
        private AcctPortfItem[] m_vPortfItems;

        public ModelPortfolioTableSource(AcctPortfView aAcctPortfView)
            : base(aAcctPortfView) {
            m_aAcctPortfView = aAcctPortfView;
            ReloadCache();
        }

        public override int RowHeightInTextLines() {
            // Each row is two text lines tall.
            return 2;
        }

        public override void ReloadCache() {
            m_vPortfItems = m_aAcctPortfView.GetObjects();
        }

        public override bool CanUserResizeColumn(string sColumnIdentifier) {
            // Only the icon column is fixed in width.
            if (sColumnIdentifier == "Icon") {
                return false;
            }

            return true;
        }

        public override ModelObject GetObject(int nRow) {
            return m_vPortfItems[nRow];
        }

        public override ModelObject[] GetAllObjects() {
            return m_vPortfItems;
        }

        public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow) {
            // fRow indexes the cache directly; icon columns are checked first, and any other
            // identifier goes to the item's GetTableValue.
            AcctPortfItem aPortfItem = m_vPortfItems[fRow];

            if (TableCellHelpers.IsIcon(sColumnIdentifier)) {
                return TableCellHelpers.GetIcon(sColumnIdentifier, aPortfItem);
            }

            return (aPortfItem).GetTableValue(sColumnIdentifier);
        }

        public override int GetRowCount() {
            return m_vPortfItems.Length;
        }

        public override string GetStatusValueColumnTag() {
            return "Value";
        }

        public override void SpaceBarPressed(ModelTableView aTable) {
            AcctPortfItem aPortfItem = aTable.GetFirstSelectedObject() as AcctPortfItem;
            // An empty selection, or one that is not a portfolio item, does nothing.
            if (aPortfItem == null) {
                return;
            }

            Payments.ShowPortfItem(aPortfItem, FormMode.Show);
        }

        public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

        public override void DoubleClick(ModelTableView aTable) {
            // Double-click needs exactly one selected row, whereas the space bar does not check
            // the count.
            if (aTable.SelectedRowCount != 1) {
                return;
            }

            AcctPortfItem aPortfItem = aTable.GetFirstSelectedObject() as AcctPortfItem;
            if (aPortfItem == null) {
                return;
            }

            Payments.ShowPortfItem(aPortfItem, FormMode.Show);
        }
    }
}
