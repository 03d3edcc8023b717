// Stand-in for Apple's StoreKit framework (BankingZV runs on Linux): a product as the App Store describes it.
using System;
using Foundation;

namespace StoreKit
{
	/// <summary>A product of the App Store stand-in, read from its product list (StoreKit/products.json beside the program).</summary>
	public class SKProduct : NSObject
	{
		internal SKProduct(string productIdentifier, string localizedTitle, string localizedDescription, NSDecimalNumber price, NSLocale priceLocale, SKProductSubscriptionPeriod subscriptionPeriod)
		{
			ProductIdentifier = productIdentifier;
			LocalizedTitle = localizedTitle;
			LocalizedDescription = localizedDescription;
			Price = price;
			PriceLocale = priceLocale;
			SubscriptionPeriod = subscriptionPeriod;
		}

		/// <summary>The product's identifier (SKU).</summary>
		public string ProductIdentifier { get; }

		/// <summary>The product's name.</summary>
		public string LocalizedTitle { get; }

		/// <summary>The product's description.</summary>
		public string LocalizedDescription { get; }

		/// <summary>The price in the currency of PriceLocale.</summary>
		public NSDecimalNumber Price { get; }

		/// <summary>The locale whose currency the price is in.</summary>
		public NSLocale PriceLocale { get; }

		/// <summary>The period of a subscription; null for a product bought once.</summary>
		public SKProductSubscriptionPeriod SubscriptionPeriod { get; }

		public override string Description => ProductIdentifier;
	}

	/// <summary>The period of a subscription.</summary>
	public class SKProductSubscriptionPeriod : NSObject
	{
		internal SKProductSubscriptionPeriod(SKProductPeriodUnit unit) { Unit = unit; }

		/// <summary>The unit of the period.</summary>
		public SKProductPeriodUnit Unit { get; }
	}
}
