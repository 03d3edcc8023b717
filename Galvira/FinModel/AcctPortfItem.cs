using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A depot position: security, quantity, price and value.</summary>
	public class AcctPortfItem : ModelObject
	{
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("iSIN")] internal string m_ISIN;
		[JsonInclude, JsonPropertyName("quantity")] internal decimal m_Quantity;
		[JsonInclude, JsonPropertyName("price")] internal decimal m_Price;
		[JsonInclude, JsonPropertyName("purchasePrice")] internal decimal m_PurchasePrice;
		[JsonInclude, JsonPropertyName("priceDate")] internal DateTime m_PriceDate;
		[JsonInclude, JsonPropertyName("currency")] internal string m_Currency;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctPortfItem()
		{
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


		/// <summary>Units held.</summary>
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


		/// <summary>Purchase price per unit.</summary>
		[JsonIgnore]
		public decimal PurchasePrice
		{
			get { return m_PurchasePrice; }
			set
			{
				BeginUpdate();
				m_PurchasePrice = value;
				EndUpdate();
			}
		}


		/// <summary>Date of the price.</summary>
		[JsonIgnore]
		public DateTime PriceDate
		{
			get { return m_PriceDate; }
			set
			{
				BeginUpdate();
				m_PriceDate = value;
				EndUpdate();
			}
		}


		/// <summary>ISO code of the price's currency.</summary>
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


		/// <summary>The position's value: quantity times price.</summary>
		[JsonIgnore]
		public decimal Value
		{
			get { return m_Quantity * m_Price; }
		}


		/// <summary>The gain: value minus purchase value.</summary>
		[JsonIgnore]
		public decimal Gain
		{
			get { return Value - m_Quantity * m_PurchasePrice; }
		}


		/// <summary>The depot account.</summary>
		[JsonIgnore]
		public Acct Acct
		{
			get { return Parent as Acct; }
		}


		/// <summary>The cells of a row: "Name", "ISIN", "Quantity", "Price", "Date", "Value", "Revenue", "Currency".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_Name;
				case "ISIN": return m_ISIN;
				case "Quantity": return m_Quantity;
				case "Price": return m_Price;
				case "Date": return m_PriceDate;
				case "Value": return Value;
				case "Revenue": return Gain;
				case "Currency": return m_Currency;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
