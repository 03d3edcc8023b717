using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using Foundation;
using AppKit;
using StoreKit;

namespace Galvira.InAppPurchase
{
	public class	PurchaseManager : NSObject, ISKPaymentTransactionObserver, ISKProductsRequestDelegate, ISKRequestDelegate
	{
		/// <summary>
		/// Set by the static constructor and again by every later constructor call, so it refers to
		/// the most recently created instance.
		/// </summary>
		public static PurchaseManager	Singleton;

		public event EventHandler<string>	ProductStatusChanged;			// ProductIdentifier changed
		public event EventHandler<string>	ErrorEvent;						// error event
		public event EventHandler			PleaseWaitShow;					// on show PleaseWait
		public event EventHandler			PleaseWaitEnd;					// on hide PleaseWait

		private SKProduct[]					m_vProduct;
		private SKProductsRequest			m_aCurrentRequest;
		private Action<string>				m_aOnRequestionCompletion;
		private AppleReceipt				m_aAppleReceipt;


		private const string				MANAGE_SUBSCRIPTIONS_URL = "https://apps.apple.com/account/subscriptions";


		// -------------------------------------------------------------------------
		#region Construction

		static PurchaseManager()
		{
			Singleton = new PurchaseManager();
		}

		public PurchaseManager() : base()
		{
			Singleton				= this;
			// Registering as observer makes StoreKit deliver queued transactions to
			// UpdatedTransactions; the receipt is then read once at start.
			SKPaymentQueue.DefaultQueue.AddTransactionObserver(this);
			_UpdateReciept();
		}

		#endregion
		// -------------------------------------------------------------------------
		#region Properties

		public SKProduct[]	Products
		{
			get
			{
				return m_vProduct;
			}
			set
			{
				m_vProduct				= value;
			}

		}

		#endregion
		// -------------------------------------------------------------------------
		#region Methods

		/** @brief  Request Product Data from the Apple App Store
		 *  @param  sProductID identifier of a product
		 *  @param  aOnCompletion a callback that is called after the request has finished,
		 *          This callback then could call Products references to get the data or
		 *          open a message box displaying an error
		 */
		public void		RequestProductData(string sProductID, Action<string> aOnCompletion)
		{
			// Only one product request runs at a time. While one is busy, further calls return
			// without ever calling aOnCompletion.
			if(m_aCurrentRequest != null)
			{// Already busy
				return;
			}

			RequestProductData(new string[] { sProductID }, aOnCompletion);
		}

		/** @brief  Request Product Data from the Apple App Store
		 *  @param  vProductIDs identifiers of products
		 *  @param  aOnCompletion a callback that is called after the request has finished,
		 *          This callback then could call Products references to get the data or
		 *          open a message box displaying an error
		 */
		public void		RequestProductData(System.Collections.Generic.IEnumerable<string> vProductIDs, Action<string> aOnCompletion)
		{
			if(m_aCurrentRequest != null)
			{// Already busy
				return;
			}

			// PleaseWaitShow is raised even when the ID set turns out empty; then no request
			// starts and aOnCompletion is not called.
			RequestingDataFromAppStore();

			NSSet	aDataSet = _CreateProductIDsSet(vProductIDs);
			if(aDataSet != null)
			{
				m_aOnRequestionCompletion	= aOnCompletion;
				// m_aCurrentRequest stays set until OnProductsRequest clears it on the main
				// thread; until then new requests are ignored.
				m_aCurrentRequest			= new SKProductsRequest(aDataSet);
				m_aCurrentRequest.Delegate	= this;
				m_aCurrentRequest.Start();
			}
		}

		public void	ShowPriceConsentIfNeeded()
		{
		}

		public void		Buy(SKProduct aProduct)
		{
			var		aPayment				= SKMutablePayment.PaymentWithProduct(aProduct);
			SKPaymentQueue.DefaultQueue.AddPayment(aPayment);
		}

		public void		RedeemCode()
		{
		}

