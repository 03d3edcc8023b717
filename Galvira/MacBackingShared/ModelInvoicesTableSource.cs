using System;
using AppKit;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.MacBackingShared;
/// <summary>
/// InvoicesTableSourceClass
/// </summary>
internal class ModelInvoicesTableSource : BaseModelTableSource, IContextMenuTableActions {
	#region Members
	private InvoicesView m_aInvoicesView = null;
	private Invoice[] m_vInvoices = null;
	#endregion

	#region ReceiptsTableSourceClass - Table Setup
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="aInvoicesView"></param>
	public ModelInvoicesTableSource(InvoicesView aInvoicesView)
		: base(aInvoicesView) {
		// Save class members
		this.m_aInvoicesView = aInvoicesView;

		// Prepare cache
		ReloadCache();
	}
	/// <inheritdoc/>
	public override Int32 RowHeightInTextLines() {
		return 2;
	}
	/// <inheritdoc/>
	public override void ReloadCache() {
		// This snapshot backs GetObject, GetValue and GetRowCount. It must be reloaded whenever
		// the view's invoices change, or rows go stale or indexes run past the end.
		m_vInvoices = m_aInvoicesView.GetObjects();
	}
	/// <summary>
	/// Get the form to edit - this was filtered so the form should have the valid transaction type (i.e. only inflow)
	/// </summary>
	/// <param name="nRow"></param>
	public override ModelObject GetObject(int nRow) {
		return m_vInvoices[nRow];
	}
	/// <summary>
	/// Get all Form Objects
	/// </summary>
	/// <returns>FORMs</returns>
	public override ModelObject[] GetAllObjects() {
		return m_vInvoices;
	}
	/// <inheritdoc/>
	public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow) {
		// fRow indexes the cached snapshot, so it must be below GetRowCount.
		Invoice aInvoice = m_vInvoices[fRow];

		// The icon check comes before the category columns, so any identifier IsIcon accepts
		// returns an icon even if it is "Category" or "CategoryIcon".
		if (TableCellHelpers.IsIcon(sColumnIdentifier)) {
			return TableCellHelpers.GetIcon(sColumnIdentifier, aInvoice);
		}

		if (sColumnIdentifier == "Category") {
			// A null UserCategory becomes an empty string, so the button always gets a non-null
			// title.
			string sUserCategory = string.Empty;
			if (aInvoice.UserCategory != null) {
				sUserCategory = aInvoice.UserCategory;
			}
			CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(sUserCategory);
			// The handler keeps the fRow and invoice from when the cell was built. It selects that
			// row before the category picker opens, so the highlighted row matches the edited
			// object.
			aButton.Clicked += (s, e) => {
				tableView.SelectRow(fRow, false);
				// Only this invoice is recategorised, not the whole table selection.
				ModelObjectList vSelectedObjects = new ModelObjectList() {
					aInvoice as ModelObject,
				};

				SelectCategory(aButton, vSelectedObjects);
			};
			return aButton;
		}

		if (sColumnIdentifier == "CategoryIcon") {
			string sUserCategoryIcon = aInvoice.GetUserCategoryIconName();
			NSButton aCatgoryIconButton = TableCellHelpers
				.GetCategoryIconButton(sUserCategoryIcon, aInvoice.GetUserCategoryToolTip());
			aCatgoryIconButton.Activated += (s, e) => {
				tableView.SelectRow(fRow, false);
				ModelObjectList vSelectedObjects = new ModelObjectList() {
					aInvoice as ModelObject,
				};

				SelectCategory(aCatgoryIconButton, vSelectedObjects);
			};
			return aCatgoryIconButton;
		}
		return aInvoice.GetTableValue(sColumnIdentifier);
	}
	/// <inheritdoc/>
	/// <summary>Show, edit, delete, new.</summary>
	public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

	public override int GetRowCount() {
		return m_vInvoices.Length;
	}
	/// <inheritdoc/>
	public override string GetStatusValueColumnTag() {
		// Invoices name no status value column, unlike the payment sources, which return "Value".
		return null;
	}
	#endregion

	#region UI Events
	/// <summary>
	/// ShowInvoice
	/// </summary>
	/// <param name="aInvoice"></param>
	public void ShowInvoice(Invoice aInvoice, bool fEdit = false) {
		// There is nothing to show when no row is selected or the first selected object is not an
		// invoice.
		if (aInvoice == null) {
			return;
		}
		// fEdit chooses the OK/Cancel edit form; without it the form is read-only.
		Payments.ShowInvoice(aInvoice, fEdit ? FormMode.EditOkCancel : FormMode.Show);
	}
	#endregion

	#region ITableSource0 - Table Actions
	/// <summary>
	/// Double click on row has been performed
	/// </summary>
	/// <param name="aTable"></param>
	public override void DoubleClick(ModelTableView aTable) {
		// The "as" cast yields null for an empty selection or another type, and ShowInvoice
		// ignores null.
		Invoice aInvoice = aTable.GetFirstSelectedObject() as Invoice;
		ShowInvoice(aInvoice);
	}
	/// <summary>
	/// Space bar has been pressed over row
	/// </summary>
	public override void SpaceBarPressed(ModelTableView aTable) {
		Invoice aInvoice = aTable.GetFirstSelectedObject() as Invoice;
		ShowInvoice(aInvoice);
	}
	#endregion
}
