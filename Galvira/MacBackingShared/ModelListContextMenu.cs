/*
 * Builds the context menu of a list's rows and carries out its items. Each item's enable test gets
 * the selected objects: Show needs exactly one, Edit one editable object, Delete at least one and
 * all deletable. The view's "new" command is added when it has one. On activation, Show and Edit
 * open the first selected object through Show, which picks the form by the object's type; Delete
 * confirms before deleting every selected object.
 */
using System;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.MacBackingShared
{
	/// <summary>
	/// The context menu of a list's rows: show and edit the selected object in its form, delete the selected objects
	/// (after asking), and the view's "new" command.
	/// </summary>
	internal static class ModelListContextMenu
	{
		/// <summary>The menu of a list's source.</summary>
		internal static ContextMenu Create(BaseModelTableSource aSource)
		{
			ContextMenu aMenu = new ContextMenu("ContextMenuList", aSource.FormHost);
			aMenu.AddItem("ContextMenuItemShow", Txt.Get("ContextMenuItemShow"), v => v.Length == 1);
			aMenu.AddItem("ContextMenuItemEdit", Txt.Get("ContextMenuItemEdit"), v => v.Length == 1 && _IsEditable(v[0]));
			// An empty selection disables Delete, because Length > 0 fails before All is checked.
			aMenu.AddItem("ContextMenuItemDelete", Txt.Get("ContextMenuItemDelete"), v => v.Length > 0 && v.All(ModelObjects.CanDelete));
			CommandInfo aNew = aSource.ModelObjectView?.GetNewButton(aSource.FormHost);
			if (aNew != null)
			{
				aMenu.Add(aNew);
			}
			aMenu.Activated += (sender, e) =>
			{
				// The selection comes from the event at activation time; with none, aFirst is null
				// and Show matches no case, so nothing opens.
				ModelObject aFirst = e.SelectedObjects.FirstOrDefault() as ModelObject;
				switch (e.MenuItem.ID)
				{
					case "ContextMenuItemShow": Show(aSource.Payments, aFirst, FormMode.Show); break;
					case "ContextMenuItemEdit": Show(aSource.Payments, aFirst, FormMode.EditOkCancel); break;
					case "ContextMenuItemDelete": _Delete(aSource, e.SelectedObjects.OfType<ModelObject>().ToArray()); break;
				}
			};
			return aMenu;
		}


		/// <summary>Shows a list object in its form (entries and payments in theirs).</summary>
		internal static void Show(Payments aPayments, ModelObject aObject, FormMode nMode)
		{
			switch (aObject)
			{
				case Payee aPayee: PayeePanel.ShowForm(aPayments.FormHost, aPayee, nMode); break;
				case Payer aPayer: PayerPanel.ShowForm(aPayments.FormHost, aPayer, nMode); break;
				case Invoice aInvoice: aPayments.ShowInvoice(aInvoice, nMode); break;
				case Mandate aMandate: aPayments.ShowMandate(aMandate, nMode); break;
				case Category aCategory: aPayments.ShowCategory(aCategory, nMode); break;
				// A totals item that carries a payment opens that payment; otherwise it opens its
				// category.
				case CategoryTotalsItem aItem: if (aItem.Paymt != null) aPayments.ShowPaymt(aItem.Paymt); else aPayments.ShowCategory(aItem.Category, nMode); break;
				case OutboxOrder aOrder: aPayments.ShowOutboxOrder(aOrder); break;
				case ExchangeRate aRate: aPayments.ShowExchangeRate(aRate, nMode); break;
				case OnlineContact aContact: ContactPanel.ShowContact(aPayments.FormHost, aContact, nMode); break;
				case Acct aAcct: aPayments.ShowAcctDetails(aAcct, nMode); break;
				case Paymt aPaymt: aPayments.ShowPaymt(aPaymt); break;
				case AcctPortfItem aPortfItem: aPayments.ShowPortfItem(aPortfItem, FormMode.Show); break;
				case AcctPortfTxn aPortfTxn: PortfTxnPanel.Show(aPayments.FormHost, aPortfTxn); break;
				case AcctPayCheck aPayCheck: aPayments.ShowPayCheck(aPayCheck); break;
			}
		}


		private static bool _IsEditable(object aObject)
		{
			// Only these five types can be edited, and only while attached to a parent; a Payee
			// whose Parent is null stays read-only.
			return (aObject is Payee || aObject is Payer || aObject is Invoice || aObject is Mandate || aObject is Category) && ((ModelObject)aObject).Parent != null;
		}


		private static void _Delete(BaseModelTableSource aSource, ModelObject[] vObjects)
		{
			// Repeats the Delete item's enable test, so nothing is deleted for an empty or partly
			// undeletable set.
			if (vObjects.Length == 0 || !vObjects.All(ModelObjects.CanDelete))
			{
				return;
			}
			// The delete runs only on confirmation and uses the first object's model for all of
			// them.
			aSource.FormHost.ShowConfirm(Txt.Get("ContextMenuItemDelete"), Txt.Format("ModelListContextMenu_DeleteQuestion", vObjects.Length),
				() => ModelObjects.Delete(vObjects[0].Model, vObjects));
		}
	}
}
