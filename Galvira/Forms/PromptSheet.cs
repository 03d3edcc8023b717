using System;
using AppKit;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
	{
	/// <summary>
	/// A "please wait" sheet: an alert without buttons that shows a caption and a description over a window
	/// while something runs, until <see cref="End"/> takes it away.
	/// </summary>
	public class PromptSheet
		{
		private readonly NSAlert m_aAlert;
		private NSWindow m_aParentWindow;
		private bool m_fRunning;

		/// <summary>
		/// Creates the sheet with its caption and description; <see cref="Run"/> shows it.
		/// </summary>
		public PromptSheet(string sCaption, string sDescription)
			{
			m_aAlert = new NSAlert
				{
				MessageText = sCaption ?? string.Empty,
				InformativeText = sDescription ?? string.Empty,
				AlertStyle = NSAlertStyle.Informational
				};
			// an alert always has a button; the prompt hides it, so only End closes the sheet
			m_aAlert.AddButton("nobutton");
			m_aAlert.Buttons[0].Hidden = true;
			}

		/// <summary>
		/// True while the sheet is shown.
		/// </summary>
		public bool IsRunning
			{
			get { return m_fRunning; }
			}

		/// <summary>
		/// Shows the sheet over the window (if the window has no other sheet).
		/// </summary>
		public static void Run(PromptSheet aPrompt, NSWindow aWindow)
			{
			// A running prompt, a missing window, or a window that already has a sheet makes this
			// a no-op. m_fRunning then stays false, so End does nothing either.
			if (aPrompt == null || aPrompt.m_fRunning || aWindow == null || aWindow.AttachedSheet != null)
				{
				return;
				}
			if (MacVersion.IsMojaveOrHigher())
				{
				aPrompt.m_aAlert.Window.Appearance = aWindow.Appearance;
				}
			aPrompt.m_aParentWindow = aWindow;
			aPrompt.m_fRunning = true;
			aPrompt.m_aAlert.BeginSheet(aWindow);
			}

		/// <summary>
		/// Takes the sheet away.
		/// </summary>
		public static void End(PromptSheet aPrompt)
			{
			if (aPrompt == null || !aPrompt.m_fRunning)
				{
				return;
				}
			// Cleared first so that a second End call returns at once.
			aPrompt.m_fRunning = false;
			NSApplication.SharedApplication.EndSheet(aPrompt.m_aAlert.Window);
			// EndSheet finishes the sheet session, and OrderOut removes the alert window from the
			// screen.
			aPrompt.m_aAlert.Window.OrderOut(null);
			aPrompt.m_aParentWindow = null;
			}
		}
	}
