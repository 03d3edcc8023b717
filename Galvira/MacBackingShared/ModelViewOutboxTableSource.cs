/*
 * Backs the outbox table with a cached copy of the view's order array. When no view is given, it
 * uses an empty array so that the row count and lookups still work. Cell values come from the icon
 * helper or from each order's table-value lookup, the status value column is Value, and the
 * context menu is the shared model-list menu. Double-click and space both open the first selected
 * order through the same helper.
 */
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.BankingForms;
using Galvira.BankingViews;

namespace Galvira.MacBackingShared
{
    internal class ModelViewOutboxTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        private OutboxOrder[] m_aOutboxOrders;

        private OutboxView m_aOutboxView;

        public ModelViewOutboxTableSource(OutboxView aOutboxView, IMainWindow aMainWindow)
            : base(aOutboxView, aMainWindow)
        {
            m_aOutboxView = aOutboxView;
            // A null view gives zero rows rather than a null cache. ReloadCache repeats this rule
            // because the constructor does not call it.
            if (m_aOutboxView == null)
            {
                m_aOutboxOrders = new OutboxOrder[0];
            }
            else
            {
                m_aOutboxOrders = m_aOutboxView.GetObjects();
            }
        }

        public override int RowHeightInTextLines()
        {
            return 2;
        }

        #region ImodelObjectTableSourceInterface

        public override void ReloadCache()
        {
            if (m_aOutboxView == null)
            {
                m_aOutboxOrders = new OutboxOrder[0];
            }
            else
            {
                m_aOutboxOrders = m_aOutboxView.GetObjects();
            }
        }


        public override ModelObject GetObject(int nRow)
        {
            return m_aOutboxOrders[nRow];
        }

        public override ModelObject[] GetAllObjects()
        {
            return m_aOutboxOrders;
        }

        public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow)
        {
            // fRow must be a valid index into the array cached by the last reload.
            OutboxOrder aOrder = m_aOutboxOrders[fRow];

            if (TableIconHelper.IsIcon(sColumnIdentifier))
            {
                return TableIconHelper.GetIcon(sColumnIdentifier, aOrder);
            }

            return aOrder.GetTableValue(sColumnIdentifier);
        }


        /// <summary>Show, edit, delete, new.</summary>
        public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

        public override int GetRowCount()
        {
            return m_aOutboxOrders.Length;
        }

        public override string GetStatusValueColumnTag()
        {
            return "Value";
        }

        #endregion

        #region ITableActionInterface

        public override void DoubleClick(ModelTableView sortableTableView)
        {
            ShowFormForSelectedRow(sortableTableView);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            ShowFormForSelectedRow(aTable);
        }

        private void ShowFormForSelectedRow(ModelTableView sortableTableView)
        {
            // A missing or non-order selection opens nothing.
            OutboxOrder aOutboxOrder = sortableTableView.GetFirstSelectedObject() as OutboxOrder;
            if (aOutboxOrder != null)
            {
                Payments.ShowOutboxOrder(aOutboxOrder);
            }
        }
        #endregion
    }
}
