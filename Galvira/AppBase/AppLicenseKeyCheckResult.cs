namespace Galvira.AppBase
	{
	/// <summary>
	/// The result of checking a licence key.
	/// </summary>
	public enum AppLicenseKeyCheckResult
		{
		/// <summary>The key is valid for the owner.</summary>
		Success,
		/// <summary>The key has too few characters.</summary>
		KeyTooShort,
		/// <summary>The key has too many characters.</summary>
		KeyTooLong,
		/// <summary>The key's checksum is wrong.</summary>
		KeyBadChecksum,
		/// <summary>The key was made for another product.</summary>
		KeyBadSalt,
		/// <summary>The key was made for another owner.</summary>
		KeyOwnerMismatch,
		/// <summary>No key was given.</summary>
		NoLicenseKey,
		/// <summary>No owner was given.</summary>
		NoLicenseOwner,
		}
	}
