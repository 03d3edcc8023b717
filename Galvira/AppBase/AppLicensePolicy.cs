using System;
using System.Text;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The licence rule: how a key looks and how it is checked, the licence panel's title and text, and the shop.
	/// A key is 25 letters and digits in five groups (XXXXX-XXXXX-XXXXX-XXXXX-XXXXX). Its checksum is signed with the
	/// maker's key-signing secret, which this build doesn't hold: no key exists, so every key that passes the format
	/// checks is refused with <see cref="AppLicenseKeyCheckResult.KeyBadChecksum"/>.
	/// </summary>
	public class AppLicensePolicy
		{
		/// <summary>Letters and digits in a key.</summary>
		public const int KEYLENGTH = 25;
		/// <summary>Letters and digits in a group of a key.</summary>
		public const int KEYGROUPLENGTH = 5;

		/// <summary>
		/// The policy of the manifest (texts "AppLicenseTitle", "AppLicenseDescription"; parameter "AppShopClassName").
		/// </summary>
		public AppLicensePolicy(AppManifest aManifest)
			{
			Title = aManifest.GetValue("AppLicenseTitle") ?? aManifest.AppFullName;
			Description = aManifest.GetValue("AppLicenseDescription");
			AppShopClassName = aManifest.GetAppParameter("AppShopClassName");
			}

		/// <summary>The class name of the shop where a licence is bought (App.CreateShop).</summary>
		public string AppShopClassName { get; }

		/// <summary>The licence panel's title.</summary>
		public string Title { get; }

		/// <summary>The licence panel's description.</summary>
		public string Description { get; }

		/// <summary>
		/// The letters and digits of a key, upper case.
		/// </summary>
		public static string GetKeyCharacters(string sLicenseKey)
			{
			StringBuilder aKey = new StringBuilder();
			foreach (char c in sLicenseKey ?? string.Empty)
				{
				if (char.IsAsciiLetterOrDigit(c))
					{
					aKey.Append(char.ToUpperInvariant(c));
					}
				}
			return aKey.ToString();
			}

		/// <summary>
		/// A key written the usual way: upper case, in groups of five joined by '-'. Null stays null.
		/// </summary>
		public string FormatLicenseKey(string sLicenseKey)
			{
			if (sLicenseKey == null)
				{
				return null;
				}
			string sKey = GetKeyCharacters(sLicenseKey);
			StringBuilder aFormatted = new StringBuilder();
			for (int i = 0; i < sKey.Length; i += KEYGROUPLENGTH)
				{
				if (i > 0)
					{
					aFormatted.Append('-');
					}
				aFormatted.Append(sKey, i, Math.Min(KEYGROUPLENGTH, sKey.Length - i));
				}
			return aFormatted.ToString();
			}

		/// <summary>
		/// Checks an owner's key: the owner and key must be there, the key must have 25 letters and digits;
		/// then its checksum, which no key passes here (see the class). The product is that of a valid key, else null.
		/// </summary>
		public AppLicenseKeyCheckResult CheckLicenseKey(string sLicenseOwner, string sLicenseKey, out AppLicenseProduct aProduct)
			{
			aProduct = null;

			if (string.IsNullOrWhiteSpace(sLicenseOwner))
				{
				return AppLicenseKeyCheckResult.NoLicenseOwner;
				}

			string sKey = GetKeyCharacters(sLicenseKey);
			if (sKey.Length == 0)
				{
				return AppLicenseKeyCheckResult.NoLicenseKey;
				}
			if (sKey.Length < KEYLENGTH)
				{
				return AppLicenseKeyCheckResult.KeyTooShort;
				}
			if (sKey.Length > KEYLENGTH)
				{
				return AppLicenseKeyCheckResult.KeyTooLong;
				}

			// The checksum is signed with the maker's secret, which this build doesn't have: no key is valid.
			return AppLicenseKeyCheckResult.KeyBadChecksum;
			}
		}
	}
