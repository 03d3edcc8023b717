// --------------------------------------------------------------
using System;
using System.IO;

using AppKit;
using Foundation;

using Galvira.FinModel;
using Galvira.Forms;
using Galvira.Forms.Elements;
using Galvira.Mac;
// --------------------------------------------------------------

namespace Galvira.MacBackingShared
{
    /// <summary>Anzeigefenster für binäre Anhänge.</summary>
    public sealed class AcctFileViewer : DocumentViewer
    {
        #region Data
        /// <summary>
        /// The attachment being shown, kept so that the Information button can open its record.
        /// </summary>
        private AcctFile m_aFile;
        #endregion

        #region Constructors
        /// <summary>
        /// Instances are created only by ShowModal, after the attachment has been written to a
        /// temporary file; the base receives the attachment's file name and the URL of that
        /// temporary copy.
        /// </summary>
        private AcctFileViewer(AcctFile aFile, NSUrl aUrl, NSWindow aParentWindow, DocumentType nType)
            : base(aFile.FileName, aUrl, aParentWindow, nType, false)
        {
            m_aFile = aFile;
        }
        #endregion

        #region Events
        protected override void OnInformation_Clicked(object obj, EventArgs args)
        {
            // Opens the same attachment in the payments area in FormMode.New.
            BankingMainWindowController.Shared.Payments.ShowFile(m_aFile, FormMode.New);
        }
        #endregion

        #region Static members
        /// <summary>
        /// Writes the attachment to a temporary preview file and then picks one of two paths: show
        /// it in a PDF viewer or hand it to the user through a save panel. The viewer is attached
        /// as a child window above the parent, so this method returns without waiting for it to
        /// close.
        /// </summary>
        internal static void ShowModal(AcctFile aFile, NSWindow aParentWindow)
        {
            string sFullFilename = Path.Combine(Path.GetTempPath(), aFile.SuggestTempPreviewFileName());
            // On failure, _Save has already tried to remove the partial file, so only the error is
            // shown.
            if (!_Save(aFile, sFullFilename, true))
            {
                Txt.ShowError("AcctFileViewer_ShowDocumentFailed", aFile.FileTitle);
                return;
            }

            var aUrl = NSUrl.FromFilename(sFullFilename);
            switch (aFile.FileType)
            {
                case AcctFileType.PDF:
                case AcctFileType.Zipped_PDF:            
                    var aWindow = new AcctFileViewer(aFile, aUrl, aParentWindow, DocumentType.PDF);
                    aParentWindow.AddChildWindow(aWindow.Window, NSWindowOrderingMode.Above);
                    break;

                case AcctFileType.Office:
                // The default branch shares the Office path, so any file type not listed here is
                // offered for export rather than displayed.
                default:
                    _ExportToUser(sFullFilename, aParentWindow);
                    break;

                case AcctFileType.Zipped:
                case AcctFileType.All:
                case AcctFileType.SEPA:
                    // These types can hold PDF or other content, so the decision is made by
                    // inspecting the written file rather than by its type.
                    if (DocumentViewer.IsPDF(sFullFilename))
                    {
                        var aWindow2 = new AcctFileViewer(aFile, aUrl, aParentWindow, DocumentType.PDF);
                        aParentWindow.AddChildWindow(aWindow2.Window, NSWindowOrderingMode.Above);
                        break;
                    }
                    else    // Sonstiges Dateiformat
                    {
                        _ExportToUser(sFullFilename, aParentWindow);
                        break;
                    }
            }
        }

        /// <summary>Exportiert den Dateianhang in das Dateisystem.</summary>
        private static bool _Save(AcctFile aFile, string sFullFilename, bool fPreview)
        {
            AcctFiles aFiles = (AcctFiles)aFile.Parent;

            bool fOK;
            // File.Create overwrites an older preview with the same name, and the using block
            // closes the stream before any delete attempt.
            using (Stream oStream = File.Create(sFullFilename))
            {
                fOK = AcctFiles.ExportFile(aFile, oStream, fPreview);
            }

            if (!fOK)
            {
                // A failed delete is ignored, so the caller still receives false.
                try { File.Delete(sFullFilename); }
                catch { }
            }

            return fOK;
        }

        /// <summary>Exportiert die über de temporäre Vorschaudatei zum Anwender.</summary>
        /// <param name="sTempFile">Vollständiger Dateiname.</param>
        /// <param name="aParentWindow">Mutterfenster, um modalen Filename- Dialog auszulösen.</param>
        private static void _ExportToUser(string sTempFile, NSWindow aParentWindow)
        {
            string sTitle = Txt.Get("AcctFileViewer_CannotDisplaySoExportTitle");
            string sMessage = Txt.Get("AcctFileViewer_CannotDisplaySoExportMessage");
            // The save panel is opened only from the alert's callback, after the user has read the
            // explanation.
            QuestionSheet.ShowAlert(aParentWindow, sTitle, sMessage, null, () =>
            {
                NSSavePanel aPanel = NSSavePanel.SavePanel;
                aPanel.CanCreateDirectories = true;
                // The temporary file's extension preselects the file type; for example, ".pdf"
                // becomes "pdf" once Remove(0, 1) strips the dot. Other types stay allowed.
                if (Path.HasExtension(sTempFile))
                {
                    var sExt = Path.GetExtension(sTempFile).Remove(0, 1);
                    aPanel.AllowedFileTypes = new string[] { sExt };
                    aPanel.AllowsOtherFileTypes = true;
                }

                // A positive response means the user confirmed the panel; cancelling leaves the
                // temporary file in place.
                if (aPanel.RunModal() > 0)
                {
                    NSUrl aUrl = aPanel.Url;
                    // A URL that is not a file URL yields an empty path and ends the export
                    // without copying.
                    string sPath = aUrl.IsFileUrl ? aUrl.Path : string.Empty;
                    if (string.IsNullOrWhiteSpace(sPath))
                        return;

                    // Overwrites an existing target, removes the temporary copy, and then opens
                    // the exported file with its default application.
                    File.Copy(sTempFile, sPath, true);
                    File.Delete(sTempFile);
                    NSWorkspace.SharedWorkspace.OpenUrl(aUrl);
                }
            });
        }
        #endregion
    }
}
