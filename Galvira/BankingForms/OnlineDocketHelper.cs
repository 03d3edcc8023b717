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
		/// A docket for an exchange; null until the online banking issue brings the exchanges.
		/// </summary>
		public static IOnlineDocket CreateDocket(string sCaption, bool fModal, NSWindow aWindow)
		{
			return null;
		}
	}
}
