using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A depot position: security, quantity, price and value.</summary>
	public class AcctPortfItem : AcctPortfSecurity
	{
		[JsonInclude, JsonPropertyName("purchasePrice")] internal decimal m_PurchasePrice;
		[JsonInclude, JsonPropertyName("priceDate")] internal DateTime m_PriceDate;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctPortfItem()
		{
		}


		/// <summary>Purchase price per unit.</summary>
		[JsonIgnore]
		public decimal PurchasePrice
		{
			get { return m_PurchasePrice; }
			set { SetField(ref m_PurchasePrice, value); }
		}


		/// <summary>Date of the price.</summary>
		[JsonIgnore]
		public DateTime PriceDate
		{
			get { return m_PriceDate; }
			set { SetField(ref m_PriceDate, value); }
		}


		/// <summary>The gain: value minus purchase value.</summary>
		[JsonIgnore]
		public decimal Gain
		{
			get { return Value - m_Quantity * m_PurchasePrice; }
		}


		/// <summary>The cells of a row: "Name", "ISIN", "Quantity", "Price", "Date", "Value", "Revenue", "Currency".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Date": return m_PriceDate;
				case "Revenue": return Gain;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
