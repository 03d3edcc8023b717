using AppKit;

namespace Galvira.Mac
	{
	/// <summary>
	/// Simple message boxes.
	/// </summary>
	public static class MsgBox
		{
		/// <summary>
		/// Shows an error message in a modal alert with an OK button.
		/// </summary>
		public static void ShowError(string sMessage)
			{
			var aAlert = new NSAlert
				{
				AlertStyle = NSAlertStyle.Critical,
				MessageText = sMessage ?? string.Empty,
				};
			aAlert.AddButton(Txt.Get("OK"));
			aAlert.RunModal();
			}
		}
	}
