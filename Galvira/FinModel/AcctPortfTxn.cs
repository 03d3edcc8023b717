using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A depot transaction: a purchase or sale of a security.</summary>
	public class AcctPortfTxn : AcctPortfSecurity
	{
		[JsonInclude, JsonPropertyName("date")] internal DateTime m_Date;
		[JsonInclude, JsonPropertyName("bankID")] internal string m_BankID;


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
			set { SetField(ref m_Date, value); }
		}


		/// <summary>The cells of a row: "Date", "Name", "ISIN", "Quantity", "Price", "Value", "Currency".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Date": return m_Date;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
