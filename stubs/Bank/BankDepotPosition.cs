// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;

namespace Galvira.StandIn.Bank
{
	/// <summary>A position of a depot (depot.json).</summary>
	public class BankDepotPosition
	{
		/// <summary>The IBAN of the depot account.</summary>
		public string IBAN { get; set; }

		/// <summary>The security's ISIN.</summary>
		public string ISIN { get; set; }

		/// <summary>The security's name.</summary>
		public string Name { get; set; }

		/// <summary>The quantity held.</summary>
		public decimal Quantity { get; set; }

		/// <summary>The last price.</summary>
		public decimal Price { get; set; }

		/// <summary>The average purchase price.</summary>
		public decimal PurchasePrice { get; set; }

		/// <summary>The currency of the prices.</summary>
		public string Currency { get; set; }

		/// <summary>The date of the last price.</summary>
		public DateTime PriceDate { get; set; }


		/// <summary>Quantity times price.</summary>
		public decimal Value
		{
			get { return Quantity * Price; }
		}


		internal BankDepotPosition Clone()
		{
			return (BankDepotPosition)MemberwiseClone();
		}
	}
}
