/*
 * Adapts a StoreKit SKProduct to IInAppPurchaseProduct. The object is created knowing only its
 * SKU, and InAppPurchaseStoreImpl sets AppleProduct once product data arrives. Until then every
 * property returns a fallback and Visible is false.
 */
using StoreKit;
using Foundation;

namespace Galvira.InAppPurchase
{
    public class InAppPurchaseProductApple : IInAppPurchaseProduct
    {
        /// <summary>
        /// Null until the store matches a StoreKit product to this SKU.
        /// </summary>
        private SKProduct m_aAppleProduct;
        private string m_sSKU;
        public InAppPurchaseProductApple(string sSku)
        {
            m_sSKU = sSku;
        }
        public string Sku
        {
            get { return m_sSKU; }
        }
        public string Title
        {
            get {
                // Before the product is loaded, the SKU stands in for the localized title.
                if (m_aAppleProduct == null)
                    return m_sSKU;
                else
                    return m_aAppleProduct.LocalizedTitle; 
            }
        }
        public string Description
        {
            get { 
                if (m_aAppleProduct == null)
                    return string.Empty;
                else
                    return m_aAppleProduct.LocalizedDescription; }
        }
        /// <summary>
        /// No subscription period means a one-time purchase. Only the period unit is read, not how
        /// many units there are, so a three-month subscription still reports Monthly. Day and week
        /// periods map to _Unknown.
        /// </summary>
        public InAppPurchaseProductType ProductType
        {
            get {
                if (m_aAppleProduct == null)
                    return InAppPurchaseProductType._Unknown;
                var pid = m_aAppleProduct.SubscriptionPeriod?.Unit;
                if (pid == null) return InAppPurchaseProductType.Single;
                if (pid != null)
                {
                    switch ((SKProductPeriodUnit)pid)
                    {
                        case SKProductPeriodUnit.Day: return InAppPurchaseProductType._Unknown;
                        case SKProductPeriodUnit.Week:  return InAppPurchaseProductType._Unknown;
                        case SKProductPeriodUnit.Month: return InAppPurchaseProductType.Monthly;
                        case SKProductPeriodUnit.Year:  return InAppPurchaseProductType.Yearly;
                    }
                }
                return InAppPurchaseProductType._Unknown;
            }
        }
        public decimal Price
        {
            get { 
                if (m_aAppleProduct == null)
                    return 0;
                else
                    return (decimal)((NSNumber)m_aAppleProduct.Price).DoubleValue;
            }
        }
        public string CurrencyCode
        {
            get { 
                // Before the product is loaded, the currency code falls back to "EUR".
                if (m_aAppleProduct == null)
                    return "EUR";
                else
                    return m_aAppleProduct.PriceLocale.CurrencyCode; 
            }
        }

        public SKProduct AppleProduct
        {
            get { return m_aAppleProduct; }
            set { m_aAppleProduct = value; }
        }

        public string PurchaseButtonText
        {
            get {
                // Stays empty until the product is loaded, so no label is built from the fallback
                // price of 0.
                if (m_aAppleProduct == null)
                    return string.Empty;
                return this.GetPurchaseButtonText();
            }
        }

        /// <summary>
        /// True only once StoreKit data has been attached.
        /// </summary>
        public bool Visible
        {
            get { return m_aAppleProduct != null; }
        }
    }
}
