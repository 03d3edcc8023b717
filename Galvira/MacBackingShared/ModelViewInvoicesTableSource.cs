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
    class ModelViewInvoicesTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        /// <summary>
        /// Holds the array returned by the view as is. GetAllObjects hands out this same reference.
        /// </summary>
        private Invoice[] m_vInvoices;
        private InvoicesView m_aInvoicesView;

        //---------------------------------------------------------------------
        //
        // Constructor
        //
        //---------------------------------------------------------------------

        //
        // Constructor
        //
        public ModelViewInvoicesTableSource(InvoicesView aInvoicesView, IMainWindow aMainWindow) :
               base(aInvoicesView, aMainWindow)
        {
            m_aInvoicesView = aInvoicesView;
            // This must come after m_aInvoicesView is assigned, because ReloadCache reads that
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
            m_vInvoices = m_aInvoicesView.GetObjects();
        }

        //
        // Get object from row
        //
        public override ModelObject GetObject(int nRow)
        {
            return m_vInvoices[nRow];
        }

        //
        // Get all objects
        //
        public override ModelObject[] GetAllObjects()
        {
            // Array covariance: this is the cached Invoice[] itself. Storing a non-Invoice into
            // the result throws ArrayTypeMismatchException.
            ModelObject[] aResult = m_vInvoices;
            return aResult;
        }

        //
        // Return the model value of an entry at a row according to
        // the columnIdentifier which equals the tag of the entry
        // attribute
        //
        public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow)
        {
            Invoice aInvoice = m_vInvoices[fRow];

            // Checked before "Category" and "CategoryIcon", so an identifier the icon helper
            // accepts never gets a category button.
            if (TableIconHelper.IsIcon(sColumnIdentifier))
            {
                return TableIconHelper.GetIcon(sColumnIdentifier, aInvoice);
            }
            else if (sColumnIdentifier == "Category")
            {
                // A null UserCategory is shown as an empty category.
                string sCategory = string.Empty;
                if (aInvoice.UserCategory != null)
                    sCategory = aInvoice.UserCategory;
                // Each call builds a new button with its own handler, bound to this row's invoice.
                CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(sCategory);
                aButton.Clicked += (object sender, EventArgs e) =>
                {
                    // Selects the clicked row before the category chooser opens, so the table
                    // selection matches the single invoice passed on.
                    tableView.SelectRow(fRow, false);
                    SelectCategory(aButton, new ModelObjectList()
                    {
                        aInvoice
                    });
                };
                return aButton;
            }
            else if (sColumnIdentifier == "CategoryIcon")
            {
                string sIconName = aInvoice.GetUserCategoryIconName();
                NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(sIconName, aInvoice.GetUserCategoryToolTip());
                aCatgoryIconButton.Activated += (object sender, EventArgs e) =>
                {
                    tableView.SelectRow(fRow, false);
                    SelectCategory(aCatgoryIconButton, new ModelObjectList()
                    {
                        aInvoice
                    });
                };
                return aCatgoryIconButton;
            }
            return aInvoice.GetTableValue(sColumnIdentifier);
        }

        //
        // Get number of rows of this view
        //
        public override int GetRowCount()
        {
            return m_vInvoices.Length;
        }

        //
        // Status bar update - callout function to get the value
        // of the column with the tag defined in this method
        //
        public override string GetStatusValueColumnTag()
        {
            return null;
        }

        /// <summary>
        /// A null invoice is ignored; fEdit picks Edit mode, otherwise Show.
        /// </summary>
        public void ShowInvoice(Invoice aInvoice, bool fEdit = false)
        {
            if (aInvoice == null)
                return;
            Payments.ShowInvoice(aInvoice, fEdit ? FormMode.Edit : FormMode.Show);
        }

        public override void DoubleClick(ModelTableView aTable)
        {
            // With several rows selected, only the first selected object is opened.
            Invoice aInvoice = aTable.GetFirstSelectedObject() as Invoice;
            ShowInvoice(aInvoice);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            Invoice aInvoice = aTable.GetFirstSelectedObject() as Invoice;
            ShowInvoice(aInvoice);
        }
    }
}
