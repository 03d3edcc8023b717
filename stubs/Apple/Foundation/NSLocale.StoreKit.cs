// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): NSLocale's currency, as StoreKit's price locale gives it (an extension member: NSLocale stands in NSDate.cs).
using System;
using System.Globalization;
using StoreKit;

namespace Foundation
{
	public static class NSLocaleStoreKitExtensions
	{
		extension(NSLocale locale)
		{
			/// <summary>The ISO 4217 code of the locale's currency (e.g. "EUR"); null for a locale without a region.</summary>
			public string CurrencyCode
			{
				get
				{
					string sCode = SKStandIn.GetCurrencyCode(locale);
					if (sCode != null) {
						return sCode;
					}
					if (locale.Culture.IsNeutralCulture || string.IsNullOrEmpty(locale.Culture.Name)) {
						return null;
					}
					return new RegionInfo(locale.Culture.Name).ISOCurrencySymbol;
				}
			}
		}
	}
}
