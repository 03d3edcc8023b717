using System;
using System.Collections.Generic;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The export of an account's files: lists the chosen files read-only (the export itself comes with the account
	/// views issue).
	/// </summary>
	public class ExportFilesPanel : FormPanelImpl
	{
		private FormTextComponent m_aFilesComp;

		/// <summary>
		/// Creates the form.
		/// </summary>
		public ExportFilesPanel()
		{
			FormTitle = Txt.Get("ExportFilesPanel_FormTitle");
		}

		/// <summary>
		/// Shows the chosen files through a host.
		/// </summary>
		/// <param name="aHost">The host</param>
		/// <param name="vFiles">The chosen files</param>
		public static void ExportFiles(IFormHost aHost, ModelObjectList vFiles)
		{
			if (aHost != null && vFiles != null && vFiles.Count > 0)
			{
				aHost.ShowForm(new ExportFilesPanel(), vFiles, FormMode.Show);
			}
		}

		/// <summary>
		/// The list of files.
		/// </summary>
		protected override void OnFormCreate()
		{
			m_aFilesComp = AddMultilineTextComponent(Txt.Get("ExportFilesPanel_FilesLabel"));
			m_aFilesComp.Enabled = false;
		}

		/// <summary>
		/// Shows the files' names.
		/// </summary>
		protected override void OnFormFillIn(object aObject)
		{
			List<string> vsNames = new List<string>();
			foreach (object aFile in ContextMenu.ToArray(aObject))
			{
				vsNames.Add((aFile as AcctFile)?.FileName ?? Convert.ToString(aFile));
			}
			m_aFilesComp.Text = string.Join(Environment.NewLine, vsNames);
		}
	}
}
