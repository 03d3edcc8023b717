/*
 * Supplies standing order rows to a model table view from an array cached from the standing orders
 * view, which ReloadCache refreshes. Beyond the usual row lookups, it reports the view's sort
 * column to the table. It also allows window-driven resizing only for columns flagged CanSizeToFit
 * in the view's table layout. Category cells become buttons that select their row and open the
 * category chooser. Double-click and the space bar show the first selected order.
 */
using AppKit;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	internal class ModelViewStandingOrdersTableSource : BankingModelViewTableSource, IContextMenuTableActions
	{
		private AcctStosView m_aAcctStosView;

		private AcctSto[] m_vStos;

		public ModelViewStandingOrdersTableSource(AcctStosView aAcctStosView, IMainWindow aMainWindow)
			: base(aAcctStosView, aMainWindow)
		{
			m_aAcctStosView = aAcctStosView;
			ReloadCache();
		}

		public override int RowHeightInTextLines()
		{
			return 2;
		}

		public override void ReloadCache()
		{
			m_vStos = m_aAcctStosView.GetObjects();
		}

		public override string GetTableSortedColumnIdentifer()
		{
			// The table takes its sorted column from the view, so the header follows the view's
			// SortColumn.
			return m_aAcctStosView.SortColumn ;
		}

		public override bool CanUserResizeColumn(string sColumnIdentifier)
		{
			return sColumnIdentifier != "Icon";
		}

		public override bool CanWindowResizeColumn(string sColumnIdentifier)
		{
			// An identifier missing from the layout gives null and so false. Otherwise the
			// CanSizeToFit bit decides: a DisplayStyle with that bit set returns true, and one
			// with only other bits set returns false.
			TableColumn tableColumn = m_aAcctStosView.TableLayout.FindColumn(sColumnIdentifier);
			if (tableColumn != null && (tableColumn.DisplayStyle & GridColumnStyles.CanSizeToFit) != 0)
			{
				return true;
			}

			return false;
		}

		public override string GetStatusValueColumnTag()
		{
			return "Value";
		}

		public override ModelObject GetObject(int nRow)
		{
			return m_vStos[nRow];
		}

		public override ModelObject[] GetAllObjects()
		{
			return m_vStos;
		}

		public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow)
		{
			AcctSto aAcctSto = m_vStos[fRow];
			if (sColumnIdentifier == "Category")
			{
				// The cast to string throws if the column value is not a string; a null value
				// passes.
				string sCategory = Categories.FormatCategoryForGrid((string)aAcctSto.GetTableValue(sColumnIdentifier));
				CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(sCategory);
						aButton.Clicked += delegate
						{
							tableView.SelectRow(fRow, false);
							SelectCategory(aButton, new ModelObjectList { aAcctSto });
						};
						return aButton;
			}

			if (sColumnIdentifier == "CategoryIcon")
			{
				string userCategoryIconName = aAcctSto.GetUserCategoryIconName();
				NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(userCategoryIconName, aAcctSto.GetUserCategoryToolTip());
				// The handler selects the row through the base Table property and not the
				// tableView parameter.
				aCatgoryIconButton.Activated += delegate
				{
					Table.SelectRow(fRow, false);
					SelectCategory(aCatgoryIconButton, new ModelObjectList { aAcctSto });
				};
				return aCatgoryIconButton;
			}
			// The icon test comes after both category branches, so those identifiers keep their
			// button cells.
			if (TableIconHelper.IsIcon(sColumnIdentifier))
			{
				return TableIconHelper.GetIcon(sColumnIdentifier, aAcctSto);
			}

			return aAcctSto.GetTableValue(sColumnIdentifier);
		}

		public override int GetRowCount()
		{
			return m_vStos.Length;
		}

		public override void DoubleClick(ModelTableView sortableTableView)
		{
			ShowFormForSelectedRow(sortableTableView);
		}

		public override void SpaceBarPressed(ModelTableView aTable)
		{
			ShowFormForSelectedRow(aTable);
		}

		/// <summary>
		/// fEdit defaults to false and both callers use the default, so only ShowPaymt runs from
		/// this class. The selection is cast with 'as', so anything that is not a Paymt arrives as
		/// null.
		/// </summary>
		private void ShowFormForSelectedRow(ModelTableView sortableTableView, bool fEdit = false)
		{
			Paymt paymt = sortableTableView.GetFirstSelectedObject() as Paymt;
			if (fEdit)
			{
				Payments.EditPaymt(paymt);
			}
			else
			{
				Payments.ShowPaymt(paymt);
			}
		}
	}
}
