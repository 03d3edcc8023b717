/*
 * Backs the exchange rate table with a cached copy of the view's rate array, which ReloadCache
 * refreshes and every row lookup indexes. Cell values come from the icon helper or from each
 * rate's table-value lookup; the table has no status value column, and its context menu is the
 * shared model-list menu. Double-click and space open the first selected rate through one helper,
 * which shows fixed rates in view mode whatever mode was asked for.
 */
using Galvira.Forms;
using Galvira.BankingViews;
using Galvira.BankingForms;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
    public class ModelViewExchangeRatesTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        private ExchangeRatesView m_aExchangeRatesView;

        private ExchangeRate[] m_vExchangeRate;

        public ModelViewExchangeRatesTableSource(ExchangeRatesView aExchangeRatesView, IMainWindow aMainWindow)
            : base(aExchangeRatesView, aMainWindow)
        {
            m_aExchangeRatesView = aExchangeRatesView;
            ReloadCache();
        }

        #region ImodelObjectTableSourceInterface

        public override void ReloadCache()
        {
            m_vExchangeRate = m_aExchangeRatesView.GetObjects();
        }


        public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
        {
            // fRow must be a valid index into the array cached by the last ReloadCache.
            ExchangeRate aExchangeRate = m_vExchangeRate[fRow];

            if (TableIconHelper.IsIcon(sIdentifer))
            {
                return TableIconHelper.GetIcon(sIdentifer, aExchangeRate);
            }

            return aExchangeRate.GetTableValue(sIdentifer);
        }


        public override ModelObject GetObject(int nRow)
        {
            return m_vExchangeRate[nRow];
        }

        public override ModelObject[] GetAllObjects()
        {
            return m_vExchangeRate;
        }

        /// <summary>Show, edit, delete, new.</summary>
        public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

        public override int GetRowCount()
        {
            return m_vExchangeRate.Length;
        }

        public override string GetStatusValueColumnTag()
        {
            // No column is offered as the status value for this table.
            return null;
        }
        #endregion

        #region ITableActionInterface

        public override void DoubleClick(ModelTableView aTableView)
        {
            ShowExchangeRateDetailForSelectedItem(aTableView, false);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            ShowExchangeRateDetailForSelectedItem(aTable, false);
        }

        private void ShowExchangeRateDetailForSelectedItem(ModelTableView aTable, bool fEdit)
        {
            // Edit mode when fEdit is set, otherwise view mode; a fixed rate is forced back to
            // view mode below.
            FormMode nMode = fEdit ? FormMode.EditOkCancel : FormMode.Show;
            // A missing or non-rate selection becomes null, and then nothing is shown.
            ExchangeRate aExchangeRate = aTable.GetFirstSelectedObject() as ExchangeRate;
            if (aExchangeRate != null)
            {
                if (aExchangeRate.Fixed)
                {
                    nMode = FormMode.Show;
                }

                Payments.ShowExchangeRate(aExchangeRate, nMode);
            }
        }

        #endregion
    }
}
