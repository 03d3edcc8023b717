using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>Adds the objects the lists enter by hand to the model, and deletes list objects (saved at once).</summary>
	internal static class ModelObjects
	{
		/// <summary>Adds a new payee, payer, invoice, mandate or category (a category with its missing parents; none twice).</summary>
		internal static void Add(Model aModel, ModelObject aObject)
		{
			aModel.BeginChange();
			ModelObject aParent = aModel.Accts;
			switch (aObject)
			{
				case Payee aPayee: aModel.Data.Payees.Add(aPayee); break;
				case Payer aPayer: aModel.Data.Payers.Add(aPayer); break;
				case Invoice aInvoice: aModel.Data.Invoices.Add(aInvoice); break;
				case Mandate aMandate: aModel.Data.Mandates.Add(aMandate); break;
				case Category aCategory:
					aCategory.m_FullName = String.Join(":", aCategory.FullName.Split(':').Select(s => s.Trim()));
					int nColon = aCategory.FullName.LastIndexOf(':');
					if (nColon > 0)
					{
						aModel.Categories.Add(aCategory.FullName.Substring(0, nColon));
					}
					if (aModel.Categories.Find(aCategory.FullName) != null)
					{
						aObject = null;
						break;
					}
					aModel.Data.Categories.Add(aCategory);
					aParent = aModel.Categories;
					break;
				default: throw new ArgumentException("Not an object entered by hand.", nameof(aObject));
			}
			if (aObject != null)
			{
				aObject.Attach(aModel, aParent);
				aModel.OnModified();
			}
			aModel.EndChange();
		}


		/// <summary>Deletes payees, payers, invoices, mandates, categories (with their subcategories), outbox orders or online traces.</summary>
		internal static void Delete(Model aModel, IEnumerable<ModelObject> vObjects)
		{
			IList[] vLists = { aModel.Data.Payees, aModel.Data.Payers, aModel.Data.Invoices, aModel.Data.Mandates, aModel.Data.Outbox, aModel.Data.Traces };
			aModel.BeginChange();
			foreach (ModelObject aObject in vObjects)
			{
				if (aObject is Category aCategory)
				{
					aModel.Data.Categories.RemoveAll(c => Categories.IsInCategory(c.FullName, aCategory.FullName));
				}
				foreach (IList vList in vLists.Where(v => v.Contains(aObject)))
				{
					vList.Remove(aObject);
				}
				aObject.m_aParent = null;
				aModel.OnModified();
			}
			aModel.EndChange();
		}


		/// <summary>True for objects <see cref="Delete"/> deletes.</summary>
		internal static bool CanDelete(object aObject)
		{
			return aObject is Payee || aObject is Payer || aObject is Invoice || aObject is Mandate || aObject is OutboxOrder || aObject is OnlineTrace || (aObject is Category c && c.Parent != null);
		}
	}
}
