using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A statement filter: its name and what it matches (text, amount range, dates, flag, category).</summary>
	public class AcctStmtFilter : ModelObject
	{
		[JsonInclude, JsonPropertyName("filterName")] internal string m_FilterName;
		[JsonInclude, JsonPropertyName("text")] internal string m_Text;
		[JsonInclude, JsonPropertyName("minAmount")] internal decimal? m_MinAmount;
		[JsonInclude, JsonPropertyName("maxAmount")] internal decimal? m_MaxAmount;
		[JsonInclude, JsonPropertyName("fromDate")] internal DateTime? m_FromDate;
		[JsonInclude, JsonPropertyName("toDate")] internal DateTime? m_ToDate;
		[JsonInclude, JsonPropertyName("flag")] internal AcctStmtEntryFlag? m_Flag;
		[JsonInclude, JsonPropertyName("category")] internal string m_Category;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctStmtFilter()
		{
		}


		/// <summary>The filter's name.</summary>
		[JsonIgnore]
		public string FilterName
		{
			get { return m_FilterName; }
			set { SetField(ref m_FilterName, value); }
		}


		/// <summary>Text the name, purpose or IBAN must contain.</summary>
		[JsonIgnore]
		public string Text
		{
			get { return m_Text; }
			set { SetField(ref m_Text, value); }
		}


		/// <summary>Smallest amount.</summary>
		[JsonIgnore]
		public decimal? MinAmount
		{
			get { return m_MinAmount; }
			set { SetField(ref m_MinAmount, value); }
		}


		/// <summary>Largest amount.</summary>
		[JsonIgnore]
		public decimal? MaxAmount
		{
			get { return m_MaxAmount; }
			set { SetField(ref m_MaxAmount, value); }
		}


		/// <summary>First date.</summary>
		[JsonIgnore]
		public DateTime? FromDate
		{
			get { return m_FromDate; }
			set { SetField(ref m_FromDate, value); }
		}


		/// <summary>Last date.</summary>
		[JsonIgnore]
		public DateTime? ToDate
		{
			get { return m_ToDate; }
			set { SetField(ref m_ToDate, value); }
		}


		/// <summary>The colour flag.</summary>
		[JsonIgnore]
		public AcctStmtEntryFlag? Flag
		{
			get { return m_Flag; }
			set { SetField(ref m_Flag, value); }
		}


		/// <summary>The category (and those below it).</summary>
		[JsonIgnore]
		public string Category
		{
			get { return m_Category; }
			set { SetField(ref m_Category, value); }
		}


		/// <summary>A new filter of the model.</summary>
		/// <param name="aModel">The model</param>
		public AcctStmtFilter(Model aModel)
		{
			m_aModel = aModel;
		}


		/// <summary>A copy (not added to the model).</summary>
		public AcctStmtFilter Clone()
		{
			AcctStmtFilter aCopy = (AcctStmtFilter)MemberwiseClone();
			aCopy.m_nOID = 0;
			aCopy.m_aParent = null;
			return aCopy;
		}


		/// <summary>True when the entry passes the filter.</summary>
		internal bool Matches(AcctStmtEntry aEntry)
		{
			if (!String.IsNullOrEmpty(m_Text))
			{
				string s = m_Text;
				if (!((aEntry.Name ?? "").Contains(s, StringComparison.CurrentCultureIgnoreCase) || (aEntry.Purpose ?? "").Contains(s, StringComparison.CurrentCultureIgnoreCase) || (aEntry.IBAN ?? "").Contains(s, StringComparison.OrdinalIgnoreCase)))
				{
					return false;
				}
			}
			if (m_MinAmount.HasValue && aEntry.Amount < m_MinAmount.Value) return false;
			if (m_MaxAmount.HasValue && aEntry.Amount > m_MaxAmount.Value) return false;
			if (m_FromDate.HasValue && aEntry.Date < m_FromDate.Value) return false;
			if (m_ToDate.HasValue && aEntry.Date > m_ToDate.Value) return false;
			if (m_Flag.HasValue && aEntry.Flag != m_Flag.Value) return false;
			if (!String.IsNullOrEmpty(m_Category) && !Categories.IsInCategory(aEntry.UserCategory, m_Category)) return false;
			return true;
		}


		/// <summary>The cells of a row: "Name".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_FilterName;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
