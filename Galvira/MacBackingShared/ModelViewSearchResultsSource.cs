/*
 * Shows the payments of a search result in a model table view, caching the array the search view
 * returns. Every column sorts descending by default. Category cells become buttons that select
 * their row and open the category chooser. Double-click and the space bar show the first selected
 * payment read-only, with no edit path.
 */
using AppKit;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	internal class ModelViewSearchResultsSource : BankingModelViewTableSource, IContextMenuTableActions
	{
		private Paymt[] m_vSearchResult;

		private SearchView m_aSearchView;

		public ModelViewSearchResultsSource(SearchView aSearchView, IMainWindow aMainWindow)
			: base(aSearchView, aMainWindow)
		{
			m_aSearchView = aSearchView;
			// Same assignment as ReloadCache, made here so the rows exist before the table first
			// asks.
			m_vSearchResult = aSearchView.GetObjects();
		}

		public override int RowHeightInTextLines()
		{
			return 2;
		}

		public override void ReloadCache()
		{
			m_vSearchResult = m_aSearchView.GetObjects();
		}

		public override bool CanUserResizeColumn(string sColumnIdentifier)
		{
			return sColumnIdentifier != "Icon";
		}

		public override bool IsColumnDefaultAscending(string sColumnIdentifier)
		{
			// Every column starts in descending order when first sorted.
			return false;
		}

		public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
		{
			Paymt aPaymt = m_vSearchResult[fRow];
			// Order matters: Category is handled before the icon test, while CategoryIcon comes
			// after it. If IsIcon accepted "CategoryIcon", the helper's icon would be returned
			// instead of the button.
			if (sIdentifer == "Category")
			{
				// The cast to string throws if the column value is not a string.
				string sCategory = Categories.FormatCategoryForGrid((string)aPaymt.GetTableValue(sIdentifer));
				CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(sCategory);
				aButton.Clicked += delegate
				{
					tableView.SelectRow(fRow, false);
					SelectCategory(aButton, new ModelObjectList { aPaymt });
				};
				return aButton;
			}

			if (TableIconHelper.IsIcon(sIdentifer))
			{
				return TableIconHelper.GetIcon(sIdentifer, aPaymt);
			}

			if (sIdentifer == "CategoryIcon")
			{
				string userCategoryIconName = aPaymt.GetUserCategoryIconName();
				NSButton aCatgoryIconButton = TableCellHelpers.GetCategoryIconButton(userCategoryIconName, aPaymt.GetUserCategoryToolTip());
				aCatgoryIconButton.Activated += delegate
				{
					Table.SelectRow(fRow, false);
					SelectCategory(aCatgoryIconButton, new ModelObjectList { aPaymt });
				};
				return aCatgoryIconButton;
			}
			return aPaymt.GetTableValue(sIdentifer);
		}

		public override ModelObject GetObject(int nRow)
		{
			return m_vSearchResult[nRow];
		}

		public override ModelObject[] GetAllObjects()
		{
			return m_vSearchResult;
		}

		public override int GetRowCount()
		{
			return m_vSearchResult.Length;
		}

		public override string GetStatusValueColumnTag()
		{
			return "Value";
		}

		public override void DoubleClick(ModelTableView sortableTableView)
		{
			ShowFormForSelectedRow(sortableTableView);
		}

		public override void SpaceBarPressed(ModelTableView aTable)
		{
			ShowFormForSelectedRow(aTable);
		}

		private void ShowFormForSelectedRow(ModelTableView aTable)
		{
			Paymt paymt = aTable.GetFirstSelectedObject() as Paymt;
			// A missing selection reaches ShowPaymt as null, because the 'as' cast yields null.
			Payments.ShowPaymt(paymt);
		}
	}
}
