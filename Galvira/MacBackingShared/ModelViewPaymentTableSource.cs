/*
 * Supplies account payment rows to a model table view from an array cached from the payments view,
 * which ReloadCache refreshes. Batch master rows expand and collapse through two routes: a chevron
 * button in the cell, or the left and right arrow keys. Each route calls Expand on the payment.
 * Category cells select their row and then open the category chooser. Double-click and the space
 * bar show the first selected payment.
 */
using AppKit;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	internal class ModelViewPaymentTableSource : BankingModelViewTableSource, IContextMenuTableActions
	{
		private AcctPaymtsView m_aAcctPaymtsView;

		private AcctPaymt[] m_vPayments;

		public ModelViewPaymentTableSource(AcctPaymtsView aAcctPaymtsView, IMainWindow aMainWindow)
			: base(aAcctPaymtsView, aMainWindow)
		{
			m_aAcctPaymtsView = aAcctPaymtsView;
			ReloadCache();
		}

		public override int RowHeightInTextLines()
		{
			return 2;
		}

		public override void ReloadCache()
		{
			m_vPayments = m_aAcctPaymtsView.GetObjects();
		}

		public override bool CanUserResizeColumn(string sColumnIdentifier)
		{
			// Only the Icon column keeps a fixed width.
			return sColumnIdentifier != "Icon";
		}

		public override ModelObject GetObject(int nRow)
		{
			return m_vPayments[nRow];
		}

		public override ModelObject[] GetAllObjects()
		{
			return m_vPayments;
		}

		public override object GetValue(ModelTableView aTableView, string sColumnIdentifier, int fRow)
		{
			AcctPaymt aPaymt = m_vPayments[fRow];
			if (sColumnIdentifier == "Chevron")
			{
				NSButton nSButton = TableCellHelpers.GetChevronButton(aPaymt.ChevronType);
				// When the helper returns no button or the chevron state is MasterExpandUnknown,
				// no button is returned. The identifier then falls through to the later checks and
				// ends at GetTableValue.
				if (nSButton != null && aPaymt.ChevronType != ModelChevronType.MasterExpandUnknown)
				{
					nSButton.Activated += delegate
					{
						// The handler toggles the row: an expanded master gets Expand(false) and a
						// collapsed one gets Expand(true). The row is selected first, but only if
						// it is not already selected.
						if (aPaymt != null && aPaymt.IsBatchMaster)
						{
							if (aPaymt.IsBatchExpanded)
							{
								if (aTableView.SelectedRow != fRow)
								{
									aTableView.SelectRow(fRow, false);
								}
								aPaymt.Expand(false);
							}
							else
							{
								if (aTableView.SelectedRow != fRow)
								{
									aTableView.SelectRow(fRow, false);
								}
								aPaymt.Expand(true);
							}
						}
					};
					return nSButton;
				}
			}

			if (sColumnIdentifier == "Category")
			{
				// The raw value is cast to string, so a non-string value would throw here, while
				// null passes the cast.
				string sCategory = Categories.FormatCategoryForGrid((string)aPaymt.GetTableValue(sColumnIdentifier));
				CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(sCategory);
				aButton.Clicked += delegate
				{
					aTableView.SelectRow(fRow, false);
					SelectCategory(aButton, new ModelObjectList { aPaymt });
				};
				return aButton;
			}

			if (sColumnIdentifier == "CategoryIcon")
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
			// Here the icon test comes after the category branches, so Category and CategoryIcon
			// are handled by their own code first.
			if (TableIconHelper.IsIcon(sColumnIdentifier))
			{
				return TableIconHelper.GetIcon(sColumnIdentifier, aPaymt);
			}

			return aPaymt.GetTableValue(sColumnIdentifier);
		}

		/// <summary>
		/// With exactly one row selected, for example row 3 holding an expanded batch master, that
		/// row is collapsed and true is returned to consume the key. Any other case goes to the
		/// base handling. The cache is indexed with the table's selected row, so it must match the
		/// table's rows.
		/// </summary>
		public override bool LeftArrowPressed()
		{
			if (Table.SelectedRowCount == 1)
			{
				AcctPaymt acctPaymt = m_vPayments[Table.SelectedRow];
				if (acctPaymt != null && acctPaymt.IsBatchMaster && acctPaymt.IsBatchExpanded)
				{
					acctPaymt.Expand(false);
					return true;
				}
			}

			return base.LeftArrowPressed();
		}

		/// <summary>
		/// Mirrors LeftArrowPressed: it expands a single selected collapsed batch master, and
		/// otherwise defers to the base.
		/// </summary>
		public override bool RightArrowPressed()
		{
			if (Table.SelectedRowCount == 1)
			{
				AcctPaymt acctPaymt = m_vPayments[Table.SelectedRow];
				if (acctPaymt != null && acctPaymt.IsBatchMaster && !acctPaymt.IsBatchExpanded)
				{
					acctPaymt.Expand(true);
					return true;
				}
			}

			return base.RightArrowPressed();
		}

		public override int GetRowCount()
		{
			return m_vPayments.Length;
		}

		public override string GetStatusValueColumnTag()
		{
			return "Value";
		}

		public override void DoubleClick(ModelTableView aTable)
		{
			ShowFormForSelectedRow(aTable);
		}

		public override void SpaceBarPressed(ModelTableView aTable)
		{
			ShowFormForSelectedRow(aTable);
		}

		/// <summary>
		/// fReadonly defaults to true and both callers use the default, so only the ShowPaymt path
		/// runs from this class.
		/// </summary>
		private void ShowFormForSelectedRow(ModelTableView sortableTableView, bool fReadonly = true)
		{
			Paymt paymt = sortableTableView.GetFirstSelectedObject() as Paymt;
			if (fReadonly)
			{
				Payments.ShowPaymt(paymt);
			}
			else
			{
				Payments.EditPaymt(paymt);
			}
		}
	}
}
