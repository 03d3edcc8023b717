using AppKit;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The banking window as the banking forms reach it: the window sets itself here when it shows its content and
	/// clears it when the content goes.
	/// </summary>
	public static class BankingFormsHelper
	{
		/// <summary>
		/// The banking window, null while no wallet is open.
		/// </summary>
		public static NSWindow MainWindow { get; set; }

		/// <summary>
		/// The host of the banking forms: the banking window's controller, else a host on the window.
		/// </summary>
		public static IBankingFormHost FormHost
		{
			get
			{
				NSWindow aWindow = MainWindow;
				if (aWindow == null)
				{
					return null;
				}
				return (aWindow.WindowController as IBankingFormHost) ?? new BankingFormHost(aWindow);
			}
		}

		/// <summary>
		/// Forgets the banking window (its content is removed).
		/// </summary>
		public static void Dispose()
		{
			MainWindow = null;
		}
	}
}
