/*
 * Reports which in-app purchases are licensed by checking each product identifier's stored license
 * key and owner against a product-specific salt through LicenseCode. Every property read repeats
 * the check, because no result is cached.
 */
using System;
using Galvira.Mac;
using Galvira.AppBase;

namespace Galvira.MacBackingShared
{
	public static class InAppPurchases
	{
		#region Public members
		public static string Business = "com.galvira.banking4x.business";
		public static string MultiBank = "com.galvira.banking4x.multibank";
		#endregion
		
		#region Public interface

		public static bool HasMultiBank
		{
			get
			{
				return CheckLicenseCodeMultiBank();
			}
		}

		public static bool HasBusiness
		{
			get
			{
				return CheckLicenseCodeBusiness();
			}
		}

		/// <summary>
		/// Short-circuits, so the MultiBank check runs only when the Business check fails.
		/// </summary>
		public static bool HasAnyPurchase
		{
			get
			{
				return HasBusiness || HasMultiBank;
			}
		}

		public static string[] GetAll()
		{
			return new string[]
			{
				Business,
				MultiBank
			};
		}
		/// <summary>
		/// The same product identifier selects both the stored hex key and its owner, and the
		/// Business salt is passed so the check is specific to this product.
		/// </summary>
		public static bool CheckLicenseCodeBusiness()
		{
			String hexKey = LicenseCode.LicenseKey(Business);
			return LicenseCode.CheckLicense(LicenseCode.LicenseOwner(Business), hexKey, LicenseBusinessSalt);
		}

		public static bool CheckLicenseCodeMultiBank()
		{
			String hexKey = LicenseCode.LicenseKey(MultiBank);
			return LicenseCode.CheckLicense(LicenseCode.LicenseOwner(MultiBank), hexKey, LicenseMultiBankSalt);
		}

		#endregion

		#region Private members

		private static AppSettings g_aSettings;
		private static string LicenseBusinessSalt = "<BUSINESS_LICENSE_SALT>";
		private static string LicenseMultiBankSalt = "<MULTIBANK_LICENSE_SALT>";

		static InAppPurchases()
		{
			g_aSettings = App.Singleton.Settings;
		}

		#endregion
	} // end class
} // end namespace
