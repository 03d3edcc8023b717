using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>An order waiting in the outbox: a payment or standing order of an account, until send and receive sends it.</summary>
	public class OutboxOrder : ModelObject
	{
		[JsonInclude, JsonPropertyName("acctOID")] internal long m_AcctOID;
		[JsonInclude, JsonPropertyName("paymtOID")] internal long m_PaymtOID;
		[JsonInclude, JsonPropertyName("orderType")] internal OutboxOrderType m_OrderType;
		[JsonInclude, JsonPropertyName("date")] internal DateTime m_Date;
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("purpose")] internal string m_Purpose;
		[JsonInclude, JsonPropertyName("amount")] internal decimal m_Amount;
		[JsonInclude, JsonPropertyName("currency")] internal string m_Currency;
		[JsonInclude, JsonPropertyName("error")] internal string m_Error;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal OutboxOrder()
		{
		}


		/// <summary>The kind of order.</summary>
		[JsonIgnore]
		public OutboxOrderType OrderType
		{
			get { return m_OrderType; }
		}


		/// <summary>The execution date.</summary>
		[JsonIgnore]
		public DateTime Date
		{
			get { return m_Date; }
		}


		/// <summary>The counterparty.</summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_Name; }
		}


		/// <summary>The purpose.</summary>
		[JsonIgnore]
		public string Purpose
		{
			get { return m_Purpose; }
		}


		/// <summary>The amount.</summary>
		[JsonIgnore]
		public decimal Amount
		{
			get { return m_Amount; }
		}


		/// <summary>ISO code of the currency.</summary>
		[JsonIgnore]
		public string Currency
		{
			get { return m_Currency; }
		}


		/// <summary>An order for a payment of an account.</summary>
		internal OutboxOrder(AcctPaymt aPaymt)
		{
			m_AcctOID = aPaymt.Acct.OID;
			m_PaymtOID = aPaymt.OID;
			m_OrderType = OutboxOrderType.Paymt;
			m_Date = aPaymt.Date;
			m_Name = aPaymt.Name;
			m_Purpose = aPaymt.Purpose;
			m_Amount = aPaymt.Amount;
			m_Currency = aPaymt.CurrencyCode;
		}


		/// <summary>Why the bank refused the order the last time it was sent (null while none refused it).</summary>
		[JsonIgnore]
		public string Error
		{
			get { return m_Error; }
		}


		/// <summary>Id of the payment the order sends.</summary>
		[JsonIgnore]
		internal long PaymtOID
		{
			get { return m_PaymtOID; }
		}


		/// <summary>The account that sends the order.</summary>
		[JsonIgnore]
		public Acct Acct
		{
			get { return Model?.Accts.Find(m_AcctOID); }
		}


		/// <summary>Id of the account that sends the order.</summary>
		[JsonIgnore]
		internal long AcctOID
		{
			get { return m_AcctOID; }
		}


		/// <summary>Waits to be sent.</summary>
		public override ModelIconOverlay IconOverlay
		{
			get { return m_Error == null ? ModelIconOverlay.Sync : ModelIconOverlay.Failure; }
		}


		/// <summary>The cells of a row: "Date", "Name", "Purpose", "Value", "Currency", "Acct", "Type".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Date": return m_Date;
				case "Name": return m_Name;
				case "Purpose": return m_Purpose;
				case "Value": return m_Amount;
				case "Currency": return m_Currency;
				case "Acct": return Acct?.AcctName;
				case "Type": return m_OrderType;
				case "Error": return m_Error;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
