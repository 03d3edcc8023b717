/*
 * Describes a product offered for in-app purchase and builds the label for its purchase button
 * from its type, price and currency.
 */
namespace Galvira.InAppPurchase
{
    /// <summary>
    /// _Unknown comes first, so it is the default value; InAppPurchaseProductApple returns it for
    /// products not yet loaded and for day or week subscription periods.
    /// </summary>
    public enum InAppPurchaseProductType
    {
        _Unknown,
        Single,
        Monthly,
        Yearly,
    }
    public interface IInAppPurchaseProduct
    {
        string Sku { get; }
        string Title { get; }
        string Description { get; }
        InAppPurchaseProductType ProductType { get; }
        decimal Price { get; }
        string CurrencyCode { get; }
        bool Visible { get; }
        string PurchaseButtonText { get; }
    }

    public static class IInAppPurchaseProductExt
    {
        /// <summary>
        /// Monthly and Yearly pass their own text key, the price and the currency to Txt.Format.
        /// Single and _Unknown fall back to the price with two decimals, then a space, then the
        /// currency code; for example 4.5 and "EUR" give "4.50 EUR" in a culture that uses a dot as
        /// the decimal point.
        /// </summary>
        public static string GetPurchaseButtonText(this IInAppPurchaseProduct aProduct)
        {
            string sPurchaseButtonText;
            switch (aProduct.ProductType)
            {
                case InAppPurchaseProductType.Monthly:
                    sPurchaseButtonText = Txt.Format("IInAppPurchaseProduct_PurchaseButtonText_Monthly", aProduct.Price, aProduct.CurrencyCode);
                    break;
                case InAppPurchaseProductType.Yearly:
                    sPurchaseButtonText = Txt.Format("IInAppPurchaseProduct_PurchaseButtonText_Yearly", aProduct.Price, aProduct.CurrencyCode);
                    break;
                default:
                    sPurchaseButtonText = aProduct.Price.ToString("N2") + " " + aProduct.CurrencyCode;
                    break;
            }
            return sPurchaseButtonText;
        }
    }
}
