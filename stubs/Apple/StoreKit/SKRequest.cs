// Stand-in for Apple's StoreKit framework (BankingZV runs on Linux): requests to the App Store (products, receipt refresh), answered on the main thread's queue.
using System;
using System.Collections.Generic;
using Foundation;

namespace StoreKit
{
	/// <summary>A request to the App Store; the answer comes later, on the main thread, to the delegate.</summary>
	public abstract class SKRequest : NSObject
	{
		bool m_fStarted;

		/// <summary>Gets the answer: requestDidFinish: or request:didFailWithError:, where the delegate exports them.</summary>
		public ISKRequestDelegate Delegate { get; set; }

		/// <summary>Sends the request; the answer is queued for the main thread (StoreKit answers asynchronously).</summary>
		public void Start()
		{
			if (m_fStarted) {
				return;
			}
			m_fStarted = true;
			BeginInvokeOnMainThread(HostAnswer);
		}

		/// <summary>Answers the request (on the main thread).</summary>
		internal abstract void HostAnswer();

		/// <summary>requestDidFinish: to the delegate.</summary>
		internal void HostFinish()
		{
			SKStandIn.CallExport(Delegate, "requestDidFinish:", this);
		}

		/// <summary>request:didFailWithError: to the delegate.</summary>
		internal void HostFail(NSError error)
		{
			SKStandIn.CallExport(Delegate, "request:didFailWithError:", this, error);
		}
	}

	/// <summary>
	/// Asks for the products with the given identifiers. The App Store stand-in answers from its product list
	/// (StoreKit/products.json beside the program): the listed products among those asked for;
	/// when the list can't be read, the request fails.
	/// </summary>
	public class SKProductsRequest : SKRequest
	{
		readonly string[] m_vsIdentifiers;

		public SKProductsRequest(NSSet productIdentifiersStringSet)
		{
			if (productIdentifiersStringSet == null) {
				throw new ArgumentNullException(nameof(productIdentifiersStringSet));
			}
			var vsIds = new List<string>();
			foreach (NSObject aItem in productIdentifiersStringSet.HostObjects) {
				vsIds.Add(aItem?.ToString());
			}
			m_vsIdentifiers = vsIds.ToArray();
		}

		/// <summary>Gets the response (productsRequest:didReceiveResponse:), then requestDidFinish:.</summary>
		public new ISKProductsRequestDelegate Delegate
		{
			get => base.Delegate as ISKProductsRequestDelegate;
			set => base.Delegate = value;
		}

		internal override void HostAnswer()
		{
			SKProduct[] vAll;
			try {
				vAll = SKStandIn.LoadProducts();
			}
			catch (Exception ex) {
				HostFail(SKStandIn.MakeError(SKError.Unknown, "The App Store stand-in could not read its product list (" + SKStandIn.ProductsPath + "): " + ex.Message));
				return;
			}

			var vFound = new List<SKProduct>();
			var vsAsked = new HashSet<string>(m_vsIdentifiers);
			foreach (SKProduct aProduct in vAll) {
				if (vsAsked.Contains(aProduct.ProductIdentifier)) {
					vFound.Add(aProduct);
				}
			}

			Delegate?.ReceivedResponse(this, new SKProductsResponse(vFound.ToArray()));
			HostFinish();
		}
	}

	/// <summary>The App Store's answer to a products request.</summary>
	public class SKProductsResponse : NSObject
	{
		internal SKProductsResponse(SKProduct[] products) { Products = products; }

		/// <summary>The products found among those asked for (those not in the product list are left out).</summary>
		public SKProduct[] Products { get; }
	}

	/// <summary>
	/// Asks the App Store for a fresh receipt. The stand-in finds no purchase: the request finishes and the receipt
	/// stays as it is (no receipt file, unless a test set one with SKPaymentQueue.StandInSetReceipt).
	/// </summary>
	public class SKReceiptRefreshRequest : SKRequest
	{
		public SKReceiptRefreshRequest() { }

		internal override void HostAnswer()
		{
			HostFinish();
		}
	}
}
