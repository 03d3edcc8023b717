using System;
using AppKit;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
	{
	/// <summary>
	/// Asks the user a question with OK and Cancel: as a sheet over a window, or as a modal alert without one.
	/// </summary>
	public static class QuestionSheet
		{
		/// <summary>
		/// The response of the first button (OK).
		/// </summary>
		private const int RESPONSEOK = 1000;

		/// <summary>
		/// Shows the question; runs <paramref name="fnOK"/> when the user answers OK, <paramref name="fnCancel"/> on Cancel (both may be null).
		/// </summary>
		public static void ShowAlert(NSWindow aWindow, string sTitle, string sMessage, Action fnCancel, Action fnOK)
			{
			NSAlert aAlert = new NSAlert
				{
				MessageText = sTitle ?? string.Empty,
				InformativeText = sMessage ?? string.Empty,
				AlertStyle = NSAlertStyle.Warning
				};
			if (MacVersion.IsMojaveOrHigher())
				{
				aAlert.Window.Appearance = App.UiTheme.IsLightTheme ? NSAppearance.GetAppearance(NSAppearance.NameAqua) : NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
				}
			aAlert.AddButton(Txt.Get("OK"));
			NSButton aCancelButton = aAlert.AddButton(Txt.Get("Cancel"));
			// The Escape character makes the Escape key trigger Cancel.
			aCancelButton.KeyEquivalent = "\u001b";

			Action<nint> fnResponse = nResponse =>
				{
				// Every response other than OK runs fnCancel.
				if (nResponse == RESPONSEOK)
					{
					fnOK?.Invoke();
					}
				else
					{
					fnCancel?.Invoke();
					}
				};

			// Without a usable window the alert runs modally, and the callback runs before
			// ShowAlert returns. As a sheet, ShowAlert returns first and the callback runs later.
			if (aWindow != null && aWindow.AttachedSheet == null)
				{
				aAlert.BeginSheetForResponse(aWindow, fnResponse);
				}
			else
				{
				fnResponse(aAlert.RunModal());
				}
			}
		}
	}
