// Stand-in for Apple's Security framework (BankingZV runs on Linux): the keychain's item kinds and status codes.
using System;

namespace Security
{
	/// <summary>The class of a keychain item.</summary>
	public enum SecKind
	{
		/// <summary>A generic password (service and account).</summary>
		GenericPassword
	}

	/// <summary>The result of a keychain call (OSStatus).</summary>
	public enum SecStatusCode
	{
		/// <summary>No error.</summary>
		Success = 0,

		/// <summary>A parameter was not valid.</summary>
		Param = -50,

		/// <summary>The keychain could not be read or written.</summary>
		IO = -36,

		/// <summary>An item with the same key is already in the keychain.</summary>
		DuplicateItem = -25299,

		/// <summary>No item matches the query.</summary>
		ItemNotFound = -25300
	}

	/// <summary>The texts of status codes (SecCopyErrorMessageString).</summary>
	public static class SecStatusCodeExtensions
	{
		/// <summary>Apple's description of the status.</summary>
		public static string GetStatusDescription(this SecStatusCode status)
		{
			switch (status)
			{
				case SecStatusCode.Success: return "No error.";
				case SecStatusCode.Param: return "One or more parameters passed to a function were not valid.";
				case SecStatusCode.IO: return "I/O error.";
				case SecStatusCode.DuplicateItem: return "The specified item already exists in the keychain.";
				case SecStatusCode.ItemNotFound: return "The specified item could not be found in the keychain.";
				default: return "OSStatus " + (int)status;
			}
		}
	}
}
