// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System.Collections.Generic;

namespace Galvira.StandIn.Bank
{
	/// <summary>What the bank remembers beyond its data (state.json, written by the bank): its counters and, per customer and account, the last entry it has answered.</summary>
	internal class BankState
	{
		/// <summary>The Seq of the last booked entry.</summary>
		public long LastSeq { get; set; }

		/// <summary>The last number used for an id.</summary>
		public long LastId { get; set; }

		/// <summary>"login|IBAN" → the Seq of the last entry answered to that customer for that account.</summary>
		public Dictionary<string, long> Answered { get; set; } = new Dictionary<string, long>();
	}
}
