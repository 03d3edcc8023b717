namespace Galvira.AppBase
	{
	/// <summary>
	/// The maker's web shop (the manifest's parameter "AppShopLink"): buying opens its page.
	/// </summary>
	public class AppLicenseWebShop : IAppLicenseShop
		{
		/// <summary>Manifest parameter: the web shop's page.</summary>
		public const string MANIFEST_SHOPLINK = "AppShopLink";

		private readonly App m_aApp;
		private readonly string m_sShopLink;

		/// <summary>
		/// The web shop at the given page.
		/// </summary>
		public AppLicenseWebShop(App aApp, string sShopLink)
			{
			m_aApp = aApp;
			m_sShopLink = sShopLink;
			}

		/// <summary>The caption of the shop's button.</summary>
		public string ShopLinkText
			{
			get { return Txt.Get("AppLicenseWebShop_ShopLinkText"); }
			}

		/// <summary>Opens the shop's page.</summary>
		public void StartPurchase(AppLicensePolicy aPolicy)
			{
			m_aApp.LaunchWebPage(m_sShopLink);
			}
		}
	}
