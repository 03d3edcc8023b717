/*
 * Feeds the asset table from a cached copy of the view's asset array and opens a selected asset
 * either for viewing or for editing. Row lookups index the cache that ReloadCache refreshes, and
 * cell values come from the icon helper or from the asset's table-value lookup. Double-click,
 * space and the Show menu item all reach ShowAsset in view mode, while the Edit item asks for edit
 * mode. ShowAsset drops back to view mode for assets of online accounts, which matches the Edit
 * item being enabled only for assets of other accounts.
 */
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
    public class ModelViewAssetTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        private AcctAssetsView m_aAcctAssetsView;

        private AcctAsset[] m_vAcctAsset;

        public ModelViewAssetTableSource(AcctAssetsView aAcctAssetsView, IMainWindow aMainWindow)
            : base(aAcctAssetsView, aMainWindow)
        {
            m_aAcctAssetsView = aAcctAssetsView;
            ReloadCache();
        }

        public override int RowHeightInTextLines()
        {
            return 2;
        }

        #region ImodelObjectTableSourceInterface

        public override void ReloadCache()
        {
            m_vAcctAsset = m_aAcctAssetsView.GetObjects();
        }

        public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
        {
            // fRow must be a valid index into the array cached by the last ReloadCache.
            AcctAsset aAcctAsset = m_vAcctAsset[fRow];

            if (TableIconHelper.IsIcon(sIdentifer))
            {
                return TableIconHelper.GetIcon(sIdentifer, aAcctAsset);
            }
            return aAcctAsset.GetTableValue(sIdentifer);
        }


        public override ModelObject GetObject(int nRow)
        {
            return m_vAcctAsset[nRow];
        }

        public override ModelObject[]  GetAllObjects()
        {
            return m_vAcctAsset;
        }

        public override int GetRowCount()
        {
            return m_vAcctAsset.Length;
        }

        public override string GetStatusValueColumnTag()
        {
            return "Value";
        }
        #endregion

        #region ITableActionInterface

        public override void DoubleClick(ModelTableView sortableTableView)
        {
            // The as cast turns a missing or non-asset selection into null, which ShowAsset
            // ignores.
            AcctAsset aAcctAsset = sortableTableView.GetFirstSelectedObject() as AcctAsset;
            ShowAsset(aAcctAsset, false);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            AcctAsset aAcctAsset = aTable.GetFirstSelectedObject() as AcctAsset;
            ShowAsset(aAcctAsset, false);
        }

        public override ContextMenu GetContextMenu()
        {
            // Each item's predicate receives the selected objects. Show needs exactly one; Edit
            // also needs that asset's account not to be online, so selecting two rows disables
            // both items.
            ContextMenu aMenu = new ContextMenu("ContextMenuAssets", FormHost);
            aMenu.AddItem("ContextMenuItemShow", Txt.Get("ContextMenuItemShow"), v => v.Length == 1);
            aMenu.AddItem("ContextMenuItemEdit", Txt.Get("ContextMenuItemEdit"), v => v.Length == 1 && !((AcctAsset)v[0]).Acct.IsOnlineAccount);
            return aMenu;
        }

        protected override void OnContextMenu_Activated(ContextMenuItem aMenuItem, ModelObjectList vSelectedObjects)
        {
            // Routes by item ID: Edit opens the editor, and any other item, here only Show, takes
            // the double-click path. Both paths read the first selected row from Table again
            // instead of using vSelectedObjects.
            if (aMenuItem.ID == "ContextMenuItemEdit")
                EditMenuItem_Click(Table);
            else
                DoubleClick(Table);
        }

        public void EditMenuItem_Click(ModelTableView sortableTableView)
        {
            AcctAsset aAcctAsset = sortableTableView.GetFirstSelectedObject() as AcctAsset;
            ShowAsset(aAcctAsset, true);
        }

        private void ShowAsset(AcctAsset aAsset, bool fEdit)
        {
            if (aAsset != null)
            {
                // Online accounts get view mode even when edit was asked for, so the form does not
                // open editable for them.
                FormMode nMode = fEdit ? FormMode.EditOkCancel : FormMode.Show;
                if (aAsset.Acct.IsOnlineAccount)
                {
                    nMode = FormMode.Show;
                }
                Payments.ShowAsset(aAsset, nMode);
            }
        }
        #endregion
    }
}
