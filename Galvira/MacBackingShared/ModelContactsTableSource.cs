/*
 * Adapts the contacts of an online contacts view to a model table. The constructor copies the
 * view's contacts into a cached list, and the row count, row objects and cell values are all read
 * from that copy by row index. A column whose identifier marks an icon gets an icon; any other
 * column asks the contact for its own table value. Double-clicking or pressing the space bar opens
 * the one selected contact in an edit form.
 */
using System.Collections.Generic;

using AppKit;

using Foundation;


using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.BankingViews;

namespace Galvira.MacBackingShared;

public class ModelContactsTableSource : BaseModelTableSource, IContextMenuTableActions
{
	Model m_aModel;
	List<OnlineContact> m_vContact;
	OnlineContactsView m_aOnlineContactsView;
	OnlineContacts m_aContacts;
	
	public ModelContactsTableSource(Galvira.BankingViews.OnlineContactsView aOnlineContactsView) : base(aOnlineContactsView)
	{
		m_aModel = aOnlineContactsView.Model;
		m_aOnlineContactsView = aOnlineContactsView;
		// ReloadCache runs before m_aContacts is assigned, so it may only rely on
		// m_aOnlineContactsView, which is set on the line above.
		this.ReloadCache();
		m_aContacts = m_aModel.Contacts;
	}
	
	public override int RowHeightInTextLines()
	{
		return 2;
	}
	
	public override void ReloadCache()
	{
		// Takes a fresh copy of the view's objects, so the table keeps showing this copy until
		// ReloadCache is called again.
		m_vContact = new List<Galvira.FinModel.OnlineContact>(m_aOnlineContactsView.GetObjects());
	}

	public override ModelObject GetObject(int nRow)
	{
		// nRow indexes the cached copy, so a row outside 0..count-1 throws.
		return m_vContact[nRow];
	}
	
	/// <summary>Show, edit, delete, new.</summary>
	public override ContextMenu GetContextMenu() { return ModelListContextMenu.Create(this); }

	public override int GetRowCount()
	{
		return m_vContact.Count;
	}
	
	public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
	{
		Galvira.FinModel.OnlineContact aContact = m_vContact[fRow];
		
		if (TableCellHelpers.IsIcon(sIdentifer))
		{
			return TableCellHelpers.GetIcon(sIdentifer, aContact);
		}
		else
		{
			return aContact.GetTableValue(sIdentifer);
		}
	}

	public override ModelObject[] GetAllObjects()
	{
		Galvira.FinModel.ModelObject[] vObjects = m_vContact.ToArray();
		return vObjects;
	}
	
	public override string GetStatusValueColumnTag()
	{
		return null;
	}
	
	public override void DoubleClick(ModelTableView aTable)
	{
		_ShowSelectedContact(aTable);
	}
	
	public override void SpaceBarPressed(ModelTableView aTable)
	{
		_ShowSelectedContact(aTable);
	}
	
	void _ShowSelectedContact(ModelTableView aTable)
	{
		// Zero or several selected rows do nothing, so the form only ever opens for exactly one
		// contact.
		if (aTable.SelectedRowCount != 1)
		{
			return;
		}
		
		// If the selected object is some other model type, nothing is shown.
		Galvira.FinModel.OnlineContact aContact = aTable.GetFirstSelectedObject() as Galvira.FinModel.OnlineContact;
		if(aContact == null)
		{
			return;
		}
		
		ContactPanel.ShowContact(BankingMainWindowController.Shared, aContact, FormMode.EditOkCancel);
	}
}
