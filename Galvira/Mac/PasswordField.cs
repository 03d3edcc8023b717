using AppKit;
using Foundation;
using ObjCRuntime;

namespace Galvira.Mac
	{
	/// <summary>
	/// A single-line password entry: a secure text field that shows dots for its text,
	/// raises Changed while the user types and Activated on Return.
	/// </summary>
	[Register("PasswordField")]
	public class PasswordField : NSSecureTextField
		{
		/// <summary>
		/// Creates an empty, editable password field on one line.
		/// </summary>
		public PasswordField()
			{
			Editable = true;
			Selectable = true;
			UsesSingleLineMode = true;
			}

		/// <summary>
		/// Creates the field from a nib.
		/// </summary>
		protected internal PasswordField(NativeHandle handle) : base(handle)
			{
			}
		}
	}
