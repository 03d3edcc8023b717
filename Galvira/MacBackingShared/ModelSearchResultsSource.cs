/*
 * Backs a search results table with an array of payments taken from the search view, filled in the
 * constructor and refreshed by ReloadCache. No column sorts ascending by default. GetValue maps a
 * column identifier to a category button, a helper-drawn icon, a category-icon button or the
 * payment's own table value. Each button's handler selects its row before opening category
 * selection for that single payment, and double-click and space both open the first selected
 * payment in its show form.
 */
using AppKit;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared {
    internal class ModelSearchResultsSource : BaseModelTableSource, IContextMenuTableActions {
        private Paymt[] m_vSearchResult;
        /// <summary>
        /// Kept so ReloadCache can fetch the current results again.
        /// </summary>
        private SearchView m_aSearchView;

        public ModelSearchResultsSource(SearchView aSearchView)
            : base(aSearchView) {
            m_aSearchView = aSearchView;
            // Fills the cache directly, in the same way ReloadCache does.
            m_vSearchResult = aSearchView.GetObjects();
        }

        public override int RowHeightInTextLines() {
            return 2;
        }

        public override void ReloadCache() {
            m_vSearchResult = m_aSearchView.GetObjects();
        }

        public override bool CanUserResizeColumn(string sColumnIdentifier) {
            if (sColumnIdentifier == "Icon") {
                return false;
            }

            return true;
        }

        public override bool IsColumnDefaultAscending(string sColumnIdentifier) {
            // Returns false for every identifier, so no column starts in ascending order.
            return false;
        }

        public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow) {
            // fRow indexes the cache directly, so the table's row count must come from the same
            // array through GetRowCount.
            Paymt aPaymt = m_vSearchResult[fRow];

            if (sIdentifer == "Category") {
                var sCategoryName = Categories.FormatCategoryForGrid((string)aPaymt.GetTableValue(sIdentifer));
                var aButton = TableCellHelpers.GetTableCategoryButton(sCategoryName);
                // A click selects this row without extending the selection, then opens category
                // selection for a list that holds only this payment.
                aButton.Clicked += (sender, e) => {
                    tableView.SelectRow(fRow, false);
                    SelectCategory(aButton, new ModelObjectList { aPaymt });
                };

                return aButton;
            }

            // The helper's icon test runs before the "CategoryIcon" test, so that column gets its
            // button only if IsIcon does not claim it.
            if (TableCellHelpers.IsIcon(sIdentifer)) {
                return TableCellHelpers.GetIcon(sIdentifer, aPaymt);
            }

            if (sIdentifer == "CategoryIcon") {
                string sCategoryIconName = aPaymt.GetUserCategoryIconName();
                NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(sCategoryIconName, aPaymt.GetUserCategoryToolTip());
                aCatgoryIconButton.Activated += (sender, e) => {
                    Table.SelectRow(fRow, false);
                    SelectCategory(aCatgoryIconButton, new ModelObjectList { aPaymt });
                };

                return aCatgoryIconButton;
            }

            // Any column not handled above shows the payment's own table value.
            return (aPaymt).GetTableValue(sIdentifer);
        }

        public override ModelObject GetObject(int nRow) {
            return m_vSearchResult[nRow];
        }

        public override ModelObject[] GetAllObjects() {
            return m_vSearchResult;
        }

        /// <summary>Show, edit, delete, new.</summary>
        public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

        public override int GetRowCount() {
            return m_vSearchResult.Length;
        }

        public override string GetStatusValueColumnTag() {
            return "Value";
        }

        public override void DoubleClick(ModelTableView sortableTableView) {
            ShowFormForSelectedRow(sortableTableView);
        }

        public override void SpaceBarPressed(ModelTableView aTable) {
            ShowFormForSelectedRow(aTable);
        }

        private void ShowFormForSelectedRow(ModelTableView aTable) {
            // An empty selection, or one that is not a payment, gives null, which goes on to
            // ShowPaymt unchanged.
            Paymt aPaymt = aTable.GetFirstSelectedObject() as Paymt;
            Payments.ShowPaymt(aPaymt);
        }
    }
}
