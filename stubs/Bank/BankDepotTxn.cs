// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;

namespace Galvira.StandIn.Bank
{
	/// <summary>A transaction of a depot (depottxns.json): a purchase (positive quantity) or sale (negative) of a security.</summary>
	public class BankDepotTxn
	{
		/// <summary>The transaction's id.</summary>
		public string Id { get; set; }

		/// <summary>The IBAN of the depot account.</summary>
		public string IBAN { get; set; }

		/// <summary>The booking date.</summary>
		public DateTime Date { get; set; }

		/// <summary>The security's ISIN.</summary>
		public string ISIN { get; set; }

		/// <summary>The security's name.</summary>
		public string Name { get; set; }

		/// <summary>The units bought (negative: sold).</summary>
		public decimal Quantity { get; set; }

		/// <summary>The price per unit.</summary>
		public decimal Price { get; set; }

		/// <summary>The currency of the price.</summary>
		public string Currency { get; set; }


		/// <summary>Quantity times price.</summary>
		public decimal Amount
		{
			get { return Quantity * Price; }
		}


		internal BankDepotTxn Clone()
		{
			return (BankDepotTxn)MemberwiseClone();
		}
	}
}
