// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using Foundation;

namespace AppKit
{
	/// <summary>The print settings (the host prints nothing: printing is printed as one line).</summary>
	public class NSPrintInfo : NSObject
	{
		public NSPrintInfo() { }
		public static NSPrintInfo SharedPrintInfo { get; } = new NSPrintInfo();
	}
}
