/*
 * Adapts a StoreKit SKProduct to the store-neutral InAppPurchaseProduct. Identifier, localized
 * title, description, price and currency pass straight through from the wrapped product. The
 * subscription period unit becomes display text through Txt keys such as "AppleProduct_Month", and
 * the price string is formatted with the product's own price locale.
 */
using Foundation;
using StoreKit;

namespace Galvira.InAppPurchase
{
	public class AppleProduct : InAppPurchaseProduct
	{
		private SKProduct	m_aProduct;

		public AppleProduct(SKProduct aProduct)
		{
			m_aProduct		= aProduct;
		}

		public override string	Identifier
		{
			get
			{
				return m_aProduct.ProductIdentifier;
			}
		}

		public override string	Name
		{
			get
			{
				return m_aProduct.LocalizedTitle;
			}
		}

		public override string	Description
		{
			get
			{
				return m_aProduct.LocalizedDescription;
			}
		}

		public override string	SubscriptionType
		{
			get
			{
				// SubscriptionPeriod is null for products that are not subscriptions, so this
				// yields null and the property returns null. PurchaseButtonText then shows the
				// price alone.
				var		nSubType	= m_aProduct.SubscriptionPeriod?.Unit;
				if(nSubType == null)	// non-subscription
				{
					return null;
				}

				switch(nSubType)
				{
					case SKProductPeriodUnit.Day:			return Txt.Get(nameof(AppleProduct) + "_Day");
					case SKProductPeriodUnit.Week:			return Txt.Get(nameof(AppleProduct) + "_Week");
					case SKProductPeriodUnit.Month:			return Txt.Get(nameof(AppleProduct) + "_Month");
					case SKProductPeriodUnit.Year:			return Txt.Get(nameof(AppleProduct) + "_Year");
				}
				return null;
			}
		}

		public override decimal	Price
		{
			get
			{
				// The price goes through a double, so the decimal carries whatever rounding the
				// double holds.
				return (decimal)m_aProduct.Price.DoubleValue;
			}
		}

		public override string CurrencyCode
		{
			get
			{
				return m_aProduct.PriceLocale.CurrencyCode;
			}
		}

		public override string LocalizedPrice
		{
			get
			{
				return GetLocalizedPrice(m_aProduct);
			}
		}

		public static string	GetLocalizedPrice(SKProduct aProduct)
		{
			// Uses the product's PriceLocale rather than the user's culture, so the currency
			// symbol and layout follow the storefront's locale.
			var		aNumberFormatter = new NSNumberFormatter()
			{
				FormatterBehavior	= NSNumberFormatterBehavior.Version_10_4,
				NumberStyle			= NSNumberFormatterStyle.Currency,
				Locale				= aProduct.PriceLocale,
			};


			return aNumberFormatter.StringFromNumber(aProduct.Price);
		}
	}
}
