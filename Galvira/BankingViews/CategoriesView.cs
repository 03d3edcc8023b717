using System;
using System.Collections.Generic;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The user's category tree: categories whose parents are expanded, with their budgets.</summary>
	public class CategoriesView : ModelObjectView<Category>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("CategoryTree:300*", "Budget:110");


		/// <summary>The view of a model.</summary>
		internal CategoriesView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.NavCategories_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The "new" command: the form of a category, added to the model on submit.</summary>
		public override CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("CategoriesView_New", "ToolNew", aHost, o => new Payments(aHost).ShowCategory(new Category { m_aModel = Model }, FormMode.New));
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>In tree order.</summary>
		public override string SortColumn
		{
			get { return null; }
		}


		/// <summary>Expands every category, or collapses them all when all are expanded.</summary>
		public override Command GetExpandAllCommand(IBankingFormHost aHost)
		{
			return new ModelViewCommand("CategoriesView_ExpandAll", "ToolExpand", aHost, o => _ExpandAll());
		}


		/// <summary>The command that gives uncategorised entries the category of the payee or payer with the same name or IBAN.</summary>
		public Command GetApplyCategoriesButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("CategoriesView_Apply", "ToolApply", aHost, o => _ApplyCategories());
		}


		/// <summary>The command that adds the standard categories that are missing.</summary>
		public CommandInfo GetResetCategoriesButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("CategoriesView_Reset", null, aHost, o => _AddStandardCategories());
		}


		/// <summary>The categories whose parents are all expanded, in tree order.</summary>
		protected override IEnumerable<Category> ProduceObjects()
		{
			List<Category> vSorted = Model.Categories.Sorted();
			return vSorted.Where(c => _ParentsExpanded(c, vSorted));
		}


		private static bool _ParentsExpanded(Category aCategory, List<Category> vAll)
		{
			string sName = aCategory.FullName;
			int nColon = sName.LastIndexOf(':');
			while (nColon > 0)
			{
				sName = sName.Substring(0, nColon);
				Category aParent = vAll.FirstOrDefault(c => c.FullName == sName);
				if (aParent != null && !aParent.IsExpanded)
				{
					return false;
				}
				nColon = sName.LastIndexOf(':');
			}
			return true;
		}


		private void _ExpandAll()
		{
			Category[] vParents = Model.Data.Categories.Where(c => c.HasChildCategories).ToArray();
			bool fCollapse = vParents.Length > 0 && vParents.All(c => c.IsExpanded);
			Model.BeginChange();
			foreach (Category aCategory in vParents)
			{
				if (fCollapse) aCategory.Collapse(); else aCategory.Expand();
			}
			Model.EndChange();
		}


		private void _ApplyCategories()
		{
			Model.BeginChange();
			foreach (AcctStmtEntry aEntry in Model.Data.Accts.SelectMany(a => a.Entries).Where(e => String.IsNullOrEmpty(e.UserCategory)))
			{
				string sCategory = (aEntry.Amount < 0)
					? Model.Data.Payees.Where(p => !String.IsNullOrEmpty(p.UserCategory) && (p.Name == aEntry.Name || (p.IBAN != null && p.IBAN == aEntry.IBAN))).Select(p => p.UserCategory).FirstOrDefault()
					: Model.Data.Payers.Where(p => !String.IsNullOrEmpty(p.UserCategory) && (p.Name == aEntry.Name || (p.IBAN != null && p.IBAN == aEntry.IBAN))).Select(p => p.UserCategory).FirstOrDefault();
				if (sCategory != null)
				{
					aEntry.UserCategory = sCategory;
				}
			}
			Model.EndChange();
		}


		private void _AddStandardCategories()
		{
			Model.BeginChange();
			foreach (string sKey in new string[] { "Income:Salary", "Household:Groceries", "Household:Rent", "Mobility:Car", "Leisure", "Insurance" })
			{
				string sName = String.Join(":", sKey.Split(':').Select(s => Txt.Get("CategoriesView_Standard" + s)));
				Model.Categories.Add(sName);
			}
			Model.EndChange();
		}
	}
}
