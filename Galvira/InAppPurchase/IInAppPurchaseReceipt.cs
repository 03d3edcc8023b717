/*
 * Exposes the subscription state of one purchased SKU, with extension methods that derive status
 * text and validity from that state so that implementations can simply forward to them.
 */
using System;

namespace Galvira.InAppPurchase
{
    /// <summary>
    /// InAppPurchaseReceiptImpl produces only Valid, ValidExpiringSoon, ExpiredGracePeriod and
    /// Expired; the other states come from other sources or stay unused there.
    /// </summary>
    public enum InAppSubscriptionState
    {
        None,
        Unpurchased,
        Valid,
        ValidExpiringSoon,
        ExpiredGracePeriod,
        Expired,
        ValidCancelled
    }
    public interface IInAppPurchaseReceipt
    {
        string Sku { get; }
        InAppSubscriptionState SubscriptionState { get; }
        DateTime ExpirationDate { get; }
        bool IsValid { get; }
        string PurchaseStatusText { get; }
    }
    public static class IInAppPurchaseReceiptExt
    {
        /// <summary>
        /// A Valid state with a MinValue expiry means no expiration date was recorded, so it uses a
        /// text key with no date in it. None and Unpurchased match no case and give an empty
        /// string.
        /// </summary>
        public static string GetPurchaseStatusText (this IInAppPurchaseReceipt aReceipt)
        {
            DateTime tExpiryDate = aReceipt.ExpirationDate;
            string sStatusText = string.Empty;
            switch (aReceipt.SubscriptionState)
            {
                case InAppSubscriptionState.Valid:
                    if (tExpiryDate == DateTime.MinValue)
                        sStatusText = Txt.Format("IInAppPurchaseReceipt_PurchaseStatusText_ValidNoExpiryDate");
                    else
                        sStatusText = Txt.Format("IInAppPurchaseReceipt_PurchaseStatusText_Valid", tExpiryDate);
                    break;
                case InAppSubscriptionState.ValidExpiringSoon:
                    sStatusText = Txt.Format("IInAppPurchaseReceipt_PurchaseStatusText_ValidExpiringSoon", tExpiryDate);
                    break;
                case InAppSubscriptionState.ExpiredGracePeriod:
                    sStatusText = Txt.Format("IInAppPurchaseReceipt_PurchaseStatusText_ExpiredGracePeriod", tExpiryDate);
                    break;
                case InAppSubscriptionState.Expired:
                    sStatusText = Txt.Format("IInAppPurchaseReceipt_PurchaseStatusText_Expired", tExpiryDate);
                    break;
                case InAppSubscriptionState.ValidCancelled:
                    sStatusText = Txt.Format("IInAppPurchaseReceipt_PurchaseStatusText_ValidCancelled");
                    break;
            }
            return sStatusText;
        }
        /// <summary>
        /// ExpiredGracePeriod counts as valid, so access continues through the grace window after
        /// expiry; Expired, None and Unpurchased give false.
        /// </summary>
        public static bool GetIsValid(this IInAppPurchaseReceipt aReceipt)
        {
            return
                (aReceipt.SubscriptionState == InAppSubscriptionState.Valid) ||
                (aReceipt.SubscriptionState == InAppSubscriptionState.ValidCancelled) ||
                (aReceipt.SubscriptionState == InAppSubscriptionState.ValidExpiringSoon) ||
                (aReceipt.SubscriptionState == InAppSubscriptionState.ExpiredGracePeriod);
        }
    }
}
