using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The export of several of an account's files: lists them and asks for a folder; on OK each file's content is
	/// written there under its own name (and the file counts as read).
	/// </summary>
	public class ExportFilesPanel : FormPanelImpl
	{
		private FormTextComponent m_aFilesComp;
		private FormFolderPickerComponent m_aFolderComp;
		private AcctFile[] m_vFiles;
		private IFormHost m_aHost;

		/// <summary>
		/// Creates the form.
		/// </summary>
		public ExportFilesPanel()
		{
			FormTitle = Txt.Get("ExportFilesPanel_FormTitle");
		}

		/// <summary>
		/// Exports the chosen files into a folder the user picks, through a host.
		/// </summary>
		/// <param name="aHost">The host</param>
		/// <param name="vFiles">The chosen files</param>
		public static void ExportFiles(IFormHost aHost, ModelObjectList vFiles)
		{
			if (aHost != null && vFiles != null && vFiles.Count > 0)
			{
				aHost.ShowForm(new ExportFilesPanel { m_aHost = aHost }, vFiles, FormMode.OkCancel);
			}
		}

		/// <summary>
		/// The list of files and the folder.
		/// </summary>
		protected override void OnFormCreate()
		{
			m_aFilesComp = AddMultilineTextComponent(Txt.Get("ExportFilesPanel_FilesLabel"));
			m_aFilesComp.Enabled = false;
			m_aFolderComp = AddFolderPickerComponent(Txt.Get("ExportFilesPanel_FolderLabel"));
			m_aFolderComp.Mandatory = true;
		}

		/// <summary>
		/// Shows the files' names.
		/// </summary>
		protected override void OnFormFillIn(object aObject)
		{
			m_vFiles = ContextMenu.ToArray(aObject).OfType<AcctFile>().ToArray();
			m_aFilesComp.Text = string.Join(Environment.NewLine, m_vFiles.Select(f => f.FileName));
			m_aFolderComp.DefaultFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
		}

		/// <summary>
		/// The folder must exist.
		/// </summary>
		protected override string OnFormValidate(object aObject)
		{
			return Directory.Exists(m_aFolderComp.FolderPath) ? null : Txt.Get("FormFolderPickerComponent_FolderNotFound");
		}

		/// <summary>
		/// Writes the files into the folder.
		/// </summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			List<string> vsFailed = m_vFiles.Where(f => !AcctFiles.Export(f, Path.Combine(m_aFolderComp.FolderPath, Path.GetFileName(f.FileName)))).Select(f => f.FileName).ToList();
			fnCloseForm();
			if (vsFailed.Count > 0)
			{
				m_aHost.ShowAlert(Txt.Get("ViewFiles_ExportFailed"), string.Join(Environment.NewLine, vsFailed));
			}
		}
	}
}
