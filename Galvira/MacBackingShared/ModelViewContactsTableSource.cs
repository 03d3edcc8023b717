using System.Collections.Generic;

using Foundation;
using AppKit;
using CoreGraphics;

using Galvira.FinModel;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.BankingViews;

namespace Galvira.MacBackingShared
{
    /// <summary>
    /// Table source for an OnlineContactsView. Rows come from a private list copy, so row indexes
    /// stay stable until ReloadCache runs again.
    /// </summary>
    public class ModelViewContactsTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        private Model m_aModel;
        private List<OnlineContact> m_vContact;
        private OnlineContactsView m_aOnlineContactsView;
        private OnlineContacts m_aContacts;


        //---------------------------------------------------------------------
        //
        // Constructor
        //
        //---------------------------------------------------------------------

        //
        // Constructor
        //
        public ModelViewContactsTableSource(OnlineContactsView aOnlineContactsView, IMainWindow aMainWindow) :
               base(aOnlineContactsView, aMainWindow)
        {
            m_aModel = aOnlineContactsView.Model;
            m_aOnlineContactsView = aOnlineContactsView;
            // This must come after m_aOnlineContactsView is assigned, because ReloadCache reads
            // that field.
            ReloadCache();
            m_aContacts = m_aModel.Contacts;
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
            // Copies into a new list, so later changes to the view's result do not shift rows
            // until the next reload.
            m_vContact = new List<OnlineContact>(m_aOnlineContactsView.GetObjects());
        }

        //
        // Get object from row
        //
        public override ModelObject GetObject(int nRow)
        {
            // nRow must be in 0..GetRowCount()-1; otherwise the list throws
            // ArgumentOutOfRangeException.
            return m_vContact[nRow];
        }

        //
        // Get number of rows of this view
        //
        public override int GetRowCount()
        {
            return m_vContact.Count;
        }

        //
        // Return the model value of an entry at a row according to
        // the columnIdentifier which equals the tag of the entry
        // attribute
        //
        public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
        {
            OnlineContact aContact = m_vContact[fRow];

            // Icon columns are resolved first, so an identifier the icon helper accepts never
            // reaches GetTableValue.
            if (TableIconHelper.IsIcon(sIdentifer))
            {
                return TableIconHelper.GetIcon(sIdentifer, aContact);
            }

            return aContact.GetTableValue(sIdentifer);
        }

        //
        // Get all objects
        //
        public override ModelObject[] GetAllObjects()
        {
            // ToArray returns a fresh array, so callers cannot alter the cached list through it.
            ModelObject[] aResult = m_vContact.ToArray();
            return aResult;
        }
        //
        // Status bar update - callout function to get the value
        // of the column with the tag defined in this method
        //
        public override string GetStatusValueColumnTag()
        {
            // Returning null names no column for the status bar value.
            return null;
        }

        /// <summary>
        /// Double click and space bar both open the same contact panel.
        /// </summary>
        public override void DoubleClick(ModelTableView aTable)
        {
            _ShowSelectedContact(aTable);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            _ShowSelectedContact(aTable);
        }

        private void _ShowSelectedContact(ModelTableView aTable)
        {
            // Only exactly one selected row opens a panel; zero or several selected rows do
            // nothing.
            if (aTable.SelectedRowCount != 1)
                return;

            OnlineContact aSelectedObject = aTable.GetFirstSelectedObject() as OnlineContact;
            // The "as" cast yields null when the selected object is not an OnlineContact.
            if (aSelectedObject == null)
                return;

            ContactPanel.ShowContact(BankingMainWindowController.Shared, aSelectedObject, FormMode.Show);
        }
    }
}
