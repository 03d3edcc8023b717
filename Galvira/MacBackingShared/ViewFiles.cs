/*
 * Lists an account's files and listens to the model's import command: each time that command
 * executes, the file table adds a new file. The handler is attached in the constructor and
 * detached in OnRemove, so the command stops calling into a removed view.
 */
using System;
using AppKit;
using CoreGraphics;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public class ViewFiles : ViewBase
	{
		private ModelViewFileTableSource m_aFileTable;
		private CommandFilesImportUserDocument m_aImportCommand;

		public ViewFiles(AcctFilesView aAcctFilesView, CGRect aFrame) :
			base(aFrame, ViewID.Files, aAcctFilesView)
		{
			DenyDisposeModelObjectView = true;
			m_aFileTable = new ModelViewFileTableSource(aAcctFilesView, MainWindow);
			AddModelTableView(m_aFileTable);
			AddToolBar();

			// The direct cast throws if the command registered under this name has another type.
			m_aImportCommand = (CommandFilesImportUserDocument)aAcctFilesView.Commands.Get("CommandFilesImportUserDocument");

			m_aImportCommand.HandleExecute += ImportCommand_HandleExecute;
		}

		protected override void OnRemove()
		{
			base.OnRemove();

			if (m_aImportCommand != null)
			{
				// Detaching keeps the command from holding a reference to this view after removal.
				m_aImportCommand.HandleExecute -= ImportCommand_HandleExecute;
			}
		}

		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			AddSyncButton(aToolBar);
			AddCheckAll(aToolBar);
			AddRightFilterButton(aToolBar);
			AddContextButton(aToolBar);
		}

		private void ImportCommand_HandleExecute(object sender, EventArgs e)
		{
			// Runs once for each execution of the import command.
			m_aFileTable.AddNewFile();
		}

	}
}
