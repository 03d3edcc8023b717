// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).

namespace Galvira.StandIn.Bank
{
	/// <summary>A bank of the folder (banks.json).</summary>
	public class BankInfo
	{
		/// <summary>The German bank code (BLZ).</summary>
		public string BankCode { get; set; }

		/// <summary>The bank's BIC.</summary>
		public string BIC { get; set; }

		/// <summary>The bank's name.</summary>
		public string Name { get; set; }

		/// <summary>The address a FinTS client would call (only shown; nothing is called).</summary>
		public string FinTSUrl { get; set; }

		/// <summary>The address an EBICS client would call (only shown; nothing is called).</summary>
		public string EbicsUrl { get; set; }


		internal BankInfo Clone()
		{
			return (BankInfo)MemberwiseClone();
		}
	}
}
