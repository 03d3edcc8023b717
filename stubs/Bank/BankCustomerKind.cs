// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).

namespace Galvira.StandIn.Bank
{
	/// <summary>The kinds of access a customer has.</summary>
	public static class BankCustomerKind
	{
		/// <summary>FinTS (HBCI) with login and PIN.</summary>
		public const string FinTS = "FinTS";

		/// <summary>EBICS with host id, partner id, user id and the keys' password.</summary>
		public const string EBICS = "EBICS";
	}
}
