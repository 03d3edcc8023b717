namespace Galvira.AppBase
	{
	/// <summary>
	/// The licence of this install: the owner and key the user entered (kept in the settings), checked by the <see cref="Policy"/>.
	/// No licence key exists and none is made, so no key passes; the online licence service always refuses.
	/// </summary>
	public class AppLicense
		{
		/// <summary>Setting: the licence owner.</summary>
		public const string SETTING_LICENSEOWNER = "LicenseOwner";
		/// <summary>Setting: the licence key.</summary>
		public const string SETTING_LICENSEKEY = "LicenseKey";
		/// <summary>Manifest parameter: the URL of the online licence service (none when absent).</summary>
		public const string MANIFEST_LICENSESERVICE = "AppLicenseServiceUrl";

		private readonly AppManifest m_aManifest;
		private readonly AppSettings m_aSettings;

		/// <summary>
		/// The licence of the manifest's policy, with owner and key kept in the settings.
		/// </summary>
		public AppLicense(AppManifest aManifest, AppSettings aSettings)
			{
			m_aManifest = aManifest;
			m_aSettings = aSettings;
			Policy = new AppLicensePolicy(aManifest);
			}

		/// <summary>
		/// The licence rule.
		/// </summary>
		public AppLicensePolicy Policy { get; }

		/// <summary>
		/// True when the app is licensed by owner and key (the manifest's "AppLicenseOwnerKeyRequired"): then the App menu offers the licence panel.
		/// </summary>
		public bool LicenseOwnerKeyRequired
			{
			get { return m_aManifest.GetValue("AppLicenseOwnerKeyRequired") == "true"; }
			}

		/// <summary>
		/// The online licence service (its URL from the manifest), or null when there is none.
		/// </summary>
		public object OnlineLicenseService
			{
			get { return m_aManifest.GetAppParameter(MANIFEST_LICENSESERVICE); }
			}

		/// <summary>
		/// The licence owner as entered.
		/// </summary>
		public string LicenseOwner
			{
			get { return m_aSettings.GetValue(SETTING_LICENSEOWNER); }
			set { m_aSettings.SetValue(SETTING_LICENSEOWNER, string.IsNullOrEmpty(value) ? null : value); }
			}

		/// <summary>
		/// The licence key as entered.
		/// </summary>
		public string LicenseKey
			{
			get { return m_aSettings.GetValue(SETTING_LICENSEKEY); }
			set { m_aSettings.SetValue(SETTING_LICENSEKEY, string.IsNullOrEmpty(value) ? null : value); }
			}

		/// <summary>
		/// The check of the stored owner and key.
		/// </summary>
		public AppLicenseKeyCheckResult LicenseKeyCheckResult
			{
			get { return Policy.CheckLicenseKey(LicenseOwner, LicenseKey, out _); }
			}

		/// <summary>
		/// True when the stored owner and key make a valid licence (never here).
		/// </summary>
		public bool IsLicensed
			{
			get { return LicenseKeyCheckResult == AppLicenseKeyCheckResult.Success; }
			}

		/// <summary>
		/// What the online licence service says about the stored key.
		/// </summary>
		public AppLicenseInformation GetOnlineLicenseInformation()
			{
			return GetOnlineLicenseInformation(LicenseKey);
			}

		/// <summary>
		/// What the online licence service says about a key: it always refuses (payment required, no days left).
		/// </summary>
		public AppLicenseInformation GetOnlineLicenseInformation(string sLicenseKey)
			{
			return new AppLicenseInformation { PaymentRequired = true, RemainDays = 0 };
			}

		/// <summary>
		/// Fetches the licence information of the stored key from the online service: false, as no service answers for any key.
		/// </summary>
		public bool DownloadLicenseInformation()
			{
			App.Singleton.Logging.Message("licence: no online licence information for this key");
			return false;
			}

		/// <summary>
		/// The state of an owner's key: None when the key fails its check; for a key that passed, the online information decides (Expired).
		/// </summary>
		public AppLicenseStatus GetLicenseStatus(string sLicenseOwner, string sLicenseKey)
			{
			if (Policy.CheckLicenseKey(sLicenseOwner, sLicenseKey, out _) != AppLicenseKeyCheckResult.Success)
				{
				return AppLicenseStatus.None;
				}
			AppLicenseInformation aInfo = GetOnlineLicenseInformation(sLicenseKey);
			return aInfo.PaymentRequired ? AppLicenseStatus.Expired : AppLicenseStatus.None;
			}

		/// <summary>
		/// The licence's own caption for the buy button, or null to use the manifest's or the shop's.
		/// </summary>
		public string GetShopButtonText(bool fInAppPayment)
			{
			return null;
			}
		}
	}
