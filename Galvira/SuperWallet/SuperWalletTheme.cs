/*
 * Holds shared AppKit fonts, each created once per run; the header and welcome fonts use fixed
 * point sizes.
 */
using AppKit;

namespace Galvira.SuperWallet
{
	/// <summary>
	/// Theme utilities for SWAT.
	/// </summary>
	public static class SuperWalletTheme
	{
		/// <summary>
		/// Takes its size from the system's regular control size, not a fixed number, so it follows
		/// the platform default.
		/// </summary>
		internal static readonly NSFont SwatWalletTablePasswordFont = NSFont.SystemFontOfSize(NSFont.SystemFontSizeForControlSize(NSControlSize.Regular));
		internal static readonly NSFont SwatWalletTableHeaderFont = NSFont.SystemFontOfSize(14);
		internal static readonly NSFont SwatWalletTableHeaderBoldFont = NSFont.BoldSystemFontOfSize(14);
		internal static readonly NSFont SwatWalletTableWelcomeHeaderFont = NSFont.SystemFontOfSize(18);
		internal static readonly NSFont SwatWalletTableWelcomeDescFont = NSFont.SystemFontOfSize(14);

	}
}
