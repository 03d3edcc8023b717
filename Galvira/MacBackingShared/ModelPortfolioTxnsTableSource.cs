/*
 * Feeds a portfolio-transactions table from an AcctPortfTxnsView through an array snapshot taken
 * at construction and on each ReloadCache. Cell values, row counts and row objects are all read
 * from that snapshot. Icon columns are rendered through TableCellHelpers, and all other columns
 * ask the transaction itself. Space bar and double-click both open the transaction in
 * PortfTxnPanel over the shared main window.
 */
using Galvira.BankingViews;
using Galvira.BankingForms;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	internal class ModelPortfolioTxnsTableSource : BaseModelTableSource, IContextMenuTableActions
	{
		readonly AcctPortfTxnsView m_aAcctPortfView;
		AcctPortfTxn[] m_vPortfTxn;

		public ModelPortfolioTxnsTableSource(AcctPortfTxnsView aAcctPortfView)
			: base(aAcctPortfView)
		{
			m_aAcctPortfView = aAcctPortfView;
			ReloadCache();
		}

		public override int RowHeightInTextLines()
		{
			return 2;
		}

		/// <summary>
		/// Until this runs again, the table does not see changes in the view, and row indices still
		/// refer to the old array.
		/// </summary>
		public override void ReloadCache()
		{
			m_vPortfTxn = m_aAcctPortfView.GetObjects();
		}

		public override bool CanUserResizeColumn(string sColumnIdentifier)
		{
			return sColumnIdentifier != "Icon";
		}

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
			AcctPortfTxn aPortfTxn = m_vPortfTxn[fRow];
			if (TableCellHelpers.IsIcon(sColumnIdentifier))
			{
				return TableCellHelpers.GetIcon(sColumnIdentifier, aPortfTxn);
			}
			else
			{
				return aPortfTxn.GetTableValue(sColumnIdentifier);
			}
		}

		public override int GetRowCount()
		{
			return m_vPortfTxn.Length;
		}

		public override string GetStatusValueColumnTag()
		{
			return "Value";
		}

		public override void SpaceBarPressed(ModelTableView aTable)
		{
			AcctPortfTxn aPortfTxn = aTable.GetFirstSelectedObject() as AcctPortfTxn;
			if (aPortfTxn == null) return;

			PortfTxnPanel.Show(BankingMainWindowController.Shared, aPortfTxn);
		}

		public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

		/// <summary>
		/// Unlike SpaceBarPressed, which acts on the first selected row of any selection, this
		/// ignores the click unless exactly one row is selected.
		/// </summary>
		public override void DoubleClick(ModelTableView aTable)
		{
			if (aTable.SelectedRowCount != 1) return;
			AcctPortfTxn aPortfTxn = aTable.GetFirstSelectedObject() as AcctPortfTxn;
			if (aPortfTxn == null) return;

			PortfTxnPanel.Show(BankingMainWindowController.Shared, aPortfTxn);
		}
	} // end class
} // end namespace
