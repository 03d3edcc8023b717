// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;

namespace Galvira.StandIn.Bank
{
	/// <summary>A booked entry of an account (entries.json).</summary>
	public class BankEntry
	{
		/// <summary>The entry's id, unique in the folder.</summary>
		public string Id { get; set; }

		/// <summary>The order in which the bank booked it (set by the bank); "since the last call" counts by it.</summary>
		public long Seq { get; set; }

		/// <summary>The IBAN of the account it is booked on.</summary>
		public string IBAN { get; set; }

		/// <summary>The booking date.</summary>
		public DateTime BookingDate { get; set; }

		/// <summary>The value date.</summary>
		public DateTime ValueDate { get; set; }

		/// <summary>The amount: negative for a debit, positive for a credit.</summary>
		public decimal Amount { get; set; }

		/// <summary>The account's currency.</summary>
		public string Currency { get; set; }

		/// <summary>The other side's name.</summary>
		public string CounterpartyName { get; set; }

		/// <summary>The other side's IBAN.</summary>
		public string CounterpartyIBAN { get; set; }

		/// <summary>The other side's BIC.</summary>
		public string CounterpartyBIC { get; set; }

		/// <summary>The purpose text (remittance information).</summary>
		public string Purpose { get; set; }

		/// <summary>The end-to-end id the ordering side gave.</summary>
		public string EndToEndId { get; set; }

		/// <summary>A salary payment (its paycheck is in paychecks.json).</summary>
		public bool Salary { get; set; }


		internal BankEntry Clone()
		{
			return (BankEntry)MemberwiseClone();
		}
	}
}
