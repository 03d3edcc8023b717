using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>An asset recorded with an account: name, value and date of valuation.</summary>
	public class AcctAsset : ModelObject
	{
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("date")] internal DateTime m_Date;
		[JsonInclude, JsonPropertyName("value")] internal decimal m_Value;
		[JsonInclude, JsonPropertyName("currency")] internal string m_Currency;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctAsset()
		{
		}


		/// <summary>The asset's name.</summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_Name; }
			set { SetField(ref m_Name, value); }
		}


		/// <summary>Date of valuation.</summary>
		[JsonIgnore]
		public DateTime Date
		{
			get { return m_Date; }
			set { SetField(ref m_Date, value); }
		}


		/// <summary>The value.</summary>
		[JsonIgnore]
		public decimal Value
		{
			get { return m_Value; }
			set { SetField(ref m_Value, value); }
		}


		/// <summary>ISO code of the currency.</summary>
		[JsonIgnore]
		public string Currency
		{
			get { return m_Currency; }
			set { SetField(ref m_Currency, value); }
		}


		/// <summary>The account the asset is recorded with.</summary>
		[JsonIgnore]
		public Acct Acct
		{
			get { return Parent as Acct; }
		}


		/// <summary>The cells of a row: "Name", "Date", "Value", "Currency".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_Name;
				case "Date": return m_Date;
				case "Value": return m_Value;
				case "Currency": return m_Currency;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
