// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).

namespace Galvira.StandIn.Bank
{
	/// <summary>The kind of a bank account.</summary>
	public enum BankAccountKind
	{
		/// <summary>A current account.</summary>
		Giro = 0,
		/// <summary>A savings account.</summary>
		Savings,
		/// <summary>A credit card account.</summary>
		CreditCard,
		/// <summary>A securities depot: it holds positions, not money.</summary>
		Depot,
	}
}
