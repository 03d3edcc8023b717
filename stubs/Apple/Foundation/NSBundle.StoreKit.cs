// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): NSBundle's App Store receipt (an extension member: NSBundle stands in NSUrl.cs).
using System;
using StoreKit;

namespace Foundation
{
	public static class NSBundleStoreKitExtensions
	{
		extension(NSBundle bundle)
		{
			/// <summary>
			/// Where the App Store receipt would be. No such file exists (the App Store stand-in sells nothing),
			/// unless a test wrote one with SKPaymentQueue.StandInSetReceipt.
			/// </summary>
			public NSUrl AppStoreReceiptUrl => NSUrl.FromFilename(SKStandIn.ReceiptPath);
		}
	}
}
