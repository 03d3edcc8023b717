using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>The model's document as it is kept in the wallet (System.Text.Json).</summary>
	internal sealed class ModelData
	{
		/// <summary>Format version of the document.</summary>
		public int Version { get; set; } = 1;

		/// <summary>The last id given to an object.</summary>
		public long LastOID { get; set; }

		/// <summary>The accounts, in their sidebar order.</summary>
		public List<Acct> Accts { get; set; } = new List<Acct>();

		/// <summary>The account groups, in their order.</summary>
		public List<AcctGroup> Groups { get; set; } = new List<AcctGroup>();

		/// <summary>Payees (recipients of payments).</summary>
		public List<Payee> Payees { get; set; } = new List<Payee>();

		/// <summary>Payers (debtors of direct debits).</summary>
		public List<Payer> Payers { get; set; } = new List<Payer>();

		/// <summary>Invoices.</summary>
		public List<Invoice> Invoices { get; set; } = new List<Invoice>();

		/// <summary>Direct debit mandates.</summary>
		public List<Mandate> Mandates { get; set; } = new List<Mandate>();

		/// <summary>Bank contacts.</summary>
		public List<OnlineContact> Contacts { get; set; } = new List<OnlineContact>();

		/// <summary>Orders waiting to be sent.</summary>
		public List<OutboxOrder> Outbox { get; set; } = new List<OutboxOrder>();

		/// <summary>Exchange rates.</summary>
		public List<ExchangeRate> ExchangeRates { get; set; } = new List<ExchangeRate>();

		/// <summary>The user's categories.</summary>
		public List<Category> Categories { get; set; } = new List<Category>();

		/// <summary>Online traces (each exchange with a bank).</summary>
		public List<OnlineTrace> Traces { get; set; } = new List<OnlineTrace>();

		/// <summary>Saved statement filters.</summary>
		public List<AcctStmtFilter> Filters { get; set; } = new List<AcctStmtFilter>();

		/// <summary>Keys of the notifications the user dismissed.</summary>
		public List<string> DismissedNotifications { get; set; } = new List<string>();
	}
}
