/*
 * Contract for a store back end: it lists products, returns the receipt for a product, and starts
 * the purchase, restore, promo-code, subscription-management and license-code flows. Each Can
 * property says whether the matching Start method is offered. Changed signals that product or
 * purchase data has been updated.
 */
using Galvira.Forms;
using System;

namespace Galvira.InAppPurchase
{
    public interface IInAppPurchaseStore
    {
        event EventHandler Changed;
        IInAppPurchaseProduct[] GetProducts();
        IInAppPurchaseReceipt GetReceipt(IInAppPurchaseProduct aProduct);
        void StartPurchase(IFormHost aHost, IInAppPurchaseProduct aProduct);
        bool CanRestorePurchases { get; }
        void StartRestorePurchases(IFormHost aHost);
        bool CanRedeemPromoCode { get; }
        void StartRedeemPromoCode(IFormHost aHost);
        bool CanManageSubscriptions { get; }
        void StartManageSubscriptions(IFormHost aHost);
        bool CanStartLicenseCode { get; }
        void StartLicenseCode(IFormHost aHost);
    }
}
