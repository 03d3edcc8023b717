// Stand-in for Apple's Security framework (BankingZV runs on Linux): a keychain item, or a query for items.
using System;
using Foundation;
using LocalAuthentication;

namespace Security
{
	/// <summary>A keychain item's attributes and data; as a query, the attributes that are set must match.</summary>
	public class SecRecord : IDisposable
	{
		/// <summary>A record of the given class.</summary>
		public SecRecord(SecKind secKind)
		{
			Kind = secKind;
		}

		/// <summary>The item's class.</summary>
		public SecKind Kind { get; }

		/// <summary>The service of a generic password.</summary>
		public string Service { get; set; }

		/// <summary>The account of a generic password.</summary>
		public string Account { get; set; }

		/// <summary>The item's secret data.</summary>
		public NSData ValueData { get; set; }

		/// <summary>The item's access control (null: none).</summary>
		public SecAccessControl AccessControl { get; set; }

		/// <summary>A query's context that has already asked the user.</summary>
		public LAContext AuthenticationContext { get; set; }

		/// <summary>Whether a query may prompt the user.</summary>
		public SecAuthenticationUI AuthenticationUI { get; set; }

		/// <summary>Nothing to release.</summary>
		public void Dispose() { }
	}
}
