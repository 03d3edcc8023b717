// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).

namespace Galvira.StandIn.Bank
{
	/// <summary>A transfer order (SEPA credit transfer) that the online layer sends.</summary>
	public class BankTransfer
	{
		/// <summary>The IBAN of the customer's account to debit.</summary>
		public string FromIBAN { get; set; }

		/// <summary>The payee's name.</summary>
		public string PayeeName { get; set; }

		/// <summary>The payee's IBAN.</summary>
		public string PayeeIBAN { get; set; }

		/// <summary>The payee's BIC (optional).</summary>
		public string PayeeBIC { get; set; }

		/// <summary>The amount (positive).</summary>
		public decimal Amount { get; set; }

		/// <summary>The currency (the account's when empty).</summary>
		public string Currency { get; set; }

		/// <summary>The purpose text.</summary>
		public string Purpose { get; set; }

		/// <summary>The end-to-end id (optional).</summary>
		public string EndToEndId { get; set; }
	}
}
