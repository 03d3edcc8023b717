/*
 * Supplies payer rows to a model table view: it caches the payers from a PayersView, returns
 * objects and per-column cell values by row, and opens a read-only payer form on double click or
 * space bar. The constructor fills the cache with ReloadCache before any row is read. After the
 * view's data changes, the cache keeps the old rows until ReloadCache is called again. Every row
 * index passed in is an index into the cached array.
 */
using System;
using AppKit;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.MacBackingShared;

/// <summary>
/// PayersTableSourceClass
/// </summary>
internal class ModelPayersTableSource : BaseModelTableSource, IContextMenuTableActions {
	#region Members
	private PayersView m_aPayersView = null;
	private Payer[] m_vPayers = null;
	#endregion

	#region PayersTableSourceClass - Table Setup
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="aPayersView"></param>
	public ModelPayersTableSource(PayersView aPayersView)
		: base(aPayersView) {
		// Save class members
		this.m_aPayersView = aPayersView;

		// Prepare cache
		ReloadCache();
	}
	/// <inheritdoc/>
	public override Int32 RowHeightInTextLines() {
		// Each row is two text lines tall.
		return 2;
	}
	/// <inheritdoc/>
	public override void ReloadCache() {
		// Replaces the whole cache; GetObject, GetAllObjects, GetValue and GetRowCount read only
		// this array.
		m_vPayers = m_aPayersView.GetObjects();
	}
	/// <summary>
	/// Get FORM from cached data
	/// </summary>
	/// <param name="nRow"></param>
	public override ModelObject GetObject(int nRow) {
		return m_vPayers[nRow];
	}
	/// <summary>
	/// Get all Form Objects
	/// </summary>
	/// <returns>FORMs</returns>
	public override ModelObject[] GetAllObjects() {
		// Returns the cached array itself, so callers see the same payers the rows are built from.
		return m_vPayers;
	}
	/// <inheritdoc/>
	public override object GetValue(ModelTableView tableView, string sColumnIdentifier, int fRow) {
		// The row must lie within the cached array.
		Payer aPayer = m_vPayers[fRow];

		// A null category is shown as an empty string; clicking the button selects only this row
		// and opens category selection for this single payer.
		if (sColumnIdentifier == "Category") {
			string sUserCategory = string.Empty;
			if (aPayer.UserCategory != null) {
				sUserCategory = aPayer.UserCategory;
			}
			CategoryTableCellControl aButton = TableCellHelpers.GetTableCategoryButton(sUserCategory);
			aButton.Clicked += (s, e) => {
				tableView.SelectRow(fRow, false);
				ModelObjectList vSelectedObjects = new ModelObjectList() {
					aPayer as ModelObject,
				};

				SelectCategory(aButton, vSelectedObjects);
			};
			return aButton;
		}

		// Behaves like the category column on click, but shows the payer's category icon and its
		// tool tip.
		if (sColumnIdentifier == "CategoryIcon") {
			string sUserCategoryIcon = aPayer.GetUserCategoryIconName();
			NSButton aCatgoryIconButton = TableCellHelpers
				.GetCategoryIconButton(sUserCategoryIcon, aPayer.GetUserCategoryToolTip());
			aCatgoryIconButton.Activated += (s, e) => {
				tableView.SelectRow(fRow, false);
				ModelObjectList vSelectedObjects = new ModelObjectList() {
					aPayer as ModelObject,
				};

				SelectCategory(aCatgoryIconButton, vSelectedObjects);
			};

			return aCatgoryIconButton;
		}

		// Tested after the two category columns, so those identifiers are handled above even if
		// IsIcon would also accept them.
		if (TableCellHelpers.IsIcon(sColumnIdentifier)) {
			return TableCellHelpers.GetIcon(sColumnIdentifier, aPayer);
		}
		// Any other column falls back to the payer's own table value.
		return aPayer.GetTableValue(sColumnIdentifier);
	}
	/// <inheritdoc/>
	/// <summary>Show, edit, delete, new.</summary>
	public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

	public override int GetRowCount() {
		return m_vPayers.Length;
	}
	/// <inheritdoc/>
	public override string GetStatusValueColumnTag() {
		// Null means this table has no status value column.
		return null;
	}
	#endregion

	#region UI Events
	/// <summary>
	/// ShowPayer
	/// </summary>
	/// <param name="aPayer"></param>
	public void ShowPayer(Payer aPayer) {
		// Nothing opens when no row is selected or the selected object is not a Payer.
		if (aPayer == null) {
			return;
		}
		// Always opened in show mode, never for editing.
		PayerPanel.ShowForm(Payments.FormHost, aPayer, FormMode.Show);
	}
	#endregion

	#region ITableSource0 - Table Actions
	/// <summary>
	/// Double click on row has been performed
	/// </summary>
	/// <param name="aTable"></param>
	public override void DoubleClick(ModelTableView aTable) {
		// With several rows selected, only the first selected payer is shown.
		Payer aPayer = aTable.GetFirstSelectedObject() as Payer;
		ShowPayer(aPayer);
	}
	/// <summary>
	/// Space bar has been pressed over row
	/// </summary>
	public override void SpaceBarPressed(ModelTableView aTable) {
		Payer aPayer = aTable.GetFirstSelectedObject() as Payer;
		ShowPayer(aPayer);
	}
	#endregion
}
