// Stand-in for Apple's StoreKit framework (BankingZV runs on Linux): payments and their transactions.
using System;
using Foundation;

namespace StoreKit
{
	/// <summary>A request to buy a product.</summary>
	public class SKPayment : NSObject
	{
		internal SKPayment(string productIdentifier) { ProductIdentifier = productIdentifier; }

		/// <summary>The identifier of the product to buy.</summary>
		public string ProductIdentifier { get; }

		public override string Description => ProductIdentifier;
	}

	/// <summary>A payment that the program builds.</summary>
	public class SKMutablePayment : SKPayment
	{
		SKMutablePayment(string productIdentifier) : base(productIdentifier) { }

		/// <summary>A payment for one unit of the product.</summary>
		public static SKMutablePayment PaymentWithProduct(SKProduct product)
		{
			if (product == null) {
				throw new ArgumentNullException(nameof(product));
			}
			return new SKMutablePayment(product.ProductIdentifier);
		}
	}

	/// <summary>A payment in the payment queue, with its state.</summary>
	public class SKPaymentTransaction : NSObject
	{
		internal SKPaymentTransaction(SKPayment payment) { Payment = payment; }

		/// <summary>The payment.</summary>
		public SKPayment Payment { get; }

		/// <summary>Where the payment stands.</summary>
		public SKPaymentTransactionState TransactionState { get; internal set; }

		/// <summary>Why it failed (state Failed), else null.</summary>
		public NSError Error { get; internal set; }

		public override string Description => Payment?.ProductIdentifier + " " + TransactionState;
	}
}
