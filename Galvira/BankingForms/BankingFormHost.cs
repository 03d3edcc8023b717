using System;
using System.IO;
using AppKit;
using CoreGraphics;
using Galvira.Forms;
using Galvira.Printing;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A form host on a plain window (e.g. the panel of the account editor): panels, prompts and messages
	/// are shown over that window.
	/// </summary>
	public class BankingFormHost : IBankingFormHost
	{
		private readonly NSWindow m_aWindow;
		private NSAlert m_aPromptAlert;

		/// <summary>
		/// Creates the host of a window.
		/// </summary>
		/// <param name="aWindow">The window that the forms belong to</param>
		public BankingFormHost(NSWindow aWindow)
		{
			m_aWindow = aWindow;
		}

		/// <summary>The host's window.</summary>
		public NSWindow Window
		{
			get { return m_aWindow; }
		}

		/// <summary>Shows a prompt over the window.</summary>
		public void ShowPrompt(string sCaption, string sDescription)
		{
			FormHostHelper.ShowPrompt(m_aWindow, ref m_aPromptAlert, sCaption, sDescription);
		}

		/// <summary>Shows a prompt with a cancel button over the window.</summary>
		public void ShowPrompt(string sCaption, string sDescription, string sCancel, Action aOnCancel)
		{
			FormHostHelper.ShowPrompt(m_aWindow, ref m_aPromptAlert, sCaption, sDescription, sCancel, aOnCancel);
		}

		/// <summary>Hides the prompt.</summary>
		public void HidePrompt()
		{
			FormHostHelper.HidePrompt(ref m_aPromptAlert);
		}

		/// <summary>Shows a panel for an object, modal.</summary>
		public void ShowForm(FormPanel aFormPanel, object aFormObject, FormMode nFormMode)
		{
			FormHostHelper.ShowForm(aFormPanel, aFormObject, nFormMode);
		}

		/// <summary>Shows a panel for one of several objects, modal.</summary>
		public void ShowForm(FormPanel aFormPanel, object[] vFormObjects, int nStartIndex, FormMode nFormMode)
		{
			FormHostHelper.ShowForm(aFormPanel, vFormObjects, nStartIndex, nFormMode);
		}

		/// <summary>Shows a wizard, modal.</summary>
		public void ShowWizard(FormWizard aWizard)
		{
			FormHostHelper.ShowWizard(aWizard);
		}

		/// <summary>Shows settings panels, modal.</summary>
		public void ShowSettings(FormPanel[] vPanels, string sCaption, object aSettingsObject, FormMode nFormMode)
		{
			FormHostHelper.ShowSettings(vPanels, sCaption, aSettingsObject, nFormMode);
		}

		/// <summary>Runs an action on the main thread.</summary>
		public void InvokeUI(Action fnAction)
		{
			FormHostHelper.InvokeUI(fnAction);
		}

		/// <summary>Asks for a file to open.</summary>
		public void SelectFile(string sFilePath, string sCaption, string sFileTypeName, string[] vsAllowedFileTypes, string[] vsExcludeFileTypes, Action<string> fnFileSelected, Action fnCancel)
		{
			FormHostHelper.SelectFile(sFilePath, sCaption, sFileTypeName, vsAllowedFileTypes, vsExcludeFileTypes, fnFileSelected, fnCancel);
		}

		/// <summary>Asks for a file to save to and writes it.</summary>
		public void SaveFileAs(object aObjectToSave, string sCaption, string sFileTypeName, string sDefaultFileName, string sDefaultFileExtension, string sDefaultDestinationDirectory, Action<Stream, object, string> fnSaveFileToStream, Action fnCancel)
		{
			FormHostHelper.SaveFileAs(aObjectToSave, sCaption, sFileTypeName, sDefaultFileName, sDefaultFileExtension, sDefaultDestinationDirectory, fnSaveFileToStream, fnCancel);
		}

		/// <summary>Prints a report.</summary>
		public void PrintReport(ReportDocument aReport, ReportPageFormat aPageFormat)
		{
			FormHostHelper.PrintReport(m_aWindow, aReport, aPageFormat);
		}

		/// <summary>Shows a PDF file.</summary>
		public void ShowPDF(string sFileName)
		{
			FormHostHelper.ShowPDF(sFileName, m_aWindow);
		}

		/// <summary>Shows an error over the window.</summary>
		public void ShowAlert(string sTitle, string sMessage, Action fnOK = null)
		{
			FormHostHelper.ShowAlert(m_aWindow, sTitle, sMessage, fnOK);
		}

		/// <summary>Shows an information over the window.</summary>
		public void ShowInfo(string sTitle, string sMessage, Action fnOK = null)
		{
			FormHostHelper.ShowInfo(m_aWindow, sTitle, sMessage, fnOK);
		}

		/// <summary>Asks a question over the window.</summary>
		public void ShowConfirm(string sTitle, string sMessage, Action fnOK, Action fnCancel = null)
		{
			FormHostHelper.ShowConfirm(m_aWindow, sTitle, sMessage, fnOK, fnCancel);
		}
	}
}