		internal AppleReceiptPurchase[]	GetInAppPurchases(string sSKU)
		{
			var		aList	= new List<AppleReceiptPurchase>();
			if(m_aAppleReceipt != null)
			{
				foreach(var aItem in m_aAppleReceipt.Payload.InAppPurcases)
				{
					if(aItem.ProductIdentifier == sSKU)
					{
						aList.Add(aItem);
					}
				}
			}

            return aList.ToArray();
		}

		public void		Restore()
		{
			// A failure of this refresh request arrives in ProductDataRequestFailed, the same
			// handler that product request failures use.
			var		aRequest			= new SKReceiptRefreshRequest();
			aRequest.Delegate			= this;
			aRequest.Start();
		}

		public void		ManageSubscriptions()
		{
		}

		/// <summary>
		/// Called when the product data request has failed to get the products.
		/// </summary>
		[Export("request:didFailWithError:")]
		public void		ProductDataRequestFailed(SKRequest aRequest, NSError aError)
		{
			// Shared by product requests and receipt refresh requests, since both use this object
			// as delegate.
			var		sError			= aError?.LocalizedDescription ?? string.Empty;
			OnProductsRequest(null, sError);
		}

		/// <summary>
		/// Called when the product data request returned a response,
		/// It may contain valid products, or a list of invalid product IDs.
		/// </summary>
		public void		ReceivedResponse(SKProductsRequest request, SKProductsResponse aResponse)
		{
			if(aResponse == null)
			{
				OnProductsRequest(null, null);
				return;
			}

			var		vProds			= aResponse.Products;
			// A missing or empty product list is reported as "Invalid Products", without naming
			// the rejected IDs.
			if(vProds?.Length > 0)
			{// Products available:
				OnProductsRequest(vProds, null);
				return;
			}

			OnProductsRequest(vProds, "Invalid Products");
		}

		/// <summary>
		/// Request to get products is finished.
		/// </summary>
		[ExportAttribute("requestDidFinish:")]
		public void		RequestFinished(SKRequest request)
		{
			// Runs for product requests and receipt refreshes alike; listeners get a change with a
			// null identifier, and the receipt is read again.
			NSThread.Current.InvokeOnMainThread(HidePleaseWait);
			OnProductChanged(null);
		}

		protected void	ItemPurchased(SKPaymentQueue aQueue, SKPaymentTransaction aTransaction)
		{
			HidePleaseWait();

			if(aTransaction == null)
			{
				_ShowError("Transaction is null");
				return;
			}

			SKPayment	aPayment	= aTransaction.Payment;
			if(aPayment != null)
			{
				OnProductChanged(aPayment.ProductIdentifier);
				return;
			}

			_ShowError("Transaction has no Payment");
		}

		protected void	ItemRestored(SKPaymentQueue aQueue, SKPaymentTransaction aTransaction)
		{
			HidePleaseWait();

			if(aTransaction != null)
			{
				var		aPayment	= aTransaction.Payment;
				if(aPayment != null)
				{
					OnProductChanged(aPayment.ProductIdentifier);
				}
			}
		}

		protected void	TransactionFailed(SKPaymentQueue aQueue, SKPaymentTransaction aTransaction)
		{
			HidePleaseWait();

			if(aTransaction == null)
			{
				_ShowError("TransactionFailed No Transaction");
				return;
			}

			var		aError	= aTransaction.Error;
			// A missing error counts as code 0. A cancelled payment is not reported to the user.
			var		nCode	= (SKError)(aError?.Code ?? 0);
			if(nCode != SKError.PaymentCancelled)
			{
				var		sError	= aError?.LocalizedDescription;
				if(string.IsNullOrEmpty(sError))
				{
					sError = nCode.ToString();
				}

				_ShowError("TransactionFailed", sError);
			}
		}

		protected void	RequestingDataFromAppStore()
		{
			ShowPleaseWait();
		}

