// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).

namespace Galvira.StandIn.Bank
{
	/// <summary>Why the bank refused a request (None when it took it).</summary>
	public enum BankError
	{
		/// <summary>Taken.</summary>
		None = 0,
		/// <summary>No bank with that bank code (BLZ), BIC or EBICS host id in the folder.</summary>
		UnknownBank,
		/// <summary>No customer with that login at that bank.</summary>
		UnknownCustomer,
		/// <summary>The PIN is wrong.</summary>
		WrongPin,
		/// <summary>The customer's access is locked.</summary>
		Locked,
		/// <summary>The account is not one of the customer's accounts.</summary>
		UnknownAccount,
		/// <summary>An IBAN fails its format or its mod 97 checksum.</summary>
		BadIban,
		/// <summary>The account's limit doesn't cover the amount.</summary>
		InsufficientFunds,
		/// <summary>The amount is zero, negative or has more than two decimals.</summary>
		BadAmount,
		/// <summary>The order's currency is not the account's, or no exchange rate converts it.</summary>
		CurrencyMismatch,
		/// <summary>The account holds no money (a depot), or a depot was asked for a cash account.</summary>
		WrongAccountKind,
		/// <summary>No standing order with that id on that account.</summary>
		UnknownOrder,
		/// <summary>An order misses a field it needs (payee name, interval, …).</summary>
		BadOrder,
	}
}
