using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A depot transaction: a purchase or sale of a security.</summary>
	public class AcctPortfTxn : ModelObject
	{
		[JsonInclude, JsonPropertyName("date")] internal DateTime m_Date;
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("iSIN")] internal string m_ISIN;
		[JsonInclude, JsonPropertyName("quantity")] internal decimal m_Quantity;
		[JsonInclude, JsonPropertyName("price")] internal decimal m_Price;
		[JsonInclude, JsonPropertyName("currency")] internal string m_Currency;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctPortfTxn()
		{
		}


		/// <summary>The booking date.</summary>
		[JsonIgnore]
		public DateTime Date
		{
			get { return m_Date; }
			set
			{
				BeginUpdate();
				m_Date = value;
				EndUpdate();
			}
		}


		/// <summary>The security's name.</summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_Name; }
			set
			{
				BeginUpdate();
				m_Name = value;
				EndUpdate();
			}
		}


		/// <summary>The security's ISIN.</summary>
		[JsonIgnore]
		public string ISIN
		{
			get { return m_ISIN; }
			set
			{
				BeginUpdate();
				m_ISIN = value;
				EndUpdate();
			}
		}


		/// <summary>Units (negative = sold).</summary>
		[JsonIgnore]
		public decimal Quantity
		{
			get { return m_Quantity; }
			set
			{
				BeginUpdate();
				m_Quantity = value;
				EndUpdate();
			}
		}


		/// <summary>Price per unit.</summary>
		[JsonIgnore]
		public decimal Price
		{
			get { return m_Price; }
			set
			{
				BeginUpdate();
				m_Price = value;
				EndUpdate();
			}
		}


		/// <summary>ISO code of the currency.</summary>
		[JsonIgnore]
		public string Currency
		{
			get { return m_Currency; }
			set
			{
				BeginUpdate();
				m_Currency = value;
				EndUpdate();
			}
		}


		/// <summary>The depot account.</summary>
		[JsonIgnore]
		public Acct Acct
		{
			get { return Parent as Acct; }
		}


		/// <summary>The cells of a row: "Date", "Name", "ISIN", "Quantity", "Price", "Value", "Currency".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Date": return m_Date;
				case "Name": return m_Name;
				case "ISIN": return m_ISIN;
				case "Quantity": return m_Quantity;
				case "Price": return m_Price;
				case "Value": return m_Quantity * m_Price;
				case "Currency": return m_Currency;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
