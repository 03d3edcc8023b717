using AppKit;
using Galvira.AppBase;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The banking colours, from the app's theme.
	/// </summary>
	public static class BankingTheme
	{
		/// <summary>
		/// The colour of a balance or amount: negative in the minus colour, positive in the plus colour, zero as text;
		/// an amount left out of the totals in the secondary text colour.
		/// </summary>
		/// <param name="decValue">The amount</param>
		/// <param name="fExcludedFromTotals">True when the amount is not added to the totals</param>
		public static NSColor GetBalanceColor(decimal decValue, bool fExcludedFromTotals = false)
		{
			AppThemeImplBase<NSColor> aTheme = AppTheme.Singleton;
			if (fExcludedFromTotals)
			{
				return aTheme.ShinyColorTextSecondary;
			}
			if (decValue < 0)
			{
				return aTheme.ShinyColorTextMinusAmount;
			}
			if (decValue > 0)
			{
				return aTheme.ShinyColorTextPlusAmount;
			}
			return aTheme.ShinyColorTextPrimary;
		}
	}
}
