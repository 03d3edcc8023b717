// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;

namespace Galvira.StandIn.Bank
{
	/// <summary>An asset the bank reports with an account (assets.json): its name, value and date of valuation.</summary>
	public class BankAsset
	{
		/// <summary>The IBAN of the account the asset is reported with.</summary>
		public string IBAN { get; set; }

		/// <summary>The asset's name.</summary>
		public string Name { get; set; }

		/// <summary>The date of valuation.</summary>
		public DateTime Date { get; set; }

		/// <summary>The value.</summary>
		public decimal Value { get; set; }

		/// <summary>The currency of the value.</summary>
		public string Currency { get; set; }


		internal BankAsset Clone()
		{
			return (BankAsset)MemberwiseClone();
		}
	}
}
