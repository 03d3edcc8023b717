using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using Galvira.Printing;
using AppKit;
using CoreGraphics;
using QuickLook;

namespace Galvira.Forms
{
	/// <summary>
	/// Form host class
	/// </summary>
	public class FormHost: IFormHost, IFormMessageBox,IFormShareFileHost
	{
		//Members
		private NSAlert? m_aPromptSheet = null;
		/// <summary>
		/// The window that sheets and the printer are attached to; it may be null.
		/// </summary>
		private NSWindow? m_aWindow;


		/// <summary>
		/// Constructor
		/// </summary>
		public FormHost(NSWindow? aWindow)
		{
			m_aWindow = aWindow;
		}

		#region IFormHostHost

		/// <summary>
		/// Hide prompt
		/// </summary>
		public void HidePrompt()
		{
			// Passed by ref so the helper can clear the stored alert once it is hidden, and the
			// next ShowPrompt then builds a new one.
			FormHostHelper.HidePrompt(ref m_aPromptSheet);
		}

		/// <summary>
		/// Invoke action on the UI thread
		/// </summary>
		/// <param name="fnAction">Action</param>
		public void InvokeUI(Action fnAction)
		{
			FormHostHelper.InvokeUI(fnAction);
		}

		/// <summary>
		/// Print report
		/// </summary>
		/// <param name="aReport">Report</param>
		/// <param name="aPageFormat">Page format</param>
		public void PrintReport(ReportDocument aReport, ReportPageFormat aPageFormat)
		{
			// With a window the report goes straight to printing on that window; without one it is
			// written to a temporary PDF and shown through ShowPDF on this host.
			if (m_aWindow != null)
				FormHostHelper.PrintReport(m_aWindow, aReport, aPageFormat);
			else
				FormHostHelper.PrintReport(this, aReport, aPageFormat);
		}

		#endregion

		#region IFormHost

		/// <summary>
		/// Select a file
		/// </summary>
		/// <param name="sFilePath">File path</param>
		/// <param name="sCaption">Caption</param>
		/// <param name="sFileTypeName">Type name</param>
		/// <param name="vsAllowedFileTypes">Allowed file types</param>
		/// <param name="vsExcludeFileTypes">Exclude file types</param>
		/// <param name="fnFileSelected">Call back </param>
		/// <param name="fnCancel">Cancel call back (Or null)</param>
		public void SelectFile(string sFilePath, string sCaption, string sFileTypeName, string[] vsAllowedFileTypes, string[] vsExcludeFileTypes, Action<string> fnFileSelected, Action fnCancel)
		{
			// The open panel runs app-modal and is not attached to m_aWindow.
			FormHostHelper.SelectFile(sFilePath,sCaption,sFileTypeName,vsAllowedFileTypes,vsExcludeFileTypes,fnFileSelected,fnCancel);
		}

		/// <summary>
		/// Save as file
		/// </summary>
		/// <param name="aObjectToSave">Object to save</param>
		/// <param name="sCaption">Caption</param>
		/// <param name="sFileTypeName">File type name</param>
		/// <param name="sDefaultFileName">Default file name</param>
		/// <param name="sDefaultFileExtension">Default file extension</param>
		/// <param name="sDefaultDestinationDirectory">Default destination directory</param>
		/// <param name="fnSaveFileToStream">Call back to save file to stream</param>
		/// <param name="fnCancel">Cancel call back (Or null)</param>
		public void SaveFileAs(object aObjectToSave, string sCaption, string sFileTypeName, 
			string sDefaultFileName, string sDefaultFileExtension, string? sDefaultDestinationDirectory, 
			Action<Stream, object, string> fnSaveFileToStream, Action fnCancel)
		{
			// A modal save panel is run; on OK, fnSaveFileToStream gets the created file stream,
			// aObjectToSave and the chosen path, and the stream is closed once it returns.
			FormHostHelper.SaveFileAs(aObjectToSave,sCaption,sFileTypeName,sDefaultFileName,sDefaultFileExtension,sDefaultDestinationDirectory,
				fnSaveFileToStream,fnCancel);
		}

		/// <summary>
		/// Show alert message
		/// </summary>
		/// <param name="sTitle">Title</param>
		/// <param name="sMessage">Message</param>
		/// <param name="fnOK">Ok call back</param>
		public void ShowAlert(string sTitle, string sMessage, Action? fnOK = null)
		{
			// Critical-style alert sheet with a single OK button; fnOK runs when it closes.
			FormHostHelper.ShowAlert(m_aWindow,sTitle,sMessage,fnOK);
		}

