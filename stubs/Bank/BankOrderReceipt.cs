// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System.Collections.Generic;

namespace Galvira.StandIn.Bank
{
	/// <summary>What the bank answers to an order it took.</summary>
	public class BankOrderReceipt
	{
		/// <summary>The order's id at the bank (for a standing order: the standing order's id).</summary>
		public string OrderId { get; set; }

		/// <summary>The ids of the entries booked on the ordering account (one per transfer; none for a standing order order).</summary>
		public List<string> EntryIds { get; set; } = new List<string>();
	}
}
