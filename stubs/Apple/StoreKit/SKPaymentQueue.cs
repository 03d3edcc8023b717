// Stand-in for Apple's StoreKit framework (BankingZV runs on Linux): the payment queue of an App Store that takes no payments.
using System;
using System.Collections.Generic;
using Foundation;

namespace StoreKit
{
	/// <summary>
	/// The payment queue. The App Store stand-in answers unpaid: every payment ends Failed, with an error
	/// (SKError.PaymentNotAllowed) saying that it takes no payments; there is no receipt file. Only a test's own
	/// call adds a purchase (StandInAddPurchase) or a receipt (StandInSetReceipt). Changes of transactions reach
	/// the observers on the main thread's queue.
	/// </summary>
	public class SKPaymentQueue : NSObject
	{
		static readonly object s_aLock = new object();
		static readonly HashSet<string> s_vsPaid = new HashSet<string>();

		readonly List<ISKPaymentTransactionObserver> m_vObservers = new List<ISKPaymentTransactionObserver>();
		readonly List<SKPaymentTransaction> m_vOpen = new List<SKPaymentTransaction>();

		SKPaymentQueue() { }

		/// <summary>The one payment queue.</summary>
		public static SKPaymentQueue DefaultQueue { get; } = new SKPaymentQueue();

		/// <summary>Adds an observer; the transactions not finished yet are sent to it (on the main thread), as StoreKit does.</summary>
		public void AddTransactionObserver(ISKPaymentTransactionObserver observer)
		{
			if (observer == null) {
				throw new ArgumentNullException(nameof(observer));
			}
			SKPaymentTransaction[] vOpen;
			lock (s_aLock)
			{
				if (m_vObservers.Contains(observer)) {
					return;
				}
				m_vObservers.Add(observer);
				vOpen = m_vOpen.ToArray();
			}
			if (vOpen.Length > 0) {
				BeginInvokeOnMainThread(() => observer.UpdatedTransactions(this, vOpen));
			}
		}

		/// <summary>
		/// Queues a payment: the observers see it Purchasing, then Failed with the stand-in's error, or Purchased
		/// when a test added the product with StandInAddPurchase.
		/// </summary>
		public void AddPayment(SKPayment payment)
		{
			if (payment == null) {
				throw new ArgumentNullException(nameof(payment));
			}
			var aTransaction = new SKPaymentTransaction(payment) { TransactionState = SKPaymentTransactionState.Purchasing };
			lock (s_aLock)
			{
				m_vOpen.Add(aTransaction);
			}
			BeginInvokeOnMainThread(() => _Notify(aTransaction));
			BeginInvokeOnMainThread(() =>
			{
				bool fPaid;
				lock (s_aLock)
				{
					fPaid = s_vsPaid.Contains(payment.ProductIdentifier);
				}
				if (fPaid) {
					aTransaction.TransactionState = SKPaymentTransactionState.Purchased;
				}
				else {
					aTransaction.TransactionState = SKPaymentTransactionState.Failed;
					aTransaction.Error = SKStandIn.MakeError(SKError.PaymentNotAllowed,
						"The App Store stand-in takes no payments: BankingZV runs on Linux, without Apple's App Store, so \"" + payment.ProductIdentifier + "\" was not bought.");
				}
				_Notify(aTransaction);
			});
		}

		/// <summary>Takes a transaction out of the queue; a transaction still Purchasing can't be finished.</summary>
		public void FinishTransaction(SKPaymentTransaction transaction)
		{
			if (transaction == null) {
				throw new ArgumentNullException(nameof(transaction));
			}
			if (transaction.TransactionState == SKPaymentTransactionState.Purchasing) {
				throw new InvalidOperationException("Cannot finish a purchasing transaction");
			}
			lock (s_aLock)
			{
				m_vOpen.Remove(transaction);
			}
		}

		void _Notify(SKPaymentTransaction aTransaction)
		{
			ISKPaymentTransactionObserver[] vObservers;
			lock (s_aLock)
			{
				if (!m_vOpen.Contains(aTransaction)) {
					return;
				}
				vObservers = m_vObservers.ToArray();
			}
			foreach (ISKPaymentTransactionObserver aObserver in vObservers) {
				aObserver.UpdatedTransactions(this, new[] { aTransaction });
			}
		}

		// ---------------------------------------------------------------------
		// For tests only: nothing in the program calls these.

		/// <summary>
		/// TEST ONLY. The App Store stand-in takes the payment for this product from now on: a later AddPayment for it
		/// ends Purchased instead of Failed. It makes no receipt (see StandInSetReceipt).
		/// </summary>
		public static void StandInAddPurchase(string sProductId)
		{
			if (string.IsNullOrEmpty(sProductId)) {
				throw new ArgumentException("A product identifier is needed", nameof(sProductId));
			}
			lock (s_aLock)
			{
				s_vsPaid.Add(sProductId);
			}
		}

		/// <summary>
		/// TEST ONLY. Writes the receipt file that NSBundle.MainBundle.AppStoreReceiptUrl names (a PKCS#7 DER envelope, as the
		/// App Store's); null removes it again. The file lives in a folder of this process under the temporary folder.
		/// </summary>
		public static void StandInSetReceipt(byte[] vbReceipt)
		{
			SKStandIn.SetReceipt(vbReceipt);
		}

		/// <summary>TEST ONLY. Back to an App Store that answers unpaid: no purchases, no receipt file, no open transactions (observers stay).</summary>
		public static void StandInReset()
		{
			lock (s_aLock)
			{
				s_vsPaid.Clear();
				DefaultQueue.m_vOpen.Clear();
			}
			SKStandIn.SetReceipt(null);
		}
	}
}
