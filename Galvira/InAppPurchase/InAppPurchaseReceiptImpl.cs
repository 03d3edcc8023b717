/*
 * Wraps one parsed AppleReceiptPurchase as an IInAppPurchaseReceipt. It derives the subscription
 * state from the expiration date compared with the local clock. Validity and status text come from
 * the shared extension methods in IInAppPurchaseReceiptExt.
 */
using System;

namespace  Galvira.InAppPurchase
{
	public class InAppPurchaseReceiptImpl : IInAppPurchaseReceipt
	{
    	AppleReceiptPurchase m_aAppleReceiptPurchase;

		public InAppPurchaseReceiptImpl(AppleReceiptPurchase aAppleReceiptPurchase) 
		{
			m_aAppleReceiptPurchase = aAppleReceiptPurchase;
		}
		
		public string Sku
		{
			get { return m_aAppleReceiptPurchase.ProductIdentifier; }
		}
			
		public string OriginalRecieptIdentifier
		{
			get { return m_aAppleReceiptPurchase.OriginalIdentifier; }
		}
		
		/// <summary>
		/// SubscriptionState reads these two constants as days, while _GetStateSandboxed reads them
		/// as minutes.
		/// </summary>
		protected const int GRACEPERIOD = 7;
		protected const int WARNPERIOD = 7;		
		
		/// <summary>
		/// Recomputed on every read, and it logs the receipt each time. For example, with now at
		/// the 10th: an expiry on the 20th is past the 17th, so Valid; the 15th gives
		/// ValidExpiringSoon; the 5th is after the 3rd, so ExpiredGracePeriod; the 1st gives
		/// Expired. An expiry exactly seven days ahead is not strictly greater, so it gives
		/// ValidExpiringSoon. MinValue means no expiration was recorded and gives Valid.
		/// </summary>
		public InAppSubscriptionState SubscriptionState
		{
			get 
			{
				DateTime tNow = DateTime.Now;
				DateTime tExpiry = m_aAppleReceiptPurchase.SubscriptionExpirationDate;
			    Console.WriteLine("Reciept: " + m_aAppleReceiptPurchase.ToString());
				if (tExpiry == DateTime.MinValue) return InAppSubscriptionState.Valid;
				if (tExpiry.CompareTo(tNow.AddDays(WARNPERIOD)) > 0) return InAppSubscriptionState.Valid;
				if (tExpiry.CompareTo(tNow) > 0) return InAppSubscriptionState.ValidExpiringSoon;
				if (tExpiry.CompareTo(tNow.AddDays(-GRACEPERIOD)) > 0) return InAppSubscriptionState.ExpiredGracePeriod;
				return InAppSubscriptionState.Expired;
			}
		}
		
		public DateTime ExpirationDate
		{
			get { return m_aAppleReceiptPurchase.SubscriptionExpirationDate; }
		}
		
        public bool IsValid
        {
            get { return this.GetIsValid(); }
        }
        public string PurchaseStatusText
        {
            get { return this.GetPurchaseStatusText(); }
        }
        /// <summary>
        /// Uses the same ladder with minutes instead of days, and takes both times as arguments
        /// instead of reading the clock. For example, now at 12:00 with an expiry at 12:05 gives
        /// ValidExpiringSoon, and an expiry at 11:55 gives ExpiredGracePeriod.
        /// </summary>
        private InAppSubscriptionState _GetStateSandboxed(DateTime dtExpiry, DateTime dtNow)
		{
			if (dtExpiry == DateTime.MinValue) return InAppSubscriptionState.Valid;
			if (dtExpiry.CompareTo(dtNow.AddMinutes(WARNPERIOD)) > 0) return InAppSubscriptionState.Valid;
			if (dtExpiry.CompareTo(dtNow) > 0) return InAppSubscriptionState.ValidExpiringSoon;
			if (dtExpiry.CompareTo(dtNow.AddMinutes(-GRACEPERIOD)) > 0) return InAppSubscriptionState.ExpiredGracePeriod;
			return InAppSubscriptionState.Expired;
		}
	}
}
