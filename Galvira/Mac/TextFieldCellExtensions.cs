using AppKit;
using Foundation;

namespace Galvira.Mac
	{
	/// <summary>
	/// Helpers for text field cells.
	/// </summary>
	public static class TextFieldCellExtensions
		{
		/// <summary>
		/// Sets the placeholder text of the cell, drawn in the given colour (or the system's placeholder colour).
		/// </summary>
		public static void SetPlaceHolderColorText(this NSTextFieldCell aCell, string sText, NSColor aColor = null)
			{
			aCell.PlaceholderString = sText ?? string.Empty;
			aCell.PlaceholderAttributedString = new NSAttributedString(sText ?? string.Empty, new NSStringAttributes
				{
				ForegroundColor = aColor ?? NSColor.PlaceholderTextColor,
				Font = aCell.Font,
				});
			}
		}
	}
