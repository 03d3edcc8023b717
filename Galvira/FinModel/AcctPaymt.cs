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


		[JsonInclude, JsonPropertyName("batch")] internal long m_Batch;
		[JsonIgnore] internal AcctPaymt[] m_vBatchParts;
		[JsonIgnore] private bool m_fBatchExpanded;


		/// <summary>The row of a batch of payments submitted together (BulkOrders.BulkSubmitOrder); it expands to them.</summary>
		/// <param name="vParts">The batch's payments</param>
		internal AcctPaymt(AcctPaymt[] vParts)
			: this(vParts[0].Acct, vParts[0].m_Scheme)
		{
			SetBatchParts(vParts);
		}


		/// <summary>A batch row's payments: its values are theirs (the sum, the first date, their names).</summary>
		internal void SetBatchParts(AcctPaymt[] vParts)
		{
			m_vBatchParts = vParts;
			m_Batch = vParts[0].m_Batch;
			m_Currency = vParts[0].CurrencyCode;
			m_Date = vParts.Min(p => p.m_Date);
			m_Amount = vParts.Sum(p => p.m_Amount);
			m_Sent = vParts.All(p => p.m_Sent);
			m_Name = Txt.Format("AcctPaymt_Batch", vParts.Length);
			m_Purpose = String.Join(", ", vParts.Select(p => p.m_Name));
		}


		/// <summary>Raised when a batch row is expanded or collapsed.</summary>
		internal event EventHandler BatchExpandedChanged;


		/// <summary>A batch row's chevron: collapsed or expanded; none for a payment.</summary>
		[JsonIgnore]
		public ModelChevronType ChevronType
		{
			get { return IsBatchMaster ? (m_fBatchExpanded ? ModelChevronType.MasterExpanded : ModelChevronType.MasterCollapsed) : ModelChevronType.None; }
		}


		/// <summary>True for the row of a batch.</summary>
		[JsonIgnore]
		public bool IsBatchMaster
		{
			get { return m_vBatchParts != null; }
		}


		/// <summary>True when a batch row shows its payments.</summary>
		[JsonIgnore]
		public bool IsBatchExpanded
		{
			get { return m_fBatchExpanded; }
		}


		/// <summary>Expands or collapses a batch row (nothing for a payment); its view shows or hides the batch's payments.</summary>
		public void Expand(bool fExpand)
		{
			if (IsBatchMaster && m_fBatchExpanded != fExpand)
			{
				m_fBatchExpanded = fExpand;
				BatchExpandedChanged?.Invoke(this, EventArgs.Empty);
			}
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
				case "Chevron": return IsBatchMaster ? ChevronType : null;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