		/// <summary>
		/// Show confirm message
		/// </summary>
		/// <param name="sTitle">Title</param>
		/// <param name="sMessage">Message</param>
		/// <param name="fnOK">Ok call back</param>
		/// <param name="fnCancel">Cancel call back</param>
		public void ShowConfirm(string sTitle, string sMessage, Action fnOK, Action? fnCancel = null)
		{
			// The helper hands fnCancel and fnOK to QuestionSheet in the order cancel first, then
			// OK.
			FormHostHelper.ShowConfirm(m_aWindow, sTitle, sMessage, fnOK, fnCancel);
		}

		/// <summary>
		/// Show form
		/// </summary>
		/// <param name="aFormPanel">Form panel</param>
		/// <param name="aFormObject">Form object</param>
		/// <param name="nFormMode">Form mode</param>
		public void ShowForm(FormPanel aFormPanel, object aFormObject, FormMode nFormMode)
		{
			FormHostHelper.ShowForm(aFormPanel,aFormObject,nFormMode);
		}

		/// <summary>
		/// Show form
		/// </summary>
		/// <param name="aFormPanel">Form panel</param>
		/// <param name="vFormObjects">Form objects</param>
		/// <param name="nStartIndex">Start index</param>
		/// <param name="nFormMode">Form mode</param>
		public void ShowForm(FormPanel aFormPanel, object[] vFormObjects, int nStartIndex, FormMode nFormMode)
		{
			// Only the object at nStartIndex is shown; a negative index means the first object.
			FormHostHelper.ShowForm(aFormPanel, vFormObjects, nStartIndex, nFormMode);
		}

		/// <summary>
		/// Show info message
		/// </summary>
		/// <param name="sTitle">Title</param>
		/// <param name="sMessage">Message</param>
		/// <param name="fnOK">Ok call back</param>
		public void ShowInfo(string sTitle, string sMessage, Action? fnOK = null)
		{
			// Same as ShowAlert, but with the informational style.
			FormHostHelper.ShowInfo(m_aWindow, sTitle, sMessage, fnOK);
		}

		/// <summary>
		/// Show PDF
		/// </summary>
		/// <param name="sFileName">File name</param>
		public void ShowPDF(string sFileName)
		{
			// The helper deletes sFileName when the viewer closes, so only pass a file that may be
			// removed.
			FormHostHelper.ShowPDF(sFileName,m_aWindow);
		}

		/// <summary>
		/// Show prompt message
		/// </summary>
		/// <param name="sCaption">Caption</param>
		/// <param name="sDescription">Description</param>
		public void ShowPrompt(string sCaption, string sDescription)
		{
			// The stored alert is reused if there is one; nothing is begun while the window
			// already shows a sheet.
			FormHostHelper.ShowPrompt(m_aWindow, ref m_aPromptSheet, sCaption, sDescription);
		}

		/// <summary>
		/// Show prompt message
		/// </summary>
		/// <param name="sCaption">Caption</param>
		/// <param name="sDescription">Description</param>
		/// <param name="sCancel">Cancel button text</param>
		/// <param name="aOnCancel">Cancel call back</param>
		public void ShowPrompt(string sCaption, string sDescription, string sCancel, Action aOnCancel)
		{
			// With a non-empty sCancel the prompt shows that button, and aOnCancel runs when it is
			// pressed.
			FormHostHelper.ShowPrompt(m_aWindow, ref m_aPromptSheet, sCaption, sDescription,sCancel,aOnCancel);
		}

		/// <summary>
		/// Show settings
		/// </summary>
		/// <param name="vPanels">Array of panels</param>
		/// <param name="sCaption">Caption</param>
		/// <param name="aSettingsObject">Settings object</param>
		public void ShowSettings(FormPanel[] vPanels, string sCaption, object aSettingsObject, FormMode nFormMode)
		{
			FormHostHelper.ShowSettings(vPanels,sCaption,aSettingsObject,nFormMode);
		}

		/// <summary>
		/// Show wizard
		/// </summary>
		/// <param name="aWizard">Wizard</param>
		public void ShowWizard(FormWizard aWizard)
		{
			FormHostHelper.ShowWizard(aWizard);
		}

		#endregion

		#region IFormShareFileHost

		/// <summary>
		/// Share File
		/// </summary>
		/// <param name="sUrl">Url of file</param>
		public bool ShareFile(string sUrl)
		{
			// Returns false for an empty path or one that is not an existing file; otherwise the
			// file is revealed in the file viewer and true is returned.
			return FormHostHelper.ShareFile(sUrl);
		}

		#endregion
	}
}
