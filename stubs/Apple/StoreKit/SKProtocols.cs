// Stand-in for Apple's StoreKit framework (BankingZV runs on Linux): the protocols of StoreKit's delegates and observers.
using System;
using Foundation;
using ObjCRuntime;

namespace StoreKit
{
	/// <summary>
	/// A request's delegate. Its methods are optional: the stand-in calls them, as StoreKit does, only where the
	/// delegate's class exports them: [Export("requestDidFinish:")] (SKRequest) and [Export("request:didFailWithError:")] (SKRequest, NSError).
	/// </summary>
	public interface ISKRequestDelegate : INativeObject, IDisposable
	{
	}

	/// <summary>The delegate of a products request: gets the response (then requestDidFinish:).</summary>
	public interface ISKProductsRequestDelegate : ISKRequestDelegate
	{
		/// <summary>productsRequest:didReceiveResponse:</summary>
		void ReceivedResponse(SKProductsRequest request, SKProductsResponse response);
	}

	/// <summary>An observer of the payment queue: gets every change of a transaction.</summary>
	public interface ISKPaymentTransactionObserver : INativeObject, IDisposable
	{
		/// <summary>paymentQueue:updatedTransactions:</summary>
		void UpdatedTransactions(SKPaymentQueue queue, SKPaymentTransaction[] transactions);
	}
}
