namespace Galvira.AppBase
	{
	/// <summary>
	/// The state of a licence.
	/// </summary>
	public enum AppLicenseStatus
		{
		/// <summary>Nothing to report: no licence, or one in force.</summary>
		None,
		/// <summary>The licence has run out.</summary>
		Expired,
		/// <summary>The trial has run out.</summary>
		TrialExpired,
		}
	}
