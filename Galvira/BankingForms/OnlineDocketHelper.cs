using AppKit;
using Galvira.FinModel;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The docket of an online exchange (its progress lines), shown in the banking window's docket bar.
	/// </summary>
	public static class OnlineDocketHelper
	{
		/// <summary>
		/// The banking window's docket bar (set by the window while it shows its content).
		/// </summary>
		public static object BarController { get; set; }

		/// <summary>
		/// A docket for an exchange, shown in the docket bar (modal or not: the exchange runs while the caller waits).
		/// </summary>
		public static IOnlineDocket CreateDocket(string sCaption, bool fModal, NSWindow aWindow)
		{
			return new OnlineDocket(sCaption);
		}
	}
}
