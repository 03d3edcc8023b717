/*
 * Supplies the account list table with its rows. The constructor copies the view's account array
 * into a local cache, and the row-count, value and object lookups all index that cache, so
 * ReloadCache must run again after the view's contents change or row indexes go stale. Cell values
 * come either from the shared icon helper or from the account's own table-value lookup, keyed by
 * column identifier. Sorting, scroll position and autosizing follow the view's settings, and both
 * double-click and space open the first selected account for viewing.
 */
using AppKit;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
    public class ModelViewAcctsTableSource : BankingModelViewTableSource
    {
        /// <summary>
        /// Kept after construction to read the sort column, default scroll position and column
        /// layout on each request.
        /// </summary>
        private AcctsView m_aAcctsView;

        // flattened cache optimized for delegate methods
        private Acct[] m_vAcct;

        public ModelViewAcctsTableSource(AcctsView aAcctsView, IMainWindow aMainWindow)
            : base(aAcctsView, aMainWindow)
        {
            m_aAcctsView = aAcctsView;
            // Fills m_vAcct before any row query arrives; with a null cache GetRowCount would
            // throw on Length.
            ReloadCache();
        }

        public override int RowHeightInTextLines()
        {
            return 1;
        }

        public override string GetTableSortedColumnIdentifer()
        {
            return m_aAcctsView.SortColumn;
        }
        #region ImodelObjectTableSourceInterface


        public override void ReloadCache()
        {
            m_vAcct = m_aAcctsView.GetObjects();
        }

        public override TableScrollPosition GetScrollPosition()
        {
            return m_aAcctsView.DefaultScrollPosition;
        }

        public override bool CanUserResizeColumn(string sColumnIdentifier)
        {
            return true;
        }

        public override bool CanWindowResizeColumn(string sColumnIdentifier)
        {
            // A column the layout does not know gives null and is never window-resized; a known
            // one is resized only if its display style carries the Autosizable bit.
            TableColumn aColumn = m_aAcctsView.TableLayout.FindColumn(sColumnIdentifier);
            if (aColumn != null && (aColumn.DisplayStyle & ModelDisplayStyle.Autosizable) != 0)
            {
                return true;
            }
            return false;
        }

        public override bool IsColumnDefaultAscending(string sColumnIdentifier)
        {
            return false;
        }

        public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
        {
            // fRow indexes the cached array directly, so it must lie in 0 to GetRowCount() - 1 of
            // the last reload.
            Acct aAcct = m_vAcct[fRow];

            if (TableIconHelper.IsIcon(sIdentifer))
            {
                return TableIconHelper.GetIcon(sIdentifer, aAcct);
            }

            return aAcct.GetTableValue(sIdentifer);
        }


        public override ModelObject GetObject(int nRow)
        {
            return m_vAcct[nRow];
        }

        public override ModelObject[]  GetAllObjects()
        {
            return m_vAcct;
        }

        /// <summary>Show, edit, delete, new.</summary>
        public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

        public override int GetRowCount()
        {
            return m_vAcct.Length;
        }

        public override string GetStatusValueColumnTag()
        {
            // Names the book balance column as this table's status value column.
            return "BookBalanceValue";
        }

        #endregion

        #region ITableActionInterface

        public override void DoubleClick(ModelTableView aTableView)
        {
            // The direct cast throws if the first selected object is not an Acct; a null result
            // passes through to the details form unchanged.
            Acct aAcct = (Acct) aTableView.GetFirstSelectedObject();
            _ShowAccountDetails(aAcct);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            Acct aAcct = (Acct) aTable.GetFirstSelectedObject();
            _ShowAccountDetails(aAcct);
        }

        private void _ShowAccountDetails(Acct aAcct)
        {
            Payments.ShowAcctDetails(aAcct, FormMode.Show);
        }
        #endregion
    }
}
