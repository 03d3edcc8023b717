using System;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A security of a depot account: name, ISIN, quantity, price per unit and currency; the base of depot positions and depot transactions.</summary>
	public abstract class AcctPortfSecurity : ModelObject
	{
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("iSIN")] internal string m_ISIN;
		[JsonInclude, JsonPropertyName("quantity")] internal decimal m_Quantity;
		[JsonInclude, JsonPropertyName("price")] internal decimal m_Price;
		[JsonInclude, JsonPropertyName("currency")] internal string m_Currency;


		/// <summary>The security's name.</summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_Name; }
			set { SetField(ref m_Name, value); }
		}


		/// <summary>The security's ISIN.</summary>
		[JsonIgnore]
		public string ISIN
		{
			get { return m_ISIN; }
			set { SetField(ref m_ISIN, value); }
		}


		/// <summary>Units (of a position: held; of a transaction: negative = sold).</summary>
		[JsonIgnore]
		public decimal Quantity
		{
			get { return m_Quantity; }
			set { SetField(ref m_Quantity, value); }
		}


		/// <summary>Price per unit.</summary>
		[JsonIgnore]
		public decimal Price
		{
			get { return m_Price; }
			set { SetField(ref m_Price, value); }
		}


		/// <summary>ISO code of the price's currency.</summary>
		[JsonIgnore]
		public string Currency
		{
			get { return m_Currency; }
			set { SetField(ref m_Currency, value); }
		}


		/// <summary>The value: quantity times price.</summary>
		[JsonIgnore]
		public decimal Value
		{
			get { return m_Quantity * m_Price; }
		}


		/// <summary>The depot account.</summary>
		[JsonIgnore]
		public Acct Acct
		{
			get { return Parent as Acct; }
		}


		/// <summary>The cells of a row: "Name", "ISIN", "Quantity", "Price", "Value", "Currency".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_Name;
				case "ISIN": return m_ISIN;
				case "Quantity": return m_Quantity;
				case "Price": return m_Price;
				case "Value": return Value;
				case "Currency": return m_Currency;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
