/*
 * Drives the table of account files. Rows come from a cached copy of the view's file array, and
 * the table actions, context menu and import code open files, export them, mark them read or add
 * new ones. Showing a file first marks it read and then opens the viewer modally over the main
 * window. Export takes one of two paths: a single completed file is written through a save panel,
 * while several files go to the batch export panel. AddNewFile imports the picked files directly
 * when several are chosen and through the file form when only one is.
 */
using System;
using AppKit;
using Foundation;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
    public class ModelViewFileTableSource : BankingModelViewTableSource, IContextMenuTableActions
    {

        private AcctFile[] m_aFiles;

        private AcctFilesView m_aAcctFilesView;


        public ModelViewFileTableSource(AcctFilesView aAcctFilesView, IMainWindow aMainWindow)
            : base(aAcctFilesView, aMainWindow)
        {
            m_aAcctFilesView = aAcctFilesView;
            ReloadCache();
        }

        public override int RowHeightInTextLines()
        {
            return 2;
        }

        #region ImodelObjectTableSourceInterface

        public override void ReloadCache()
        {
            m_aFiles = m_aAcctFilesView.GetObjects();
        }

        public override object GetValue(ModelTableView tableView, string sIdentifer, int fRow)
        {
            // fRow must be a valid index into the array cached by the last ReloadCache.
            AcctFile aFile = m_aFiles[fRow];

            if (TableIconHelper.IsIcon(sIdentifer))
            {
                return TableIconHelper.GetIcon(sIdentifer, aFile);
            }

            return aFile.GetTableValue(sIdentifer);
        }


        public override ModelObject GetObject(int nRow)
        {
            return m_aFiles[nRow];
        }

        public override ModelObject[]  GetAllObjects()
        {
            return m_aFiles;
        }

        public override int GetRowCount()
        {
            return m_aFiles.Length;
        }

        public override string GetStatusValueColumnTag()
        {
            return null;
        }
        #endregion

        #region ITableActionInterface

        public override void DoubleClick(ModelTableView aTable)
        {
            ShowaAcctFileEntryForSelectedRow(aTable);
        }

        public override void SpaceBarPressed(ModelTableView aTable)
        {
            ShowaAcctFileEntryForSelectedRow(aTable);
        }

        private void ShowaAcctFileEntryForSelectedRow(ModelTableView aTable)
        {
            AcctFile aAcctFile = aTable.GetFirstSelectedObject() as AcctFile;
            if (aAcctFile != null)
            {
                _ShowDocument(aAcctFile);
            }
        }

        private void _Export(ModelObjectList vSelection)
        {
            // A null or empty selection does nothing. A single file is exported only when its
            // status is Complete, and any other single file is skipped without a message. Two or
            // more files go to the batch panel without that status check.
            if (vSelection != null && vSelection.Count > 0)
            {
                if (vSelection.Count == 1)
                {
                    AcctFile aFile = (AcctFile) vSelection[0];
                    if (aFile.Status == AcctFileStatus.Complete)
                    {
                        _ExportDocument(aFile);
                    }
                }
                else
                {
                    ExportFilesPanel.ExportFiles(BankingMainWindowController.Shared, vSelection);
                }
            }
        }

        private bool _ExportDocument(AcctFile aFile)
        {
            // export to new disk file
            NSSavePanel oSavePanel = NSSavePanel.SavePanel;
            oSavePanel.NameFieldStringValue = aFile.FileName;
            oSavePanel.CanCreateDirectories = true;
            // RunModal returns below 1 when the panel is cancelled, so nothing is exported and
            // false is returned.
            if (oSavePanel.RunModal() < 1)
            {
                return false;
            }

            NSUrl oUrl = oSavePanel.Url;
            // Only a file URL yields a path; any other URL becomes an empty string and ends the
            // export.
            string sNewPath = oUrl.IsFileUrl ? oUrl.Path : string.Empty;
            if (string.IsNullOrEmpty(sNewPath))
            {
                return false;
            }

            // A failed export shows a localized error. The return value tells the caller whether a
            // file was written.
            if (!AcctFiles.Export(aFile, sNewPath))
            {
                Txt.ShowError("ViewFiles_ExportFailed");
                return false;
            }
            return true;
        }

        private void _ShowDocument(AcctFile aFile)
        {
            // The read flag is changed between BeginUpdate and EndUpdate so it is applied as one
            // update before the modal viewer opens.
            aFile.BeginUpdate();
            aFile.ReadStatus = true;
            aFile.EndUpdate();
			
            AcctFileViewer.ShowModal(aFile, BankingMainWindowController.Shared.Window);
        }

        public void AddNewFile()
        {
            NSOpenPanel oOpenPanel = NSOpenPanel.OpenPanel;
            // Several files may be picked at once; the number picked chooses the import path
            // below.
            oOpenPanel.AllowsMultipleSelection = true;
            if (oOpenPanel.RunModal() < 1)
            {
                return;
            }

            try
            {
                NSUrl[] vURLs = oOpenPanel.Urls;
                if ((vURLs == null) || (vURLs.Length < 1))
                {
                    return;
                }

                // With several files, each new file is added straight to its account's file list
                // without a form, and a null from NewFile is skipped.
                if (vURLs.Length > 1)
                {
                    foreach (NSUrl oURL in vURLs)
                    {
                        AcctFile aFile = m_aAcctFilesView.NewFile(oURL.Path);
                        aFile?.Acct.Files.Add(aFile);
                    }
                }
                else
                {
                    // A single file opens in the file form instead, and this branch does not add
                    // it to the account's file list itself.
                    NSUrl oURL = vURLs[0];
                    AcctFile aFile = m_aAcctFilesView.NewFile(oURL.Path);
                    Payments.ShowFile(aFile, FormMode.Show);
                }
            }
            catch (Exception e)
            {
                // Exceptions from reading the URLs or creating files are logged, not rethrown, and
                // files the loop has already added stay added.
                App.Singleton.Logging.Exception(e, "FileCustomTableSource");
            }
        }

        public override ContextMenu GetContextMenu()
        {
            ContextMenu aMenu = new ContextMenu("ContextMenuAcctFiles", FormHost);
            // Show and Info need exactly one selected file, Export and Read at least one; the
            // view's New command is added at the end when the view supplies one.
            aMenu.AddItem("ContextMenuItemAcctFilesShow", Txt.Get("ContextMenuItemAcctFilesShow"), v => v.Length == 1);
            aMenu.AddItem("ContextMenuItemAcctFilesExport", Txt.Get("ContextMenuItemAcctFilesExport"), v => v.Length > 0);
            aMenu.AddItem("ContextMenuItemAcctFilesInfo", Txt.Get("ContextMenuItemAcctFilesInfo"), v => v.Length == 1);
            aMenu.AddItem("ContextMenuItemAcctFilesRead", Txt.Get("ContextMenuItemAcctFilesRead"), v => v.Length > 0);
            CommandInfo aAdd = m_aAcctFilesView.GetNewButton(FormHost);
            if (aAdd != null) aMenu.Add(aAdd);
            return aMenu;
        }

        protected override void OnContextMenu_Activated(ContextMenuItem aMenuItem, ModelObjectList vSelectedObjects)
        {
            // Info opens the first selected file's form for editing, and Read marks every selected
            // file as read, before the base class sees the item.
            if (aMenuItem.ID == "ContextMenuItemAcctFilesInfo") Payments.ShowFile((AcctFile)vSelectedObjects[0], FormMode.EditOkCancel);
            if (aMenuItem.ID == "ContextMenuItemAcctFilesRead") foreach (AcctFile aRead in vSelectedObjects) aRead.ReadStatus = true;
            // The base handler receives every item ID, including Export and Show, before those two
            // are handled below.
            base.OnContextMenu_Activated(aMenuItem, vSelectedObjects);

            string sMenuItemID = aMenuItem.ID;
            if (sMenuItemID == "ContextMenuItemAcctFilesExport")
            {
                _Export(vSelectedObjects);
                return;
            }

            if (sMenuItemID == "ContextMenuItemAcctFilesShow")
            {
                AcctFile aFile = (AcctFile) vSelectedObjects[0];
                _ShowDocument(aFile);
                return;
            }
            return;
        }
        #endregion
    }
}
