/*
 * Presents portfolio transactions from a cached copy of the view's transaction array, two text
 * lines per row, and users can resize every column except Icon. Cells come from the icon helper or
 * from each transaction's table-value lookup, and Value is the status value column. Space opens
 * the panel for the first selected transaction whatever the selection size, while double-click
 * does so only when exactly one row is selected.
 */
using AppKit;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
    internal class ModelViewPortfolioTxnsTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        /// <summary>
        /// Readonly: the view is fixed at construction, and only the cache is refreshed.
        /// </summary>
        private readonly AcctPortfTxnsView m_aAcctPortfView;

        private AcctPortfTxn[] m_vPortfTxn;

        public ModelViewPortfolioTxnsTableSource(AcctPortfTxnsView aAcctPortfView, IMainWindow aMainWindow)
            : base(aAcctPortfView, aMainWindow)
        {
            m_aAcctPortfView = aAcctPortfView;
            ReloadCache();
        }

        public override int RowHeightInTextLines()
        {
            return 2;
        }

        public override void ReloadCache()
        {
            m_vPortfTxn = m_aAcctPortfView.GetObjects();
        }


        public override bool CanUserResizeColumn(string sColumnIdentifier)
        {
            // Only the column named Icon is locked; every other identifier, including unknown
            // ones, returns true.
            return sColumnIdentifier != "Icon";
        }


        #region ImodelObjectTableSourceInterface

        public override ModelObject GetObject(int nRow)
        {
            return m_vPortfTxn[nRow];
        }

        public override ModelObject[] GetAllObjects()
        {
            return m_vPortfTxn;
        }

        public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow)
        {
            // fRow must be a valid index into the array cached by the last ReloadCache.
            AcctPortfTxn aTxn = m_vPortfTxn[fRow];

            if (TableIconHelper.IsIcon(sColumnIdentifier))
            {
                return TableIconHelper.GetIcon(sColumnIdentifier, aTxn);
            }

            return aTxn.GetTableValue(sColumnIdentifier);
        }

        public override int GetRowCount()
        {
            return m_vPortfTxn.Length;
        }

        public override string GetStatusValueColumnTag()
        {
            return "Value";
        }
        #endregion

        #region ITableActionInterface

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            // The pattern match rejects a null or non-transaction selection and also binds aTxn
            // for the call below.
            if (!(aTable.GetFirstSelectedObject() is AcctPortfTxn aTxn))
            {
                return;
            }
            PortfTxnPanel.Show(BankingMainWindowController.Shared, aTxn);
        }

        public override void DoubleClick(ModelTableView aTable)
        {
            // Double-click with zero or several rows selected does nothing.
            if (aTable.SelectedRowCount != 1)
            {
                return;
            }
            if (!(aTable.GetFirstSelectedObject() is AcctPortfTxn aTxn))
            {
                return;
            }
            PortfTxnPanel.Show(BankingMainWindowController.Shared, aTxn);
        }
        #endregion
    }
}
