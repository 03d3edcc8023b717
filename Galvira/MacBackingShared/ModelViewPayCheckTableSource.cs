/*
 * Provides the pay-check table, with three text lines per row, from a cached copy of the view's
 * pay-check array that ReloadCache refreshes. Scroll position and sort column come from the view.
 * Each cell uses the icon helper, a clickable category icon button for CategoryIcon, or the pay
 * check's own table-value lookup. Double-click and space both go through _ShowPayCheck, which
 * hands the pay check to Payments.ShowPayCheck.
 */
using AppKit;
using Galvira.Forms;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
    internal class ModelViewPayCheckTableSource : BankingModelViewTableSource,IContextMenuTableActions
    {
        private AcctPayChecksView m_aPayChecksView;

        private AcctPayCheck[] m_vPayChecks;

        public ModelViewPayCheckTableSource(AcctPayChecksView aPayChecksView,
                                                 IMainWindow aMainWindow)
            : base(aPayChecksView,aMainWindow)
        {
            m_aPayChecksView = aPayChecksView;
            ReloadCache();

        }

        public override int RowHeightInTextLines()
        {
            return 3;
        }

        #region ImodelObjectTableSourceInterface
        public override void ReloadCache()
        {
            m_vPayChecks = m_aPayChecksView.GetObjects();
        }

        public override TableScrollPosition GetScrollPosition()
        {
            return m_aPayChecksView.DefaultScrollPosition;
        }

        public override string GetTableSortedColumnIdentifer()
        {
            return m_aPayChecksView.SortColumn;
        }

        public override ModelObject GetObject(int nRow)
        {
            return m_vPayChecks[nRow];
        }

        public override ModelObject[]  GetAllObjects()
        {
            return m_vPayChecks;
        }


        public override object GetValue(ModelTableView tableView,string sColumnIdentifier, int fRow)
        {
            // fRow must be a valid index into the array cached by the last ReloadCache.
            AcctPayCheck aPayCheck = m_vPayChecks[fRow];

            if (TableIconHelper.IsIcon(sColumnIdentifier))
            {
                return TableIconHelper.GetIcon(sColumnIdentifier, aPayCheck);
            }

            if (sColumnIdentifier == "CategoryIcon")
            {
                string sIconName = aPayCheck.GetUserCategoryIconName();
                NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(sIconName,aPayCheck.GetUserCategoryToolTip());
                // The handler captures fRow and this pay check; activating the icon selects that
                // row and then opens the category picker for just this pay check.
                aCatgoryIconButton.Activated += (sender, e) =>
               {
                   tableView.SelectRow(fRow, false);
                   SelectCategory(aCatgoryIconButton, new ModelObjectList { aPayCheck });
               };

                return aCatgoryIconButton;
            }
            return aPayCheck.GetTableValue(sColumnIdentifier);
        }


        public override int GetRowCount()
        {
            return m_vPayChecks.Length;
        }

        public override string GetStatusValueColumnTag()
        {
            return null;
        }
        #endregion

        #region ITableActionInterface

        public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

        public override void DoubleClick(ModelTableView sortableTableView)
        {
            // The as cast yields null for a missing or non-pay-check selection, and that value is
            // passed on as it is.
            AcctPayCheck aAcctPayCheck = sortableTableView.GetFirstSelectedObject() as AcctPayCheck;
            _ShowPayCheck(default(FormMode), aAcctPayCheck);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            AcctPayCheck aAcctPayCheck = aTable.GetFirstSelectedObject() as AcctPayCheck;
            _ShowPayCheck(FormMode.EditOkCancel,aAcctPayCheck);
        }

        private void _ShowPayCheck(FormMode nMode,AcctPayCheck aAcctPayCheck)
        {
            // The value Payments.ShowPayCheck returns is discarded.
            _ = Payments.ShowPayCheck(aAcctPayCheck);
        }
        #endregion
    }
}
