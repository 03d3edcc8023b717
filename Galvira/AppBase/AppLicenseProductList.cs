using System;
using System.Collections.Generic;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The licence products, as the manifest's parameter "AppLicenseProducts" lists them ("PREFIX=Name;…").
	/// </summary>
	public class AppLicenseProductList
		{
		/// <summary>Manifest parameter that lists the products.</summary>
		public const string MANIFEST_PRODUCTS = "AppLicenseProducts";

		private static AppLicenseProductList g_aSingleton;
		private readonly List<AppLicenseProduct> m_vProducts = new List<AppLicenseProduct>();

		/// <summary>
		/// The products of the app's manifest.
		/// </summary>
		public static AppLicenseProductList Singleton
			{
			get { return g_aSingleton ??= new AppLicenseProductList(App.Singleton.Manifest.GetAppParameter(MANIFEST_PRODUCTS)); }
			}

		/// <summary>
		/// The products of a list "PREFIX=Name;…".
		/// </summary>
		public AppLicenseProductList(string sProducts)
			{
			foreach (string sProduct in (sProducts ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
				{
				int nEquals = sProduct.IndexOf('=');
				if (nEquals > 0)
					{
					m_vProducts.Add(new AppLicenseProduct(sProduct.Substring(0, nEquals).Trim().ToUpperInvariant(), sProduct.Substring(nEquals + 1).Trim()));
					}
				}
			}

		/// <summary>
		/// The product that a licence key names with its first group, or null.
		/// </summary>
		public AppLicenseProduct FindProduct(string sLicenseKey)
			{
			string sKey = AppLicensePolicy.GetKeyCharacters(sLicenseKey);
			foreach (AppLicenseProduct aProduct in m_vProducts)
				{
				if (sKey.Length >= AppLicensePolicy.KEYGROUPLENGTH && sKey.StartsWith(aProduct.KeyPrefix, StringComparison.Ordinal))
					{
					return aProduct;
					}
				}
			return null;
			}
		}
	}
