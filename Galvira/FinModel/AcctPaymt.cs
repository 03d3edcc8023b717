using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A payment entered for an account (credit transfer or direct debit); it waits in the outbox until it is sent.</summary>
	public class AcctPaymt : Paymt, ISubmitOrder
	{
		[JsonInclude, JsonPropertyName("scheme")] internal PaymtSchemeType m_Scheme;
		[JsonInclude, JsonPropertyName("sent")] internal bool m_Sent;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctPaymt()
		{
		}


		/// <summary>Credit transfer or direct debit.</summary>
		[JsonIgnore]
		public PaymtSchemeType Scheme
		{
			get { return m_Scheme; }
		}


		/// <summary>True once the bank took it.</summary>
		[JsonIgnore]
		public bool Sent
		{
			get { return m_Sent; }
		}


		/// <summary>A new payment of the account (not yet added).</summary>
		/// <param name="aAcct">The account</param>
		/// <param name="nScheme">Credit transfer or direct debit</param>
		public AcctPaymt(Acct aAcct, PaymtSchemeType nScheme)
		{
			m_aModel = aAcct?.Model;
			m_Scheme = nScheme;
			m_Date = DateTime.Today;
			m_Currency = aAcct?.CurrencyCode;
			m_nAcctOID = (aAcct == null) ? 0 : aAcct.OID;
		}


		[JsonIgnore]
		internal long m_nAcctOID;


		/// <summary>No chevron: payments are not batches here.</summary>
		[JsonIgnore]
		public ModelChevronType ChevronType
		{
			get { return ModelChevronType.None; }
		}


		/// <summary>False: payments are not batches here.</summary>
		[JsonIgnore]
		public bool IsBatchMaster
		{
			get { return false; }
		}


		/// <summary>False: payments are not batches here.</summary>
		[JsonIgnore]
		public bool IsBatchExpanded
		{
			get { return false; }
		}


		/// <summary>Expands or collapses a batch (payments are not batches here: nothing to do).</summary>
		public void Expand(bool fExpand)
		{
		}


		/// <summary>The state overlay: waiting to be sent, or sent.</summary>
		public override ModelIconOverlay IconOverlay
		{
			get { return m_Sent ? ModelIconOverlay.Success : ModelIconOverlay.Sync; }
		}


		/// <summary>The cells of a row: "Scheme", "Status", "Chevron".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Scheme": return m_Scheme;
				case "Status": return m_Sent;
				case "Chevron": return ChevronType;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
