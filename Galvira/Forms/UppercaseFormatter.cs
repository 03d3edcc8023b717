using System;
using Foundation;

namespace Galvira.Forms
	{
	/// <summary>
	/// A text field formatter that turns what the user types into upper case (FormTextInputMode.TextUpperCase).
	/// </summary>
	public class UppercaseFormatter : NSFormatter
		{
		/// <summary>
		/// Creates the formatter.
		/// </summary>
		public UppercaseFormatter()
			{
			}

		/// <summary>
		/// The text shown for a value: the value's text in upper case.
		/// </summary>
		public override string StringFor(NSObject value)
			{
			// A null value shows as an empty string rather than throwing.
			return (value?.ToString() ?? string.Empty).ToUpperInvariant();
			}

		/// <summary>
		/// The value of an edited text: the text in upper case.
		/// </summary>
		public override bool GetObjectValue(out NSObject obj, string str, out NSString error)
			{
			obj = new NSString((str ?? string.Empty).ToUpperInvariant());
			error = null;
			return true;
			}

		/// <summary>
		/// Replaces a partly typed text by its upper-case form.
		/// </summary>
		public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
			{
			error = null;
			string sUpper = (partialString ?? string.Empty).ToUpperInvariant();
			// Text that is already upper case is accepted as typed: true with a null newString.
			// Otherwise false with newString set makes the field show the upper-case form instead.
			if (sUpper == partialString)
				{
				newString = null;
				return true;
				}
			newString = sUpper;
			return false;
			}
		}
	}
