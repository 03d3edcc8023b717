// Stand-in for Apple's StoreKit framework (BankingZV runs on Linux): the enumerations the purchase code reads.
using System;

namespace StoreKit
{
	/// <summary>The state of a payment transaction.</summary>
	public enum SKPaymentTransactionState : long
	{
		Purchasing = 0,
		Purchased = 1,
		Failed = 2,
		Restored = 3,
		Deferred = 4,
	}

	/// <summary>The unit of a subscription period.</summary>
	public enum SKProductPeriodUnit : ulong
	{
		Day = 0,
		Week = 1,
		Month = 2,
		Year = 3,
	}

	/// <summary>The codes of StoreKit's errors (domain SKErrorDomain).</summary>
	public enum SKError : long
	{
		Unknown = 0,
		ClientInvalid = 1,
		PaymentCancelled = 2,
		PaymentInvalid = 3,
		PaymentNotAllowed = 4,
		ProductNotAvailable = 5,
	}
}
