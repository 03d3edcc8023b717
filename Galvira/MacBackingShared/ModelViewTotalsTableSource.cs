/*
 * Supplies rows for a category totals table from a CategoryTotalsView, caching its item array at
 * construction and on ReloadCache and indexing into it for every row query. GetValue turns tree
 * values into clickable expand cells styled by item kind (placeholder, ghost, header) and budget
 * ratings into colored circle images, and header rows get an alternate background. Expansion from
 * clicks, arrows and plus/minus goes to the view with the Expense bucket for category items and
 * the Income bucket for income items; other item kinds are ignored. Double-click and space bar
 * open the selected item's statement entry or its category in an edit form.
 */
using System;
using AppKit;
using CoreGraphics;
using ModelIO;
using Galvira.AppBase;
using Galvira.AppTheme;
using Galvira.FinModel;
using Galvira.Resources;
using Galvira.Mac;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.TableProcessing;

namespace Galvira.MacBackingShared
{
    public class ModelViewTotalsTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {
        CategoryTotalsView m_aTotalView = null;
        CategoryTotalsItem[] m_vItems;

		public ModelViewTotalsTableSource(CategoryTotalsView aTotalView, IMainWindow aMainWindow) :
            base(aTotalView, aMainWindow)
        {
            m_aTotalView = aTotalView;
            // Loaded immediately so the first row queries have data; later refreshes go through
            // ReloadCache.
            m_vItems = m_aTotalView.GetObjects();
		}

		public override void ReloadCache()
		{
            m_vItems = m_aTotalView.GetObjects();
		}

		public override ModelObject[] GetAllObjects()
		{
			return m_vItems;
		}

		public override ModelObject GetObject(int nRow)
		{
			return m_vItems[nRow];
		}

		public override int GetRowCount()
		{
			return m_vItems.Length;
		}

		public override string GetStatusValueColumnTag()
		{
			return null; // NOT STATUS
		}

		public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
		{
			// fRow indexes the cached item array and must be below GetRowCount for the same cache.
			CategoryTotalsItem aItem = m_vItems[fRow];
			object aValue = aItem.GetTableValue(sIdentifer);

			switch (sIdentifer)
			{
				case "CategoryTree":
					ICategoryTreeCellContent aCategoryTree = aValue as ICategoryTreeCellContent;
					if (aCategoryTree != null)
					{
                        // Placeholder items get the secondary text color; every other item kind
                        // gets the primary one.
                        bool bNormalItem = (aItem.ItemType != CategoryTotalsItemType.PlaceholderItem);

                        CategoryExpandTableCell aTable = new CategoryExpandTableCell(aCategoryTree, false);
                        aTable.TextColor = bNormalItem ? AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary : AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;

                        NSColor aIconColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
                        // Ghost items fade the icon by blending it half with the background and
                        // dim whichever text color was chosen above, so this step has to follow
                        // the TextColor assignment.
                        if (aItem.IsGhost)
                        {
                            aIconColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBackground.BlendedColor(0.5f, aIconColor);
                            aTable.TextColor = NSColorExtentions.ThemeDisabled(aTable.TextColor);
                        }

                        aTable.IconColor = aIconColor;

                        // Header rows are set in a bold 12-point system font, matching the
                        // alternate background GetRowColor gives them.
                        if (aItem.IsHeader)
                        {
                            aTable.Font = NSFont.BoldSystemFontOfSize(12f);
                        }

                        // A click toggles expansion directly, without the single-selection check
                        // the keyboard handlers apply.
                        aTable.Clicked += (object e, EventArgs s) => {
                            _ToggleExpandItem(aItem);
                        };

                        return aTable;
					}
					// If the value is not tree cell content, control falls through to the icon
					// check and the raw value is returned.
					break;

				case "BudgetRating":
                    // Ratings other than the three handled below leave no image, so the raw value
                    // is returned for them.
                    CategoryTotalsBudgetRating fBudgetRating = (CategoryTotalsBudgetRating) aValue;
                    NSImage aImageColor = null;
                    switch (fBudgetRating)
                    {
                        case CategoryTotalsBudgetRating.UnderBudget:
                            aImageColor = Image.CreateColorCircle(new CGSize(14f, 14f), AppThemeImplBase<NSColor>.Singleton.ShinyColorIconSuccess, null);
                            break;

                        case CategoryTotalsBudgetRating.OverBudget:
                            aImageColor = Image.CreateColorCircle(new CGSize(14f, 14f), AppThemeImplBase<NSColor>.Singleton.ShinyColorIconWarn, null);
                            break;

                        case CategoryTotalsBudgetRating.FarOverBudget:
                            aImageColor = Image.CreateColorCircle(new CGSize(14f, 14f), AppThemeImplBase<NSColor>.Singleton.ShinyColorIconError, null);
                            break;
                    }

                    // Only a created and valid image replaces the value with an image button.
                    if (aImageColor != null && aImageColor.IsValid)
                    {
                        aValue = TableCellHelpers.GetImageButton(aImageColor, null);
                    }

					break;

				default:
					break;
			}

			// Runs after the switch, so in an icon column the helper's icon replaces whatever the
			// switch produced, except a tree cell, which has already been returned.
			if (TableIconHelper.IsIcon(sIdentifer))
			{
				return TableIconHelper.GetIcon(sIdentifer, aItem);
			}

			return aValue;
		}

