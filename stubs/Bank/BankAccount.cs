// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System.Collections.Generic;

namespace Galvira.StandIn.Bank
{
	/// <summary>An account at the bank (accounts.json) with its current balance.</summary>
	public class BankAccount
	{
		/// <summary>The IBAN: the account's key at the bank (a depot has one too, made from its depot number).</summary>
		public string IBAN { get; set; }

		/// <summary>The BIC of the account's bank.</summary>
		public string BIC { get; set; }

		/// <summary>The bank code (BLZ) of the account's bank.</summary>
		public string BankCode { get; set; }

		/// <summary>The account number (or depot number).</summary>
		public string AccountNumber { get; set; }

		/// <summary>The account's product name ("Girokonto", "Tagesgeld", …).</summary>
		public string Name { get; set; }

		/// <summary>The owner's name.</summary>
		public string Owner { get; set; }

		/// <summary>The logins of the customers who may use the account.</summary>
		public List<string> Customers { get; set; } = new List<string>();

		/// <summary>The currency code (EUR, USD, …).</summary>
		public string Currency { get; set; }

		/// <summary>Giro, Savings, CreditCard or Depot.</summary>
		public BankAccountKind Kind { get; set; }

		/// <summary>The booked balance. For a depot: 0 (its value is in its positions).</summary>
		public decimal Balance { get; set; }

		/// <summary>How far the balance may go below zero; null: no limit is checked.</summary>
		public decimal? Limit { get; set; }


		internal BankAccount Clone()
		{
			BankAccount aCopy = (BankAccount)MemberwiseClone();
			aCopy.Customers = new List<string>(Customers ?? new List<string>());
			return aCopy;
		}
	}
}
