using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>The user's category tree (Model.Categories); names are "Main:Sub".</summary>
	public class Categories : ModelObject
	{
		internal Categories(Model aModel)
		{
			m_aModel = aModel;
		}


		/// <summary>The text a category cell shows: the levels joined by " › " (empty for none).</summary>
		/// <param name="sCategory">Full name</param>
		public static string FormatCategoryForGrid(string sCategory)
		{
			return String.IsNullOrEmpty(sCategory) ? String.Empty : String.Join(" › ", sCategory.Split(':').Select(s => s.Trim()));
		}


		/// <summary>The hint a category field shows while it is empty.</summary>
		public static string NeedCategoryName
		{
			get { return Txt.Get("Categories_NeedCategoryName"); }
		}


		/// <summary>The category with the full name (null if none).</summary>
		/// <param name="sFullName">Full name</param>
		public Category Find(string sFullName)
		{
			return String.IsNullOrEmpty(sFullName) ? null : Model.Data.Categories.FirstOrDefault(c => String.Equals(c.FullName, sFullName, StringComparison.CurrentCultureIgnoreCase));
		}


		/// <summary>Adds a category (and its missing parents).</summary>
		/// <param name="sFullName">Full name "Main:Sub"</param>
		/// <returns>The category</returns>
		public Category Add(string sFullName)
		{
			Category aCategory = Find(sFullName);
			if (aCategory != null || String.IsNullOrWhiteSpace(sFullName))
			{
				return aCategory;
			}
			Model.BeginChange();
			int nColon = sFullName.LastIndexOf(':');
			if (nColon > 0)
			{
				Add(sFullName.Substring(0, nColon));
			}
			aCategory = new Category(sFullName.Trim());
			Model.Data.Categories.Add(aCategory);
			aCategory.Attach(Model, this);
			Model.OnModified();
			Model.EndChange();
			return aCategory;
		}


		/// <summary>True when a category is the given one or lies below it.</summary>
		internal static bool IsInCategory(string sCategory, string sParent)
		{
			if (String.IsNullOrEmpty(sCategory))
			{
				return false;
			}
			return String.Equals(sCategory, sParent, StringComparison.CurrentCultureIgnoreCase) || sCategory.StartsWith(sParent + ":", StringComparison.CurrentCultureIgnoreCase);
		}


		/// <summary>The categories in tree order.</summary>
		internal List<Category> Sorted()
		{
			return Model.Data.Categories.OrderBy(c => c.FullName, StringComparer.CurrentCultureIgnoreCase).ToList();
		}


		/// <summary>The tree always belongs to the model.</summary>
		internal override bool IsAttached
		{
			get { return true; }
		}
	}
}
