using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A payment or booking: date, counterparty (name, IBAN, BIC), purpose, amount and currency; the base of statement entries, payments and standing orders.</summary>
	public class Paymt : PaymtParty
	{
		[JsonInclude, JsonPropertyName("date")] internal DateTime m_Date;
		[JsonInclude, JsonPropertyName("purpose")] internal string m_Purpose;
		[JsonInclude, JsonPropertyName("amount")] internal decimal m_Amount;
		[JsonInclude, JsonPropertyName("currency")] internal string m_Currency;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal Paymt()
		{
		}


		/// <summary>The booking or execution date.</summary>
		[JsonIgnore]
		public DateTime Date
		{
			get { return m_Date; }
			set { SetField(ref m_Date, value); }
		}


		/// <summary>The purpose text.</summary>
		[JsonIgnore]
		public string Purpose
		{
			get { return m_Purpose; }
			set { SetField(ref m_Purpose, value); }
		}


		/// <summary>The amount (negative = money out).</summary>
		[JsonIgnore]
		public decimal Amount
		{
			get { return m_Amount; }
			set { SetField(ref m_Amount, value); }
		}


		/// <summary>ISO code of the currency (the account's when the payment names none).</summary>
		[JsonIgnore]
		public string CurrencyCode
		{
			get { return m_Currency ?? Acct?.CurrencyCode ?? Galvira.FinModel.Acct.DEFAULTCURRENCY; }
		}


		/// <summary>The account the payment belongs to (null for a search result's own copy).</summary>
		[JsonIgnore]
		public Acct Acct
		{
			get { return Parent as Acct; }
		}


		/// <summary>One line for the payment: the name, else the purpose.</summary>
		[JsonIgnore]
		public string Caption
		{
			get { return String.IsNullOrEmpty(m_Name) ? m_Purpose : m_Name; }
		}


		/// <summary>The icon: money in or out.</summary>
		public override string IconName
		{
			get { return (m_Amount < 0) ? "PaymtDebit" : "PaymtCredit"; }
		}


		/// <summary>The cells of a row: "Date", "Name", "IBAN", "BIC", "Purpose", "Value", "Currency", "Acct".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Date": return m_Date;
				case "Purpose": return m_Purpose;
				case "Value": return m_Amount;
				case "Currency": return CurrencyCode;
				case "Acct": return Acct?.AcctName;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
