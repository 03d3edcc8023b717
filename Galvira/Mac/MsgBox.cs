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

		/// <summary>
		/// Shows an information in a modal alert with an OK button.
		/// </summary>
		public static void ShowInfo(string sMessage)
			{
			var aAlert = new NSAlert
				{
				AlertStyle = NSAlertStyle.Informational,
				MessageText = sMessage ?? string.Empty,
				};
			aAlert.AddButton(Txt.Get("OK"));
			aAlert.RunModal();
			}

		/// <summary>
		/// Asks a question in a modal alert with OK and Cancel; true when the user answers OK.
		/// </summary>
		public static bool ShowQuestion(string sTitle, string sMessage)
			{
			var aAlert = new NSAlert
				{
				AlertStyle = NSAlertStyle.Informational,
				MessageText = sTitle ?? string.Empty,
				InformativeText = sMessage ?? string.Empty,
				};
			aAlert.AddButton(Txt.Get("OK"));
			aAlert.AddButton(Txt.Get("Cancel"));
			return aAlert.RunModal() == 1000;	// NSAlertFirstButtonReturn
			}

		/// <summary>
		/// Shows an error message with its details in a modal alert with an OK button.
		/// </summary>
		public static void ShowError(string sMessage, string sDetails)
			{
			var aAlert = new NSAlert
				{
				AlertStyle = NSAlertStyle.Critical,
				MessageText = sMessage ?? string.Empty,
				InformativeText = sDetails ?? string.Empty,
				};
			aAlert.AddButton(Txt.Get("OK"));
			aAlert.RunModal();
			}

		/// <summary>
		/// Asks a question (its text is the alert's heading) with OK and Cancel; true when the user answers OK.
		/// </summary>
		public static bool ShowQuestion(string sMessage)
			{
			return ShowQuestion(sMessage, null);
			}
		}
	}
