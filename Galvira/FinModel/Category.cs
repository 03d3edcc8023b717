using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A category of the user's tree (\"Main:Sub\"): its name, parent, icon and budget; expanded or collapsed in the tree.</summary>
	public class Category : ModelObject
	{
		[JsonInclude, JsonPropertyName("fullName")] internal string m_FullName;
		[JsonInclude, JsonPropertyName("icon")] internal string m_Icon;
		[JsonInclude, JsonPropertyName("budget")] internal decimal? m_Budget;
		[JsonInclude, JsonPropertyName("expanded")] internal bool m_Expanded;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal Category()
		{
		}


		/// <summary>The full name, the levels joined by ':'.</summary>
		[JsonIgnore]
		public string FullName
		{
			get { return m_FullName; }
			internal set { m_FullName = value; }
		}


		/// <summary>The monthly budget (null = none).</summary>
		[JsonIgnore]
		public decimal? Budget
		{
			get { return m_Budget; }
			set { SetField(ref m_Budget, value); }
		}


		/// <summary>A category with its full name.</summary>
		internal Category(string sFullName)
		{
			m_FullName = sFullName;
		}


		/// <summary>The last level of the name.</summary>
		[JsonIgnore]
		public string Name
		{
			get
			{
				int nColon = (m_FullName ?? String.Empty).LastIndexOf(':');
				return (nColon < 0) ? m_FullName : m_FullName.Substring(nColon + 1);
			}
		}


		/// <summary>The icon of the category (its top level's when it has none).</summary>
		public override string IconName
		{
			get { return m_Icon ?? "default"; }
		}


		/// <summary>The category's own name in the tree.</summary>
		public override string UserCategory
		{
			get { return m_FullName; }
		}


		/// <summary>False: a category of the tree is real.</summary>
		public override bool IsGhost
		{
			get { return false; }
		}


		/// <summary>True when categories lie below this one.</summary>
		[JsonIgnore]
		public bool HasChildCategories
		{
			get { return Model != null && Model.Data.Categories.Any(c => c.m_FullName.StartsWith(m_FullName + ":", StringComparison.Ordinal)); }
		}


		/// <summary>True when the tree shows the categories below.</summary>
		[JsonIgnore]
		public bool IsExpanded
		{
			get { return m_Expanded; }
		}


		/// <summary>Shows the categories below.</summary>
		public void Expand()
		{
			BeginUpdate();
			m_Expanded = true;
			EndUpdate();
		}


		/// <summary>Hides the categories below.</summary>
		public void Collapse()
		{
			BeginUpdate();
			m_Expanded = false;
			EndUpdate();
		}


		/// <summary>Expands or collapses.</summary>
		public void ToggleExpanded()
		{
			if (m_Expanded) Collapse(); else Expand();
		}


		/// <summary>The number of levels above this one.</summary>
		[JsonIgnore]
		internal int Level
		{
			get { return (m_FullName ?? String.Empty).Count(c => c == ':'); }
		}


		/// <summary>The cells of a row: "Name", "FullName", "Budget", "CategoryTree".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return Name;
				case "FullName": return m_FullName;
				case "Budget": return m_Budget;
				case "CategoryTree": return new CategoryTreeCellContent(Name, IconName);
			}
			return base.GetTableValue(sColumn);
		}
	}
}
