using System;
using System.Globalization;
using System.Linq;
using AppKit;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The banking window as the banking forms reach it: the window sets itself here when it shows its content and
	/// clears it when the content goes; and what several banking forms share (the colour flags' selector, dates typed in).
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
		/// The statement's colour flags in the order of their selector (each value once).
		/// </summary>
		public static readonly AcctStmtEntryFlag[] StmtEntryFlags = Enum.GetValues<AcctStmtEntryFlag>().Distinct().ToArray();

		/// <summary>
		/// Adds the colour flags' names to a selector, in the order of <see cref="StmtEntryFlags"/>.
		/// </summary>
		/// <param name="aComp">The selector</param>
		public static void AddStmtEntryFlags(FormSelectorComponent aComp)
		{
			foreach (AcctStmtEntryFlag nFlag in StmtEntryFlags)
			{
				aComp.AddString(AcctStmtEntryFlagConverter.GetDescription(null, nFlag) ?? nFlag.ToString());
			}
		}

		/// <summary>
		/// Reads a date typed in: in the user's culture, else in the invariant one.
		/// </summary>
		/// <param name="sText">The text</param>
		/// <param name="tDate">The date (default when the text is none)</param>
		public static bool TryParseDate(string sText, out DateTime tDate)
		{
			return DateTime.TryParse(sText, CultureInfo.CurrentCulture, DateTimeStyles.None, out tDate)
				|| DateTime.TryParse(sText, CultureInfo.InvariantCulture, DateTimeStyles.None, out tDate);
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
