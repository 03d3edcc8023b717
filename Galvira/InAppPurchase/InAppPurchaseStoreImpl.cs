/*
 * Implements IInAppPurchaseStore on top of the shared PurchaseManager. The constructor reads
 * semicolon-separated SKUs from the app manifest, makes a placeholder product for each, subscribes
 * to the manager's events and requests product data. When that data arrives, StoreKit products are
 * matched by identifier onto the placeholders and Changed is raised on the main thread; status
 * changes from the manager raise Changed as well. Receipts are looked up per SKU by choosing the
 * purchase with the latest expiry.
 */
using StoreKit;
using Galvira.AppBase;
using Galvira.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Galvira.InAppPurchase
{
    public class InAppPurchaseStoreImpl : IInAppPurchaseStore
    {
        private PurchaseManager m_aPurchaseManager;
        private const string BILLING_URL = "https://apps.apple.com/account/billing";
        private const string MANAGE_SUBSCRIPTIONS_URL = "https://apps.apple.com/account/subscriptions";

        /// <summary>
        /// Null when the manifest lists no SKUs, and m_vProducts is then null too; this is why
        /// RequestProductData checks the IDs before _UpdateProducts can loop over the products.
        /// </summary>
        private string[] m_vsIDs = null;
        private const string MANIFEST_INAPPPRODUCTSKUS = "InAppProductSkus";
        private bool m_fReady = false;
        private InAppPurchaseProductApple[] m_vProducts;
        private string m_sError;
        public event EventHandler Changed;
        public InAppPurchaseStoreImpl()
        {
            string sIDs = App.Singleton.Manifest.GetAppParameter(MANIFEST_INAPPPRODUCTSKUS);
            if (!string.IsNullOrEmpty(sIDs))
            {
                // Split keeps empty entries, so "a;b;" gives three IDs with an empty last one; a
                // SKU listed twice gets two product objects.
                m_vsIDs = sIDs.Split(';');
                var vProductsNew = new List<InAppPurchaseProductApple>();
                foreach (var sID in m_vsIDs)
                {
                    vProductsNew.Add(new InAppPurchaseProductApple(sID));
                }
                m_vProducts = vProductsNew.ToArray();
            }

            m_aPurchaseManager = PurchaseManager.Singleton;
            // Handlers are attached before the request so that completion and status events are
            // not missed.
            m_aPurchaseManager.ProductStatusChanged += PurchaseManager_ProductStatusChanged;
            m_aPurchaseManager.ErrorEvent += PurchaseManager_ErrorEvent;

            RequestProductData();
        }

        /// <summary>
        /// Shows any non-empty error message from the manager in an error box.
        /// </summary>
        private void PurchaseManager_ErrorEvent(object sender, string sErrorMessage)
        {
            if (!String.IsNullOrEmpty(sErrorMessage))
                Galvira.Mac.MsgBox.ShowError(sErrorMessage);
        }

        public void RequestProductData()
        {
            // With no SKUs configured no request is made, and HasRecievedProductData stays false.
            if (m_vsIDs == null || m_vsIDs.Length == 0) return;
            m_aPurchaseManager.RequestProductData(m_vsIDs, _OnCompletionGetProductData);
        }

        public bool HasRecievedProductData
        {
            get { return m_fReady; }
        }

        public virtual bool CanStartLicenseCode { get { return false; } } 

        public bool CanRestorePurchases { get { return true; } }
        public bool CanRedeemPromoCode { get { return false; } }
        public bool CanManageSubscriptions { get { return false; } }
        /// <summary>
        /// Returns the internal array itself, not a copy, or null when no SKUs are configured.
        /// </summary>
        public IInAppPurchaseProduct[] GetProducts()
        {
            IInAppPurchaseProduct[] vProducts = m_vProducts;
            return vProducts;
        }
        /// <summary>
        /// Picks the purchase with the latest SubscriptionExpirationDate for the SKU; on a tie the
        /// first one is kept. For example, expiries of Jan 10, Mar 10 and Feb 10 select Mar 10. If
        /// there are no purchases it returns null.
        /// </summary>
        public IInAppPurchaseReceipt GetReceipt(IInAppPurchaseProduct aProduct)
        {
            var vAppleReceiptPurchases = m_aPurchaseManager.GetInAppPurchases(aProduct.Sku);
            AppleReceiptPurchase aActiveSubscription = null; //get the most recent one (by order of expiry)
            foreach (var aAppleReceiptPurchase in vAppleReceiptPurchases)
            {
                if(aActiveSubscription == null)
                {
                    aActiveSubscription = aAppleReceiptPurchase;
                }
                else if(aActiveSubscription.SubscriptionExpirationDate < aAppleReceiptPurchase.SubscriptionExpirationDate)
                {
                    aActiveSubscription = aAppleReceiptPurchase; //this subscription will expire later (maybe is the current expired and this is in grace period)
                }
            }
            if (aActiveSubscription != null)
                return new InAppPurchaseReceiptImpl(aActiveSubscription);
            return null;
        }

        public void StartManageSubscriptions(IFormHost aHost)
        {
            m_aPurchaseManager.ManageSubscriptions();
        }


        /// <summary>
        /// Buys only when the product is Apple-backed and already has StoreKit data. Otherwise it
        /// requests product data again and starts no purchase; the caller learns of the loaded
        /// products through Changed.
        /// </summary>
        public void StartPurchase(IFormHost aHost, IInAppPurchaseProduct aProduct)
        { 
            if (aProduct is InAppPurchaseProductApple aAppleIAPProduct)
                if (aAppleIAPProduct.AppleProduct is SKProduct aAppleProduct)
                {
                    m_aPurchaseManager.Buy(aAppleProduct);
                    return;
                }
            
            RequestProductData();
        }

        /// <summary>
        /// Throws to match CanRedeemPromoCode being false.
        /// </summary>
        public void StartRedeemPromoCode(IFormHost aHost)
        {
            throw new NotSupportedException();
        }

        public void StartRestorePurchases(IFormHost aHost)
        {
            m_aPurchaseManager.Restore();
        }
        /// <summary>
        /// Both this and CanStartLicenseCode are virtual, so a subclass can turn the license-code
        /// flow on by overriding the pair.
        /// </summary>
        public virtual void StartLicenseCode(IFormHost aHost)
        {
            throw new NotSupportedException();
        }
        #region private helpers

        /// <summary>
        /// Keeps the error text and counts as ready whenever the manager has a product array, even
        /// an empty one, then updates the placeholders.
        /// </summary>
        private void _OnCompletionGetProductData(string sError)
        {
            m_sError = sError;
            m_fReady = (m_aPurchaseManager.Products != null);
            _UpdateProducts();
        }

        /// <summary>
        /// Moves the notification onto the main thread, so Changed handlers can touch the UI
        /// whatever thread the manager calls back on.
        /// </summary>
        private void _FireChange()
        {
            NSThread.Current.InvokeOnMainThread(()=>OnChange(this, EventArgs.Empty));
        }
        /// <summary>
        /// Ignores its own arguments and raises Changed with this store as the sender.
        /// </summary>
        public virtual void OnChange(Object sender, EventArgs e)
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Compares every placeholder with every StoreKit product by identifier. SKUs that StoreKit
        /// did not return keep a null AppleProduct and stay invisible. Changed fires even when no
        /// products came back.
        /// </summary>
        private void _UpdateProducts()
        {
            var vSKProducts = m_aPurchaseManager.Products;
            if (vSKProducts != null && vSKProducts.Length > 0)
            {
                foreach (var aProduct in m_vProducts)
                {
                    foreach (var aSKProduct in vSKProducts)
                    {
                        if (aProduct.Sku == aSKProduct.ProductIdentifier)
                        {
                            aProduct.AppleProduct = aSKProduct;
                        }
                    }
                }
            }
            _FireChange();
        }
        /// <summary>
        /// The manager's string argument is ignored; any status change just raises Changed so that
        /// listeners read receipts again.
        /// </summary>
        private void PurchaseManager_ProductStatusChanged(object sender, string e)
        {
            _FireChange();
        }
        #endregion
    }
}