		public override NSColor GetRowColor(NSTableView aTableView, nint nRow)
		{
            // With no cache, or a row at or beyond the item count, a clear background is returned
            // instead of indexing the array.
            if (m_vItems == null || m_vItems.Length <= nRow)
            {
                return NSColor.Clear;
            }

            CategoryTotalsItem aItem = m_vItems[nRow];
			if (aItem.IsHeader)
			{
				return AppThemeImplBase<NSColor>.Singleton.ShinyColorAlternateRow;
			}

			return NSColor.Clear;
		}

		public override void SpaceBarPressed(ModelTableView sortableTableView)
		{
            _ShowItem();
		}

		public override void DoubleClick(ModelTableView sortableTableView)
		{
            _ShowItem();
		}

        public override bool PlusPressed()
        {
            return _ExpandSeletedItem();
		}

		public override bool MinusPressed()
		{
            return _CollapseSeletedItem();
		}

		public override bool RightArrowPressed()
		{
            return _ExpandSeletedItem();
		}

		public override bool LeftArrowPressed()
		{
            return _CollapseSeletedItem();
		}

		bool _ExpandSeletedItem()
		{
            // Keyboard expansion acts only when exactly one row is selected; none or several
            // return false and leave the view alone.
            if (Table.SelectedRowCount != 1)
            {
                return false;
            }

            CategoryTotalsItem aItem = Table.GetFirstSelectedObject() as CategoryTotalsItem;
			if (aItem == null)
			{
				return false;
			}

			return _ExpandItem(aItem);
		}

		bool _CollapseSeletedItem()
		{
			if (Table.SelectedRowCount != 1)
            {
                return false;
            }

            CategoryTotalsItem aItem = Table.GetFirstSelectedObject() as CategoryTotalsItem;
			if (aItem == null)
			{
				return false;
			}

			return _CollapseItem(aItem);
		}

		/// <summary>
		/// Maps item kind to bucket: category items are expenses, income items are income; other
		/// kinds return false without touching the view, otherwise the view's own result is
		/// returned.
		/// </summary>
		bool _ExpandItem(CategoryTotalsItem aItem)
		{
			switch (aItem.ItemType)
			{
				case CategoryTotalsItemType.CategoryItem:
                    return m_aTotalView.Expand(CategoryTotalsBucket.Expense, aItem.Category);

				case CategoryTotalsItemType.IncomeItem:
                    return m_aTotalView.Expand(CategoryTotalsBucket.Income, aItem.Category);

                default:
                    break;
			}

			return false;
		}

		bool _CollapseItem(CategoryTotalsItem aItem)
		{
			switch (aItem.ItemType)
			{
				case CategoryTotalsItemType.CategoryItem:
                    return m_aTotalView.Collapse(CategoryTotalsBucket.Expense, aItem.Category);

				case CategoryTotalsItemType.IncomeItem:
                    return m_aTotalView.Collapse(CategoryTotalsBucket.Income, aItem.Category);

                default:
                    break;
			}

			return false;
		}

		void _ToggleExpandItem(CategoryTotalsItem aItem)
		{
			switch (aItem.ItemType)
			{
				case CategoryTotalsItemType.CategoryItem:
					m_aTotalView.ToggleExpanded(CategoryTotalsBucket.Expense, aItem.Category);
					break;

                case CategoryTotalsItemType.IncomeItem:
                    m_aTotalView.ToggleExpanded(CategoryTotalsBucket.Income, aItem.Category);
					break;

				default:
					break;
			}
		}

		void _ShowItem()
		{
            // An item with a payment opens only that entry, and only if it is an AcctStmtEntry; in
            // that case its category is never opened, even when the entry is of another type.
            CategoryTotalsItem aItem = Table.GetFirstSelectedObject() as CategoryTotalsItem;
			if (aItem == null)
			{
				return;
			}

            // Uses the shared main window controller's Payments, not the helper inherited from the
            // base class.
            Payments aPayments = BankingMainWindowController.Shared.Payments;
			if (aItem.Paymt != null)
			{
                AcctStmtEntry aEntry = aItem.Paymt as AcctStmtEntry;
                if (aEntry != null)
                {
                    aPayments.ShowStmtEntry(aEntry, FormMode.Edit, null);
                }
			}
			else if (aItem.Category != null && aItem.Category.FullName != Categories.NeedCategoryName)
			{
				// A category whose full name equals Categories.NeedCategoryName is not opened.
				aPayments.ShowCategory(aItem.Category, FormMode.Edit);
			}
		}
	}
}
