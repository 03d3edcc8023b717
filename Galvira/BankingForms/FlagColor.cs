using AppKit;
using CoreGraphics;
using Galvira.FinModel;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The colours of the statement entries' flags.
	/// </summary>
	public static class FlagColor
	{
		/// <summary>
		/// The colour of a flag (null for no flag).
		/// </summary>
		public static NSColor GetColor(AcctStmtEntryFlag nFlag)
		{
			// The match is on the enum member's name, so renaming a flag member drops its colour.
			// None and any unlisted flag give null.
			switch (nFlag.ToString())
			{
				case "Red": return NSColor.Red;
				case "Orange": return NSColor.Orange;
				case "Yellow": return NSColor.Yellow;
				case "Green": return NSColor.Green;
				case "Blue": return NSColor.Blue;
				case "Purple": return NSColor.Purple;
				case "Gray": return NSColor.Gray;
				default: return null;
			}
		}

		/// <summary>
		/// The flag's image: a square in the flag's colour (none for no flag).
		/// </summary>
		/// <param name="nFlag">The flag</param>
		/// <param name="fSmall">True for the small size of the tables</param>
		public static NSImage GetFlag(AcctStmtEntryFlag nFlag, bool fSmall = true)
		{
			NSColor aColor = GetColor(nFlag);
			if (aColor == null)
			{
				return null;
			}
			// The square is 10 pt in the tables and 14 pt elsewhere.
			int nSize = fSmall ? 10 : 14;
			NSImage aImage = new NSImage(new CGSize(nSize, nSize));
			// Drawing goes into the image only between LockFocus and UnlockFocus.
			aImage.LockFocus();
			aColor.SetFill();
			NSGraphics.RectFill(new CGRect(0, 0, nSize, nSize));
			aImage.UnlockFocus();
			return aImage;
		}
	}
}
