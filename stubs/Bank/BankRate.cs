// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;

namespace Galvira.StandIn.Bank
{
	/// <summary>An exchange rate (rates.json): 1 BaseCurrency = Rate Currency.</summary>
	public class BankRate
	{
		/// <summary>The base currency (EUR).</summary>
		public string BaseCurrency { get; set; }

		/// <summary>The quoted currency.</summary>
		public string Currency { get; set; }

		/// <summary>Units of Currency for one BaseCurrency.</summary>
		public decimal Rate { get; set; }

		/// <summary>The rate's date.</summary>
		public DateTime Date { get; set; }


		internal BankRate Clone()
		{
			return (BankRate)MemberwiseClone();
		}
	}
}
