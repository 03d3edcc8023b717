/*
 * Feeds a table of categories: it caches the category array from a CategoriesView and answers row
 * count, object and cell-value requests by index into that cache. Tree cells get text and icon
 * colors dimmed for ghost categories, plus a click handler that selects the row and toggles
 * expansion. Arrow and plus/minus keys expand or collapse the selected category, while
 * double-click and space bar open it for editing through the inherited Payments helper.
 * ReloadCache must run after the view's objects change, since every lookup reads the cached array.
 */
using System;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.AppTheme;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.TableProcessing;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
    public class ModelViewCategoriesTableSource : BankingModelViewTableSource
    {
        CategoriesView m_aCategoriesView = null;
        Category[] m_vCategory = null;

		public ModelViewCategoriesTableSource(CategoriesView aCategoriesView, IMainWindow aMainWindow) : 
            base(aCategoriesView, aMainWindow)
        {
            m_aCategoriesView = aCategoriesView;
			// Filled here so row queries work before any explicit reload; the array holds whatever
			// GetObjects returned at that moment.
			ReloadCache();
		}

        public override int RowHeightInTextLines()
        {
            return 1;
        }

        public override string GetTableSortedColumnIdentifer()
        {
            return m_aCategoriesView.SortColumn;
        }

		public override void ReloadCache()
		{
            m_vCategory = m_aCategoriesView.GetObjects();
		}

        public override TableScrollPosition GetScrollPosition()
        {
            return m_aCategoriesView.DefaultScrollPosition;
        }

		public override bool CanUserResizeColumn(string sColumnIdentifier)
		{
			return true;
		}

		public override bool CanWindowResizeColumn(string sColumnIdentifier)
		{
            TableColumn aColumn = m_aCategoriesView.TableLayout.FindColumn(sColumnIdentifier);
            // Only columns found in the layout whose display style includes the WindowResize flag
            // grow with the window; an unknown identifier gives false.
            if (aColumn != null && aColumn.DisplayStyle.HasFlag(ColumnDisplayStyle.WindowResize))
            {
                return true;
            }

            return false;
		}

		public override bool IsColumnDefaultAscending(string sColumnIdentifier)
		{
			return false;
		}

        public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
		{
            // fRow indexes the cached array, so it must be below the count GetRowCount reports for
            // the same cache.
            Category aCategory = m_vCategory[fRow];
			object aValue = aCategory.GetTableValue(sIdentifer);

            if (aValue is CategoryTreeCellContent aCategoryTreeCellContent)
            {
                string sLabel = aCategoryTreeCellContent.Label;
                string sIconName = aCategoryTreeCellContent.IconName;
                
                // Ghost categories get the theme's disabled variant of the secondary text color;
                // all others use that color unchanged.
                NSColor aTextColor = (aCategory.IsGhost ? NSColorExtentions.ThemeDisabled(AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary) : AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary);
                NSColor aIconColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
                if (aCategory.IsGhost)
                {
                    // A ghost's icon is faded by mixing the secondary text color half-and-half
                    // (0.5) with the background color.
                    aIconColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBackground.BlendedColor(0.5f, aIconColor);
                }

                CategoryExpandTableCell aCell = new CategoryExpandTableCell(aCategoryTreeCellContent, false)
                {
                    TextColor = aTextColor,
                    IconColor = aIconColor
                };
                // Selects the clicked row first, then toggles only categories that have children,
                // so a click on a leaf just selects it.
                aCell.Clicked += (object e, EventArgs s) => {
                    _SelectRow(aCategory);
                    if (aCategory.HasChildCategories)
                    {
                        aCategory.ToggleExpanded();
                    }
                };
                return aCell;
            }
            else if (TableIconHelper.IsIcon(sIdentifer))
            {
                return TableIconHelper.GetIcon(sIdentifer, aCategory);
            }

            return aValue; 
		}

		void _SelectRow(Category aCategory)
		{
			// Looks the category up in the current cache; if it is not found there, no row is
			// selected.
			int iRow = Array.IndexOf(m_vCategory, aCategory);
			if (iRow != -1)
			{
				Table.SelectRow(iRow, false);
			}
		}

		public override ModelObject GetObject(int nRow)
		{
            return m_vCategory[nRow];
		}

		public override ModelObject[] GetAllObjects()
		{
            return m_vCategory;
		}

		public override int GetRowCount()
		{
			return m_vCategory.Length;
		}

		public override string GetStatusValueColumnTag()
		{
			return null; // NOT STATUS
		}

		public override void DoubleClick(ModelTableView aTableView)
		{
			Category aCategory = (Category) aTableView.GetFirstSelectedObject();
			if (aCategory == null)
			{
				return;
			}

            _ShowCategory(aCategory);
		}

		public override void SpaceBarPressed(ModelTableView aTable)
		{
			Category aCategory = (Category) aTable.GetFirstSelectedObject();
			_ShowCategory(aCategory);
		}

		public override bool RightArrowPressed()
		{
            return _ExpandSelectedItem();
		}

        public override bool PlusPressed()
        {
            return _ExpandSelectedItem();
		}

		public override bool LeftArrowPressed()
		{
            return _CollapseSelectedItem();
		}

        public override bool MinusPressed()
        {
            return _CollapseSelectedItem();
		}

		/// <summary>
		/// The result reports whether the key press caused an expansion: no selection, a leaf, or
		/// an already expanded category give false.
		/// </summary>
		bool _ExpandSelectedItem()
		{
			Category aSelectedCategory = (Category) Table.GetFirstSelectedObject();
			if (aSelectedCategory != null &&
                aSelectedCategory.HasChildCategories &&
                !aSelectedCategory.IsExpanded)
			{
                aSelectedCategory.Expand();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Mirror of the expand helper: true only when a selected category with children was
		/// expanded and is now collapsed.
		/// </summary>
		bool _CollapseSelectedItem()
		{
			Category aSelectedCategory = (Category) Table.GetFirstSelectedObject();
			if (aSelectedCategory != null &&
                aSelectedCategory.HasChildCategories &&
                aSelectedCategory.IsExpanded)
			{
				aSelectedCategory.Collapse();
				return true;
			}

			return false;
		}

		void _ShowCategory(Category aCategory)
		{
            // Opens the edit form through the Payments helper inherited from the banking base
            // class.
            this.Payments.ShowCategory(aCategory, FormMode.Edit);
		}
	}
}
