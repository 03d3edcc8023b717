// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).

namespace Galvira.StandIn.Bank
{
	/// <summary>A customer of a bank (customers.json): the login, the PIN and the state of the access. Stays inside the bank.</summary>
	internal class BankCustomer
	{
		/// <summary>The bank code (BLZ) of the customer's bank.</summary>
		public string BankCode { get; set; }

		/// <summary>The login name (FinTS "Benutzerkennung"); for EBICS customers their user id unless given.</summary>
		public string Login { get; set; }

		/// <summary>The PIN (for EBICS: the password of the customer's keys).</summary>
		public string Pin { get; set; }

		/// <summary>The customer's name.</summary>
		public string Name { get; set; }

		/// <summary>"FinTS" or "EBICS".</summary>
		public string Kind { get; set; }

		/// <summary>EBICS: the bank's host id.</summary>
		public string HostId { get; set; }

		/// <summary>EBICS: the partner (customer) id.</summary>
		public string PartnerId { get; set; }

		/// <summary>EBICS: the user id.</summary>
		public string UserId { get; set; }

		/// <summary>Locked: every log-in is refused (set by the bank after 3 wrong PINs in a row, or in the file).</summary>
		public bool Locked { get; set; }

		/// <summary>Wrong PINs in a row since the last good log-in.</summary>
		public int FailedLogins { get; set; }


		/// <summary>Whether the customer logs in with EBICS.</summary>
		internal bool IsEbics
		{
			get { return string.Equals(Kind, BankCustomerKind.EBICS, System.StringComparison.OrdinalIgnoreCase); }
		}
	}
}
