/*
 * Feeds a category totals table from a CategoryTotalsView: the view's item array is cached at
 * construction and on ReloadCache, and every row lookup, count, value and row color reads that
 * cache. GetValue turns each item into cell content per column identifier, building an expandable
 * category tree cell and a budget rating dot, and a click on the tree cell toggles expansion in
 * the view. Plus and right arrow expand the single selected row, and minus and left arrow collapse
 * it. Space and double click open the selected payment or category through the main window's
 * Payments form.
 */
using System;

using AppKit;

using Galvira.AppBase;
using Galvira.AppBase.Mac;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
   /// <summary>
   /// Table source for (hierarchical) category totals.
   /// </summary>
   public class ModelTotalsTableSource : BaseModelTableSource, IContextMenuTableActions
   {
      private Galvira.BankingViews.CategoryTotalsView m_aTotalView;
      /// <summary>
      /// Row indexes used by the table address this cached array, which only ReloadCache replaces.
      /// </summary>
      private FinModel.CategoryTotalsItem[] m_vItems;

      public ModelTotalsTableSource(Galvira.BankingViews.CategoryTotalsView aTotalView)
         : base(aTotalView)
      {
         m_aTotalView = aTotalView;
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

      /// <summary>
      /// nRow must lie between 0 and GetRowCount() - 1.
      /// </summary>
      public override ModelObject GetObject(int nRow)
      {
         return m_vItems[nRow];
      }

      /// <summary>Show, edit, delete, new.</summary>
      public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

      public override int GetRowCount()
      {
         return m_vItems.Length;
      }

      public override string GetStatusValueColumnTag()
      {
         return null;
      }

      public override object GetValue(ModelTableView tableView, String sIdentifer, int fRow)
      {
         FinModel.CategoryTotalsItem aItem = m_vItems[fRow];
         // The raw model value is fetched first. The column cases below may replace it, and any
         // identifier they do not handle goes on to the icon check and is then returned unchanged.
         Object o = aItem.GetTableValue(sIdentifer);
         switch (sIdentifer)
         {
            case "CategoryTree":
               ICategoryTreeCellContent aCellContent = (o as ICategoryTreeCellContent);
               if (aCellContent != null)
               {
                  // Summary rows get the secondary text color. Header rows also get a bold
                  // 12-point font, and ghost rows are dimmed on top of either.
                  bool bIsSummary = (aItem.ItemType == CategoryTotalsItemType.Summary);

                  CategoryExpandTableCell aTableCell = new CategoryExpandTableCell(aCellContent, false);
                  NSColor aTextColor = bIsSummary ?
                     AppTheme.Singleton.ShinyColorTextSecondary :
                     AppTheme.Singleton.ShinyColorTextPrimary;
                  NSColor aIconColor = AppTheme.Singleton.ShinyColorTextSecondary;
                  if (aItem.IsGhost)
                  {
                     // Ghost rows blend the icon color halfway toward the background.
                     aIconColor = AppTheme.Singleton.ShinyColorBackground.BlendedColor(.5f, aIconColor);
                     aTextColor = aTextColor.ThemeDisabled();
                  }
                  aTableCell.IconColor = aIconColor;
                  aTableCell.TextColor = aTextColor;

                  if (aItem.IsHeader)
                  {
                     aTableCell.Font = NSFont.BoldSystemFontOfSize(12);
                  }

                  // The handler captures this row's item, so a click toggles that category
                  // whatever the current selection is.
                  aTableCell.Clicked += (e, o) => _ToggleExpandItem(aItem);
                  return aTableCell;
               }
               // Content that is not an ICategoryTreeCellContent leaves the raw value in o, to be
               // returned as is.
               break;

            case "BudgetRating":
               CategoryTotalsBudgetRating eRating = (CategoryTotalsBudgetRating)o;
               NSImage aRatingImage = null;
               // Any rating other than these three leaves the image null, which gives no cell
               // content below.
               switch (eRating)
               {
                  case CategoryTotalsBudgetRating.BelowBudget:
                     aRatingImage = Image.CreateColorCircle(new CoreGraphics.CGSize(14, 14), AppTheme.Singleton.ShinyColorIconSuccess, (NSColor)null);
                     break;
                  case CategoryTotalsBudgetRating.AboveBudget:
                     aRatingImage = Image.CreateColorCircle(new CoreGraphics.CGSize(14, 14), AppTheme.Singleton.ShinyColorIconWarn, (NSColor)null);
                     break;
                  case CategoryTotalsBudgetRating.FarAboveBudget:
                     aRatingImage = Image.CreateColorCircle(new CoreGraphics.CGSize(14, 14), AppTheme.Singleton.ShinyColorIconError, (NSColor)null);
                     break;
               }
               o = (aRatingImage != null && aRatingImage.IsValid) ? TableCellHelpers.GetImageButton(aRatingImage) : null;   // no dot without a budget
               break;
         }

         // Icon columns ignore o and get their content from TableCellHelpers.GetIcon for the whole
         // item.
         if (TableCellHelpers.IsIcon(sIdentifer))
         {
            return TableCellHelpers.GetIcon(sIdentifer, aItem);
         }

         return o;
      }

      public override NSColor GetRowColor(NSTableView aTableView, nint nRow)
      {
         // A missing cache or a row past the end gets a clear background instead of an exception;
         // only header rows are shaded.
         if (m_vItems == null)
         {
            return NSColor.Clear;
         }
         else if (m_vItems.Length <= nRow)
         {
            return NSColor.Clear;
         }

         if (m_vItems[nRow].IsHeader)
         {
            return AppTheme.Singleton.ShinyColorAlternateRow;
         }
         else
         {
            return NSColor.Clear;
         }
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

      /// <summary>
      /// Acts only when exactly one row is selected and it holds a CategoryTotalsItem; otherwise
      /// the key handler returns false.
      /// </summary>
      private bool _ExpandSeletedItem()
      {
         if (Table.SelectedRowCount != 1)
         {
            return false;
         }
         CategoryTotalsItem aItem = (Table.GetFirstSelectedObject() as CategoryTotalsItem);
         if (aItem == null)
         {
            return false;
         }
         return _ExpandItem(aItem);
      }

      private bool _CollapseSeletedItem()
      {
         if (Table.SelectedRowCount != 1)
         {
            return false;
         }
         CategoryTotalsItem aItem = (Table.GetFirstSelectedObject() as CategoryTotalsItem);
         if (aItem == null)
         {
            return false;
         }
         return _CollapseItem(aItem);
      }

      private bool _ExpandItem(FinModel.CategoryTotalsItem aItem)
      {
         // Only Income and Expense items map to a bucket; any other item type, such as Summary,
         // returns false.
         switch (aItem.ItemType)
         {
            case CategoryTotalsItemType.Income:
               return m_aTotalView.Expand(CategoryTotalsBucket.Income, aItem.Category);
            case CategoryTotalsItemType.Expense:
               return m_aTotalView.Expand(CategoryTotalsBucket.Expense, aItem.Category);
         }
         return false;
      }

      private bool _CollapseItem(FinModel.CategoryTotalsItem aItem)
      {
         switch (aItem.ItemType)
         {
            case CategoryTotalsItemType.Income:
               return m_aTotalView.Collapse(CategoryTotalsBucket.Income, aItem.Category);
            case CategoryTotalsItemType.Expense:
               return m_aTotalView.Collapse(CategoryTotalsBucket.Expense, aItem.Category);
         }
         return false;
      }

      /// <summary>
      /// Uses the same bucket mapping as _ExpandItem, and other item types are ignored.
      /// </summary>
      private void _ToggleExpandItem(FinModel.CategoryTotalsItem aItem)
      {
         switch (aItem.ItemType)
         {
            case CategoryTotalsItemType.Income:
               m_aTotalView.ToggleExpanded(CategoryTotalsBucket.Income, aItem.Category);
               break;
            case CategoryTotalsItemType.Expense:
               m_aTotalView.ToggleExpanded(CategoryTotalsBucket.Expense, aItem.Category);
               break;
         }
      }

      private void _ShowItem()
      {
         // Uses the first selected row even when several rows are selected.
         CategoryTotalsItem aItem = (Table.GetFirstSelectedObject() as CategoryTotalsItem);
         if (aItem == null)
         {
            return;
         }
         BankingForms.Payments aPayments = BankingMainWindowController.Shared.Payments;
         // A payment on the row takes precedence: only account statement entries are opened, and a
         // payment of another type opens nothing, not even its category.
         if (aItem.Paymt != null)
         {
            AcctStmtEntry aAcctStmtEntry = (aItem.Paymt as AcctStmtEntry);
            if (aAcctStmtEntry != null)
            {
               // Bank Statement must be shown read-only.
               aPayments.ShowStmtEntry(aAcctStmtEntry, FormMode.Show);
            }
         }
         else if ((aItem.Category != null) && (aItem.Category.FullName != Categories.NeedCategoryName))
         {
            // Reached only for a non-null category whose full name differs from
            // Categories.NeedCategoryName.
            aPayments.ShowCategory(aItem.Category, FormMode.Show);
         }
      }
   }
}
