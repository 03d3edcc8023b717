// Stand-in for Apple's Security framework (BankingZV runs on Linux): the keychain's item kinds, status codes and access control.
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
		ItemNotFound = -25300,

		/// <summary>The item needs the user (its access control), and the query allowed no prompt.</summary>
		InteractionNotAllowed = -25308
	}

	/// <summary>When a keychain item can be read.</summary>
	public enum SecAccessible
	{
		/// <summary>While a passcode is set, on this device only.</summary>
		WhenPasscodeSetThisDeviceOnly
	}

	/// <summary>What a keychain item's access control asks of the user.</summary>
	[Flags]
	public enum SecAccessControlCreateFlags : long
	{
		/// <summary>Any finger or face enrolled with the biometric sensor.</summary>
		BiometryAny = 1 << 1
	}

	/// <summary>Whether a query may prompt the user for an item that needs it.</summary>
	public enum SecAuthenticationUI
	{
		/// <summary>The default (prompt).</summary>
		NotSet,

		/// <summary>No prompt: such an item answers InteractionNotAllowed.</summary>
		Fail
	}

	/// <summary>A keychain item's access control: when it can be read, and what it asks of the user (the stand-in keeps only that there is one).</summary>
	public class SecAccessControl
	{
		/// <summary>The access control of the accessibility and flags.</summary>
		public SecAccessControl(SecAccessible accessible, SecAccessControlCreateFlags flags) { }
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
				case SecStatusCode.InteractionNotAllowed: return "User interaction is not allowed.";
				default: return "OSStatus " + (int)status;
			}
		}
	}
}
