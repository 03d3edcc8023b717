using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>An invoice: number, counterparty, dates, amount, and whether it is paid.</summary>
	public class Invoice : ModelObject
	{
		[JsonInclude, JsonPropertyName("number")] internal string m_Number;
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("date")] internal DateTime m_Date;
		[JsonInclude, JsonPropertyName("dueDate")] internal DateTime? m_DueDate;
		[JsonInclude, JsonPropertyName("amount")] internal decimal m_Amount;
		[JsonInclude, JsonPropertyName("currency")] internal string m_Currency;
		[JsonInclude, JsonPropertyName("paid")] internal bool m_Paid;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal Invoice()
		{
		}


		/// <summary>The invoice number.</summary>
		[JsonIgnore]
		public string Number
		{
			get { return m_Number; }
			set { SetField(ref m_Number, value); }
		}


		/// <summary>The counterparty.</summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_Name; }
			set { SetField(ref m_Name, value); }
		}


		/// <summary>The invoice date.</summary>
		[JsonIgnore]
		public DateTime Date
		{
			get { return m_Date; }
			set { SetField(ref m_Date, value); }
		}


		/// <summary>The due date.</summary>
		[JsonIgnore]
		public DateTime? DueDate
		{
			get { return m_DueDate; }
			set { SetField(ref m_DueDate, value); }
		}


		/// <summary>The amount.</summary>
		[JsonIgnore]
		public decimal Amount
		{
			get { return m_Amount; }
			set { SetField(ref m_Amount, value); }
		}


		/// <summary>ISO code of the currency.</summary>
		[JsonIgnore]
		public string Currency
		{
			get { return m_Currency; }
			set { SetField(ref m_Currency, value); }
		}


		/// <summary>True once it is paid.</summary>
		[JsonIgnore]
		public bool Paid
		{
			get { return m_Paid; }
			set { SetField(ref m_Paid, value); }
		}


		/// <summary>The cells of a row: "Number", "Name", "Date", "DueDate", "Value", "Currency", "Paid".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Number": return m_Number;
				case "Name": return m_Name;
				case "Date": return m_Date;
				case "DueDate": return m_DueDate;
				case "Value": return m_Amount;
				case "Currency": return m_Currency;
				case "Paid": return m_Paid;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
