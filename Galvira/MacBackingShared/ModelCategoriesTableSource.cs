/*
 * Feeds a CategoriesView's categories into a model table, one row per category. The constructor
 * and ReloadCache store the view's current object array, and every row index used by GetValue,
 * GetObject, GetRowCount and _SelectRow refers to that stored array, so ReloadCache has to run
 * after the view's contents change. Tree cells toggle expansion when clicked, arrow and plus or
 * minus keys expand or collapse the selected category, and double-click or space opens the
 * category form. Sort column, scroll position and column layout come from the view.
 */
using System;
using AppKit;
using Foundation;
using Galvira.FinModel;
using Galvira.BankingForms;
using Galvira.AppBase;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public class ModelCategoriesTableSource : BaseModelTableSource
	{
		#region · Constructor ·

		public ModelCategoriesTableSource (CategoriesView aCategoriesView)
			: base (aCategoriesView)
		{
			m_aCategoriesView = aCategoriesView;

			ReloadCache ();
		}

		/// <summary>
		/// Each row is one text line high.
		/// </summary>
		public override int RowHeightInTextLines ()
		{
			return 1;
		}

		#endregion

		#region · Methods ·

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

		/// <summary>
		/// The window may resize a column only if the view's layout has it and its display style
		/// carries the Autosizable flag; an unknown identifier gives false.
		/// </summary>
		public override bool CanWindowResizeColumn(string sColumnIdentifier)
		{
			FinModel.TableColumn aTableColumn = m_aCategoriesView.TableLayout.FindColumn(sColumnIdentifier);
			if (aTableColumn != null && (aTableColumn.DisplayStyle & FinModel.ModelDisplayStyle.Autosizable) != 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// No column defaults to ascending order.
		/// </summary>
		public override bool IsColumnDefaultAscending (string sColumnIdentifier)
		{
			return false;
		}

		/// <summary>
		/// Returns a cell's display value. Tree-cell content becomes a clickable
		/// CategoryExpandTableCell, icon columns get an icon from TableCellHelpers, and anything
		/// else is returned as the category supplies it. fRow indexes the stored array and must be
		/// below GetRowCount.
		/// </summary>
		public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
		{
			Category aCategory = m_vCategory [fRow];

			object aValue = aCategory.GetTableValue (sIdentifer);
			if (aValue is CategoryTreeCellContent)
			{
				CategoryTreeCellContent aCategoryContent = aValue as CategoryTreeCellContent;
				String sLabel = aCategoryContent.Label;
				String sIconName = aCategoryContent.IconName;

				// Ghost categories get disabled text and an icon tint blended halfway toward the
				// background.
				NSColor aTextColor= aCategory.IsGhost ? AppTheme.Singleton.ShinyColorTextSecondary.ThemeDisabled () : AppTheme.Singleton.ShinyColorTextSecondary;
				NSColor aTintColor= AppTheme.Singleton.ShinyColorTextSecondary;
				if (aCategory.IsGhost)
				{
					aTintColor=AppTheme.Singleton.ShinyColorBackground.BlendedColor (0.5f, aTintColor);
				}

				CategoryExpandTableCell aCell = new CategoryExpandTableCell (aCategoryContent){ TextColor=aTextColor, IconColor=aTintColor};
				// A click first selects the category's row, then toggles expansion only when the
				// category has child categories.
				aCell.Clicked += delegate
				{ 
					_SelectRow (aCategory);
					if (aCategory.HasChildCategories)
					{
						aCategory.ToggleExpanded ();
			
					}
				};

				return aCell;
			}
			else if (TableCellHelpers.IsIcon (sIdentifer))
			{
					return TableCellHelpers.GetIcon (sIdentifer, aCategory);
			}
			
			return aValue;
		}

		/// <summary>
		/// Looks the category up in the stored array; when it is absent, IndexOf gives -1 and the
		/// selection stays as it is. Otherwise the row replaces the current selection rather than
		/// extending it.
		/// </summary>
		void _SelectRow(Category aCategory)
		{
			int nRow = Array.IndexOf<Category> (m_vCategory, aCategory);
			if (nRow != -1)
			{
				Table.SelectRow (nRow, false);
			}
		}

		public override ModelObject GetObject(int nRow)
		{
			return m_vCategory [nRow];
		}

		/// <summary>
		/// Returns the stored array itself, not a copy.
		/// </summary>
		public override ModelObject [] GetAllObjects()
		{
			ModelObject [] vObjects = m_vCategory;

			return vObjects;
		}

		/// <summary>Show, edit, delete, new.</summary>
		public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

		public override int GetRowCount()
		{
			return m_vCategory.Length;
		}

		public override string GetStatusValueColumnTag()
		{
			return null;
		}

		/// <summary>
		/// Opens the first selected category in an OK/Cancel edit form; does nothing when no row is
		/// selected.
		/// </summary>
		public override void DoubleClick(ModelTableView aTableView)
		{
			Category aCategory = (Category)aTableView.GetFirstSelectedObject ();
			if (aCategory == null)
			{
				return;
			}
			_ShowCategory (aCategory);
		}

		public override void SpaceBarPressed(ModelTableView aTable)
		{
			Category aCategory = (Category)aTable.GetFirstSelectedObject ();
			_ShowCategory (aCategory);
		}

		public override bool RightArrowPressed()
		{
			return _ExpandSelectedItem ();
		}

		public override bool PlusPressed()
		{
			return _ExpandSelectedItem ();
		}

		public override bool LeftArrowPressed()
		{
			return _CollapseSelectedItem ();
		}

		public override bool MinusPressed()
		{
		   	return _CollapseSelectedItem ();
		}

		/// <summary>
		/// Returns true only when it expanded something. No selection, no child categories or an
		/// already expanded category all give false.
		/// </summary>
		bool _ExpandSelectedItem()
		{
			Category aCategory = (Category)Table.GetFirstSelectedObject ();
			if (aCategory != null && aCategory.HasChildCategories && !aCategory.IsExpanded)
			{
				aCategory.Expand ();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Mirror of _ExpandSelectedItem: returns true only when an expanded category with children
		/// was collapsed.
		/// </summary>
		bool _CollapseSelectedItem()
		{
		    Category aCategory = (Category)Table.GetFirstSelectedObject ();
			if (aCategory != null && aCategory.HasChildCategories && aCategory.IsExpanded)
			{
				aCategory.Collapse ();
				return true;
			}
			return false;
		}

		void _ShowCategory(Category aCategory)
		{
			Payments.ShowCategory (aCategory, FormMode.EditOkCancel);
		}

		#endregion

		#region · Members ·

		CategoriesView m_aCategoriesView;
		/// <summary>
		/// Row-ordered snapshot of the view's categories, replaced on each ReloadCache.
		/// </summary>
		Category[] m_vCategory;
		#endregion
	}
}
