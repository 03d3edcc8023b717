// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;

namespace Galvira.StandIn.Bank
{
	/// <summary>A standing order of an account (standingorders.json); also the order that creates, changes or deletes one.</summary>
	public class BankStandingOrder
	{
		/// <summary>The order's id (given by the bank; null in a new order).</summary>
		public string Id { get; set; }

		/// <summary>The IBAN of the account it debits.</summary>
		public string IBAN { get; set; }

		/// <summary>The payee's name.</summary>
		public string PayeeName { get; set; }

		/// <summary>The payee's IBAN.</summary>
		public string PayeeIBAN { get; set; }

		/// <summary>The payee's BIC (optional).</summary>
		public string PayeeBIC { get; set; }

		/// <summary>The amount of each payment.</summary>
		public decimal Amount { get; set; }

		/// <summary>The currency (the account's when empty).</summary>
		public string Currency { get; set; }

		/// <summary>The purpose text.</summary>
		public string Purpose { get; set; }

		/// <summary>The date of the first payment.</summary>
		public DateTime FirstDate { get; set; }

		/// <summary>Months between payments (1 monthly, 3 quarterly, 12 yearly).</summary>
		public int IntervalMonths { get; set; }

		/// <summary>The date of the next payment.</summary>
		public DateTime NextDate { get; set; }

		/// <summary>The date of the last payment; null: until deleted.</summary>
		public DateTime? LastDate { get; set; }


		internal BankStandingOrder Clone()
		{
			return (BankStandingOrder)MemberwiseClone();
		}
	}
}