		/// <summary>
		/// Called when a transaction has been updated.
		/// </summary>
		public void		UpdatedTransactions(SKPaymentQueue aQueue, SKPaymentTransaction[] vTransactions)
		{
			if(vTransactions != null)
			{
				foreach(var aTrans in vTransactions)
				{
					switch(aTrans.TransactionState)
					{
						case SKPaymentTransactionState.Purchased:
						{
							ItemPurchased(aQueue, aTrans);
							// Each handled transaction is finished right after its handler; an
							// unfinished one would be delivered again by StoreKit.
							aQueue.FinishTransaction(aTrans);
						}
						break;

						case SKPaymentTransactionState.Restored:
						{
							ItemRestored(aQueue, aTrans);
							aQueue.FinishTransaction(aTrans);
						}
						break;

						case SKPaymentTransactionState.Failed:
						{
							TransactionFailed(aQueue, aTrans);
							aQueue.FinishTransaction(aTrans);
						}
						break;

						// Other states, such as purchasing or deferred, are left unfinished in the
						// queue.
						default:
						break;
					}
				}
			}

			// The receipt is read again after every batch, even when no transaction in it was
			// handled.
			_UpdateReciept();
		}


		private static NSSet	_CreateProductIDsSet(System.Collections.Generic.IEnumerable<string> aProductIDs)
		{
			// Create a list of product Ids.
			// "SKProductsRequest" accepts only those Ids that match with the ones we applied
			// for in the Configuration tab of App Store Connect.
			NSSet					aProductNSDataSet = null;
			// Duplicate IDs collapse here. An empty input returns null, which RequestProductData
			// treats as nothing to request.
			HashSet<string>			vHash = new HashSet<string>(aProductIDs);
			var						nListLen = vHash.Count;
			if(nListLen > 0)
			{
				var		vProductNSStrings				= new NSString[nListLen];
				int		i								= 0;
				foreach(var s in vHash)
				{
					vProductNSStrings[i++]				= (NSString)s;
				}
				aProductNSDataSet						= NSSet.MakeNSObjectSet<NSString>(vProductNSStrings);
			}

			return aProductNSDataSet;
		}

		private void	ShowPleaseWait()
		{
			 PleaseWaitShow?.Invoke(this, EventArgs.Empty);
		}

		private void	HidePleaseWait()
		{
			PleaseWaitEnd?.Invoke(this, EventArgs.Empty);
		}

		private void	_ShowError(string sError, string sProductIDs = null)
		{
			 // Errors reach listeners on the main thread; a detail goes on a second line, e.g.
			 // "TransactionFailed" and "Cannot connect" give "TransactionFailed\nCannot connect".
			 NSThread.MainThread.InvokeOnMainThread(() => { ErrorEvent?.Invoke(this, sSub(sError, sProductIDs)); } );

			string sSub(string a, string b)
			{
				return a + (b != null ? "\n" + b : null);
			}
		}

		private void	OnProductsRequest(SKProduct[] vProducts, string sError)
		{
			// Products are replaced before the main-thread callback runs, so the callback sees the
			// new list; a failed request sets it to null.
			m_vProduct			= vProducts;

			 NSThread.MainThread.InvokeOnMainThread(() =>
				{
					m_aCurrentRequest = null;

					if(m_aOnRequestionCompletion != null)
					{
						m_aOnRequestionCompletion(sError);
						// Cleared after one use, so each request completes its callback once.
						m_aOnRequestionCompletion			= null;
					}
				} );
		}

		private void	OnProductChanged(string sProductIdentifier)
		{
			 NSThread.MainThread.InvokeOnMainThread(() =>
				{
					 ProductStatusChanged?.Invoke(this, sProductIdentifier);

					 // Update the Receipt
					 _UpdateReciept();
				} );
		}

		private void	_UpdateReciept()
		{
			string sError;
			// Parse returns null when the receipt file is missing or unreadable, and
			// GetInAppPurchases then returns an empty array.
			m_aAppleReceipt = AppleReceipt.Parse(NSBundle.MainBundle.AppStoreReceiptUrl.Path, out sError);
		}

		#endregion
	}
}// namespace
