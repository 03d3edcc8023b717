using AppKit;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A form host on a plain window (e.g. the panel of the account editor): the forms library's host of a window,
	/// as the banking forms ask for it.
	/// </summary>
	public class BankingFormHost : FormHost, IBankingFormHost
	{
		/// <summary>
		/// Creates the host of a window.
		/// </summary>
		/// <param name="aWindow">The window that the forms belong to</param>
		public BankingFormHost(NSWindow aWindow) : base(aWindow)
		{
		}
	}
}
