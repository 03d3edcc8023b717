namespace Galvira.AppBase
	{
	/// <summary>
	/// What the online licence service says about a licence key.
	/// </summary>
	public class AppLicenseInformation
		{
		/// <summary>True when the key needs a payment before it works.</summary>
		public bool PaymentRequired { get; set; }

		/// <summary>Days the licence has left.</summary>
		public int RemainDays { get; set; }
		}
	}
