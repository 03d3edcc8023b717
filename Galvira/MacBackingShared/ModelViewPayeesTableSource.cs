/*
 * Supplies payee rows to a model table view from an array cached from the payees view.
 * GetRowCount, GetObject, GetAllObjects and GetValue all read that one array, so changes in the
 * view show up only after ReloadCache runs again. GetValue builds controls for the icon, picture
 * and category columns, and every other column gets its value from the payee itself. The category
 * controls select their row before opening the category chooser. Double-click and the space bar
 * open the first selected payee in show mode.
 */
using AppKit;
using CoreGraphics;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.MacBackingShared
{
	internal class ModelViewPayeesTableSource : BankingModelViewTableSource, IContextMenuTableActions
	{
		private PayeesView m_aPayeesView;

		/// <summary>
		/// Indexed by table row; ReloadCache replaces the whole array rather than patching it.
		/// </summary>
		private Payee[] m_vPayees;

		public ModelViewPayeesTableSource(PayeesView aPayeesView, IMainWindow aMainWindow)
			: base(aPayeesView, aMainWindow)
		{
			m_aPayeesView = aPayeesView;
			// Filled here so that row count and cell lookups work before the table first asks for
			// data.
			ReloadCache();
		}

		public override int RowHeightInTextLines()
		{
			return 2;
		}

		public override void ReloadCache()
		{
			m_vPayees = m_aPayeesView.GetObjects();
		}

		public override ModelObject GetObject(int nRow)
		{
			return m_vPayees[nRow];
		}

		public override ModelObject[] GetAllObjects()
		{
			return m_vPayees;
		}

		/// <summary>
		/// fRow indexes the cache directly, so a row beyond the cached array throws. Icon columns
		/// are tested first, so an icon identifier never reaches the picture or category branches.
		/// </summary>
		public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow)
		{
			Payee aPayee = m_vPayees[fRow];
			if (TableIconHelper.IsIcon(sColumnIdentifier))
			{
				return TableIconHelper.GetIcon(sColumnIdentifier, aPayee);
			}

			if (sColumnIdentifier == "Picture")
			{
				// The 24×24 avatar sits inside a CenterView of the same frame. It is rounded
				// unless the payee is a company. It is still built but hidden when
				// ModelOEM.NoAvatar is set.
				return new CenterView(new AvatarView
				{
					Frame = new CGRect(0f, 0f, 24f, 24f),
					Image = aPayee.LoadAvatarImage(),
					PlaceHolder = aPayee.Initials,
					AvatarRounded = (aPayee.PayeeType != PayeeTypes.Company),
					Hidden = ModelOEM.NoAvatar
				})
				{
					Frame = new CGRect(0f, 0f, 24f, 24f),
					AutoresizesSubviews = true,
					AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable
				};
			}

			if (sColumnIdentifier == "CategoryIcon")
			{
				string userCategoryIconName = aPayee.GetUserCategoryIconName();
				NSButton aCategoryIconButton = TableCellHelpers.GetCategoryIconButton(userCategoryIconName, aPayee.GetUserCategoryToolTip());
				// The handler captures this row and payee when the cell is built. It selects the
				// row first, so the selection matches the payee handed to SelectCategory.
				aCategoryIconButton.Activated += delegate
				{
					tableView.SelectRow(fRow, false);
					SelectCategory(aCategoryIconButton, new ModelObjectList { aPayee });
				};
				return aCategoryIconButton;
			}

			if (sColumnIdentifier == "Category")
			{
				// A payee with no user category gets an empty button label rather than a null one.
				string text = string.Empty;
				if (aPayee.UserCategory != null)
				{
					text = aPayee.UserCategory;
				}

				CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(text);
				aButton.Clicked += delegate
				{
					tableView.SelectRow(fRow, false);
					SelectCategory(aButton, new ModelObjectList { aPayee });
				};
				return aButton;
			}

			return aPayee.GetTableValue(sColumnIdentifier);
		}

		/// <summary>Show, edit, delete, new.</summary>
		public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

		public override int GetRowCount()
		{
			return m_vPayees.Length;
		}

		public override string GetStatusValueColumnTag()
		{
			// Null here means this table has no status value column.
			return null;
		}

		public void ShowPayee(Payee aPayee, bool fEdit = false)
		{
			// Null arrives when nothing is selected or the selection is not a Payee, because the
			// callers use an 'as' cast.
			if (aPayee == null)
			{
				return;
			}

			// false maps to FormMode.Show and true to EditOkCancel; both callers here take the
			// default false.
			PayeePanel.ShowForm(Payments.FormHost, aPayee, (!fEdit) ? FormMode.Show : FormMode.EditOkCancel);
		}

		public override void DoubleClick(ModelTableView sortableTableView)
		{
			Payee payee = sortableTableView.GetFirstSelectedObject() as Payee;
			ShowPayee(payee);
		}

		public override void SpaceBarPressed(ModelTableView aTable)
		{
			Payee payee = aTable.GetFirstSelectedObject() as Payee;
			ShowPayee(payee);
		}
	}
}
