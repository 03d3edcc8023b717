using System;

using Foundation;
using AppKit;

using Galvira.FinModel;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.BankingViews;

namespace Galvira.MacBackingShared
{
    /// <summary>
    /// Data source and delegate of lists of objects, that are
    /// enhanced with Model.ModelObjects and Model.ModelViews.
    /// </summary>
    class ModelViewPayersTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        /// <summary>
        /// Holds the view's array as is; GetAllObjects returns the same reference.
        /// </summary>
        private Payer[] m_vPayers;
        private PayersView m_aPayersView;

        //---------------------------------------------------------------------
        //
        // Constructor
        //
        //---------------------------------------------------------------------

        //
        // Constructor
        //
        public ModelViewPayersTableSource(PayersView aPayersView, IMainWindow aMainWindow) :
			   base(aPayersView, aMainWindow)
        {
            m_aPayersView = aPayersView;
            // This must come after m_aPayersView is assigned, because ReloadCache reads that
            // field.
            ReloadCache();
        }

        //
        // Row Height, number of text lines in one row
        //
        public override int RowHeightInTextLines()
        {
            return 2;
        }

        //
        // Reload cached objects
        //
        public override void ReloadCache()
        {
            m_vPayers = m_aPayersView.GetObjects();
        }

        //
        // Get object from row
        //
        public override ModelObject GetObject(int nRow)
        {
            return m_vPayers[nRow];
        }

        //
        // Get all objects
        //
        public override ModelObject[] GetAllObjects()
        {
            // Covariant view of the Payer[] cache; storing a non-Payer into it throws
            // ArrayTypeMismatchException.
            ModelObject[] aResult = m_vPayers;
            return aResult;
        }

        //
        // Return the model value of an entry at a row according to
        // the columnIdentifier which equals the tag of the entry
        // attribute
        //
        public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow)
        {
            Payer aPayer = m_vPayers[fRow];
            // Unlike the invoice table, "Category" and "CategoryIcon" are matched before the icon
            // helper. These two always get clickable buttons, even if the helper counts them as
            // icons.
            if (sColumnIdentifier == "Category")
            {
                // A null UserCategory is shown as an empty category.
                string sCategory = string.Empty;
                if (aPayer.UserCategory != null)
                    sCategory = aPayer.UserCategory;
                CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(sCategory);
                aButton.Clicked += (object sender, EventArgs e) =>
                {
                    // Selects the clicked row first, so the selection matches the single payer
                    // handed to SelectCategory.
                    tableView.SelectRow(fRow, false);
                    SelectCategory(aButton, new ModelObjectList()
                    {
                        aPayer
                    });
                };
                return aButton;
            }
            else if (sColumnIdentifier == "CategoryIcon")
            {
                string sIconName = aPayer.GetUserCategoryIconName();
                NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(sIconName, aPayer.GetUserCategoryToolTip());
                aCatgoryIconButton.Activated += (object sender, EventArgs e) =>
                {
                    tableView.SelectRow(fRow, false);
                    SelectCategory(aCatgoryIconButton, new ModelObjectList()
                    {
                        aPayer
                    });
                };
                return aCatgoryIconButton;
            }

            else if (TableIconHelper.IsIcon(sColumnIdentifier))
            {
                return TableIconHelper.GetIcon(sColumnIdentifier, aPayer);
            }

            return aPayer.GetTableValue(sColumnIdentifier);
        }

        //
        // Get number of rows of this view
        //
        public override int GetRowCount()
        {
            return m_vPayers.Length;
        }

        //
        // Status bar update - callout function to get the value
        // of the column with the tag defined in this method
        //
        public override string GetStatusValueColumnTag()
        {
            return null;
        }

        public void ShowPayer(Payer aPayer)
        {
            // A null payer, for example when nothing is selected, is ignored.
            if (aPayer == null)
                return;

            PayerPanel.ShowForm(Payments.FormHost, aPayer, FormMode.Show);
        }

        public override void DoubleClick(ModelTableView aTable)
        {
            // With several rows selected, only the first selected object is opened.
            Payer aPayer = aTable.GetFirstSelectedObject() as Payer;
            ShowPayer(aPayer);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            Payer aPayer = aTable.GetFirstSelectedObject() as Payer;
            ShowPayer(aPayer);
        }
    }

}
