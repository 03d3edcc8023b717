using System;
using System.Globalization;

namespace Galvira.AppBase
	{
	/// <summary>
	/// Licence codes of single products (a key per product, bound to the licence owner and the product's salt).
	/// No licence key exists and none is made (DESIGN.md "Licence"): <see cref="CheckLicense"/> refuses every key after its format checks.
	/// </summary>
	public static class LicenseCode
		{
		/// <summary>Setting of a product's key: this prefix and the product id.</summary>
		public const string SETTING_PRODUCTKEY = "LicenseKey_";

		/// <summary>Length of a key in hex digits.</summary>
		public const int KEYLENGTH = 32;

		/// <summary>
		/// The key stored for a product (hex digits), null when none is stored.
		/// </summary>
		public static string LicenseKey(string sProductId)
			{
			if (string.IsNullOrEmpty(sProductId) || App.Singleton == null)
				{
				return null;
				}
			return App.Singleton.Settings.GetValue(SETTING_PRODUCTKEY + sProductId);
			}

		/// <summary>
		/// The owner a product's key is made out to: the app's licence owner.
		/// </summary>
		public static string LicenseOwner(string sProductId)
			{
			return App.Singleton?.License?.LicenseOwner;
			}

		/// <summary>
		/// Checks a product key: the owner must be given, the key must be <see cref="KEYLENGTH"/> hex digits and the salt a real one
		/// (not a placeholder "&lt;…&gt;"); a key that passes these checks is still refused, as no key is issued.
		/// </summary>
		public static bool CheckLicense(string sOwner, string sHexKey, string sSalt)
			{
			if (string.IsNullOrWhiteSpace(sOwner) || string.IsNullOrEmpty(sHexKey) || sHexKey.Length != KEYLENGTH)
				{
				return false;
				}
			foreach (char c in sHexKey)
				{
				if (!Uri.IsHexDigit(c))
					{
					return false;
					}
				}
			if (string.IsNullOrEmpty(sSalt) || sSalt.StartsWith("<", StringComparison.Ordinal))
				{
				return false;
				}
			return false;
			}
		}
	}
