namespace Galvira.AppBase
	{
	/// <summary>
	/// The status line of a licence (icon and text), from its state and the online information.
	/// </summary>
	public class AppLicenseNotification
		{
		/// <summary>
		/// The status of a licence in the given state with the given online information (may be null).
		/// </summary>
		public AppLicenseNotification(AppLicenseStatus nStatus, AppLicenseInformation aInfo)
			{
			LicenseStatus = nStatus;
			if (nStatus == AppLicenseStatus.None && aInfo != null && aInfo.PaymentRequired)
				{
				LicenseStatus = AppLicenseStatus.Expired;
				}

			switch (LicenseStatus)
				{
				case AppLicenseStatus.Expired:
					StatusIconName = "status_fail";
					StatusText = Txt.Get("AppLicenseNotification_Expired");
					break;

				case AppLicenseStatus.TrialExpired:
					StatusIconName = "status_fail";
					StatusText = Txt.Get("AppLicenseNotification_TrialExpired");
					break;

				default:
					StatusIconName = "status_success";
					StatusText = aInfo != null && aInfo.RemainDays > 0
						? Txt.Format("AppLicenseNotification_ValidDays", aInfo.RemainDays)
						: Txt.Get("AppLicenseNotification_Valid");
					break;
				}
			}

		/// <summary>The licence's state.</summary>
		public AppLicenseStatus LicenseStatus { get; }

		/// <summary>The status icon's name.</summary>
		public string StatusIconName { get; }

		/// <summary>The status text.</summary>
		public string StatusText { get; }
		}
	}
