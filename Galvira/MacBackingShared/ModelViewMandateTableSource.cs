/*
 * Fills the mandate table from a cached copy of the view's mandate array and turns the two
 * category columns into clickable controls. For Category and CategoryIcon the cell is a newly
 * built button; clicking it first selects that row and then opens the category picker for that one
 * mandate. Other columns use the icon helper or the mandate's table-value lookup. Sorting follows
 * the view's sort column. Double-click opens the selected mandate with the default form mode, and
 * space opens it for editing.
 */
using AppKit;
using Galvira.Forms;
using Galvira.BankingViews;
using Galvira.BankingForms;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
    internal class ModelViewMandateTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        private MandatesView m_aMandatesView;

        private Mandate[] m_vMandate;

        public ModelViewMandateTableSource(MandatesView aMandatesView,
                                                 IMainWindow aMainWindow)
            : base(aMandatesView,aMainWindow)
        {
            m_aMandatesView = aMandatesView;
            ReloadCache();

        }

        #region ImodelObjectTableSourceInterface
        public override void ReloadCache()
        {
            m_vMandate = m_aMandatesView.GetObjects();
        }


        public override string GetTableSortedColumnIdentifer()
        {
            return m_aMandatesView.SortColumn;
        }

        public override ModelObject GetObject(int nRow)
        {
            return m_vMandate[nRow];
        }

        public override ModelObject[]  GetAllObjects()
        {
            return m_vMandate;
        }


        public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow)
        {
            // fRow must be a valid index into the array cached by the last ReloadCache.
            Mandate aMandate = m_vMandate[fRow];

            if (TableIconHelper.IsIcon(sColumnIdentifier))
            {
                return TableIconHelper.GetIcon(sColumnIdentifier, aMandate);
            }

            if (sColumnIdentifier == "Category")
            {
                // A null user category is shown as an empty string on the button.
                string sCategoryName = string.Empty;
                if (aMandate.UserCategory != null)
                {
                    sCategoryName = aMandate.UserCategory;
                }
                CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(sCategoryName);
                // The handler captures fRow and this mandate, so it acts on the row the cell was
                // built for; that row is selected before the picker opens.
                aButton.Clicked += (sender, e) =>
                {
                    tableView.SelectRow(fRow, false);
                    SelectCategory(aButton, new ModelObjectList { aMandate });
                };
                return aButton;
            }
            // The icon button carries the category's icon and tooltip and, when activated, does
            // the same as the Category button.
            if (sColumnIdentifier == "CategoryIcon")
            {
                string sIconName = aMandate.GetUserCategoryIconName();
                NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(sIconName, aMandate.GetUserCategoryToolTip());
                aCatgoryIconButton.Activated += (sender, e) =>
                {
                    tableView.SelectRow(fRow, false);
                    SelectCategory(aCatgoryIconButton, new ModelObjectList { aMandate });
                };
                return aCatgoryIconButton;
            }
            return aMandate.GetTableValue(sColumnIdentifier);
        }


        /// <summary>Show, edit, delete, new.</summary>
        public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

        public override int GetRowCount()
        {
            return m_vMandate.Length;
        }

        public override string GetStatusValueColumnTag()
        {
            return null;
        }

        #endregion

        #region ITableActionInterface

        public override void DoubleClick(ModelTableView sortableTableView)
        {
            Mandate aMandate = sortableTableView.GetFirstSelectedObject() as Mandate;
            // default(FormMode) is the enum's zero value, unlike the explicit edit mode that space
            // passes.
            _ShowMandate(default(FormMode), aMandate);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            Mandate aMandate = aTable.GetFirstSelectedObject() as Mandate;
            _ShowMandate(FormMode.EditOkCancel, aMandate);
        }

        private void _ShowMandate(FormMode nMode, Mandate aMandate)
        {
            // A missing or non-mandate selection is ignored.
            if (aMandate != null)
            {
                Payments.ShowMandate(aMandate, nMode);
            }
        }
        #endregion
    }
}
