/*
 * Runs the macOS modal and sheet interactions for forms: save and open panels, warning prompts,
 * modal form, settings and wizard windows, alerts and confirmations, and PDF viewing. The class is
 * static with no fields; prompt state lives in the NSAlert or PromptSheet that callers pass by
 * ref, so HidePrompt must receive the same variable that ShowPrompt filled. Panels run modally and
 * report through callbacks, calling the cancel callback on dismissal or an unusable path. Printing
 * through a form host writes a temporary PDF, and ShowPDF deletes the file it displays once its
 * viewer closes.
 */
using System;
using Galvira.AppBase;
using Galvira.Resources;
using Foundation;
using AppKit;
using CoreGraphics;
using Galvira.Printing;
using Galvira.Mac;
using System.IO;

namespace Galvira.Forms {
    // ===

    /// <summary>
    /// Central components for modal operations on Form objects.
    /// 
    /// On Xamarin.Mac, the form operations are routed through this class,
    /// as an assist to form iteration/refactoring between .NET and Xamarin.Mac.
    /// </summary>
    public static class FormHostHelper {

        public static void PrintReport (NSWindow aWindow, ReportDocument aReport, ReportPageFormat aPageFormat) {
            // Hands printing of the report to the Mac report printer, with the window as parent.
            Mac.ReportPrinterMac.PrintDocument (aReport, aPageFormat, aWindow);
        }

        public static void SaveFileAs (
            object aObjectToSave,
            string sCaption,
            string sFileTypeName,
            string sDefaultFileName,
            string sDefaultFileExtension,
            string sDefaultDestinationDirectory,
            Action<Stream,object,string> fnSaveFileToStream,
            Action fnCancel
        ) {

            // save file
            var aSavePanel = NSSavePanel.SavePanel;
            // A null default name becomes "File", and the extension is appended unless it is
            // already present, compared case-insensitively: "Report" with "pdf" gives
            // "Report.pdf", while "Report.PDF" is kept as it is. An empty name stays empty and
            // leaves the panel's name field unset.
            var sDestFile = (sDefaultFileName ?? "File");
            var sSimpleExt = "." + sDefaultFileExtension;
            if (!sDestFile.EndsWith (sSimpleExt, StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty (sDestFile)) {
                sDestFile += "." + sDefaultFileExtension;
            }
            if (!string.IsNullOrWhiteSpace (sDestFile)) {
                // Only the file-name part is shown, so any directory in the default name is
                // dropped.
                aSavePanel.NameFieldStringValue = Path.GetFileName (sDestFile);
            }
            aSavePanel.AllowsOtherFileTypes = true;
            aSavePanel.CanCreateDirectories = true;

            // A response below 1 means the panel was dismissed without choosing a file.
            if (aSavePanel.RunModal () < 1) {
                // cancelled
                if (fnCancel != null) {
                    fnCancel ();
                }
                return;
            }

            string sPath = aSavePanel.Url.Path;
            
            // process file
            if (sPath == null) {
                // A null path is handled as a cancel.
                fnCancel ();
                return;
            }

            // save to file
            FileStream aFs = null;
            // File.Create creates or truncates the file before the callback writes to it, so with
            // no callback the file is left empty. Any failure is logged and not rethrown, and the
            // stream is disposed afterwards, so the callback must finish writing before it
            // returns.
            try {
                aFs = System.IO.File.Create (sPath);

                fnSaveFileToStream?.Invoke (aFs, aObjectToSave, sPath);
            } catch (Exception ex) {
                App.Singleton.Logging.Exception (ex);
            } finally {
                aFs?.Dispose();
            }
        }

        public static void PrintReport (IFormHost aFormHost, ReportDocument aReport, ReportPageFormat aPageFormat) {
            // The PDF goes to the temp folder, named after the document, or after a new GUID when
            // the document has no name; the host then displays that path.
            var sDocName = aReport.DocumentName;
            if (string.IsNullOrEmpty(sDocName)) {
                sDocName = Guid.NewGuid ().ToString ();
            }
            var sFilePath = Path.Combine (Path.GetTempPath (), sDocName + ".pdf");
            aReport.WritePDF (aPageFormat, sFilePath);
            aFormHost.ShowPDF (sFilePath);
        }

        public static void SelectFile (
            string sFilePath,
            string sCaption,
            string sFileTypeName,
            string[] vsAllowedFileTypes,
            string[] vsExcludeFileTypes,
            Action<string> fnFileSelected,

            Action fnCancel
        ) {

            var aOpenPanel = NSOpenPanel.OpenPanel;

            // The panel opens in the folder of sFilePath only when that path is an existing file;
            // a folder path or a missing file leaves the panel's default location.
            if (!string.IsNullOrEmpty(sFilePath)) {
                string sDirPath = sFilePath;
                if (File.Exists(sDirPath)) {
                    aOpenPanel.DirectoryUrl = NSUrl.FromFilename (Path.GetDirectoryName (sDirPath));
                }
            }

            if (vsAllowedFileTypes != null && vsAllowedFileTypes.Length > 0) {
                aOpenPanel.AllowedFileTypes = vsAllowedFileTypes;
            }
            // Excluded types stay listed but disabled. The extension and each entry are compared
            // without leading dots and ignoring case, so an entry ".TMP" disables "notes.tmp".
            // Items with no extension get an empty one and stay enabled unless an entry is empty
            // or only dots.
            if (vsExcludeFileTypes != null && vsExcludeFileTypes.Length > 0) {
                aOpenPanel.ShouldEnableUrl = (aPanel, aUrl) => {
                    var sExt = Path.GetExtension (aUrl?.Path ?? string.Empty).TrimStart ('.');
                    return Array.FindIndex (vsExcludeFileTypes, s => string.Equals ((s ?? string.Empty).TrimStart ('.'), sExt, StringComparison.OrdinalIgnoreCase)) < 0;
                };
            }

            if (aOpenPanel.RunModal() < 1) {
                // Cancelled
                if (fnCancel != null) fnCancel();
                return;
            }
            
            // processed
            string sPath = null;
            // Any failure reading the chosen URL's path leaves it null, and a null or empty path
            // is reported as a cancel.
            try {
				sPath = aOpenPanel.Url.Path ?? string.Empty;
			} catch (Exception) {
            }

            if (string.IsNullOrEmpty(sPath)) { fnCancel?.Invoke (); return; }
            fnFileSelected?.Invoke (sPath);
        }

        // ===

        public static void ShowPrompt (NSWindow aWindow, ref NSAlert aAlert, string sCaption, string sDescription) {
            // Shows a warning sheet with no visible button, meant to be closed through HidePrompt.
            // The alert passed in is reused, or created when null, and stored back into the
            // caller's variable.
            if (aAlert == null) {
                aAlert = new NSAlert ();
            }
            // The alert copies the parent window's appearance; on version 14 its shadow is also
            // recomputed.
            if (Galvira.AppBase.MacInfo.IsVersion (14, 0, 0)) {
                // Sonoma beta only (a bit hacky but works here)
                aAlert.Window.Appearance = aWindow.Appearance;
                aAlert.Window.InvalidateShadow ();
            }
            else {
                aAlert.Window.Appearance = aWindow.Appearance;
            }

			// Button views left from an earlier use are taken off the alert before the new button
			// is added.
			foreach (var b in aAlert.Buttons ?? new NSButton[0]) {
				b.RemoveFromSuperview ();
			}
            
            aAlert.MessageText = sCaption ?? string.Empty;
            // A hidden placeholder button keeps NSAlert from supplying its default OK button, so
            // the sheet shows none.
            aAlert.AddButton ("nobutton");
            aAlert.Buttons[aAlert.Buttons.Length - 1].Hidden = true;
            aAlert.InformativeText = sDescription ?? string.Empty;
            aAlert.AlertStyle = NSAlertStyle.Warning;
            // When the window already has a sheet attached, the alert is configured but not shown.
            if (aWindow.AttachedSheet == null) {
                aAlert.BeginSheet (aWindow);
            }
        }

        public static void ShowPrompt (NSWindow aWindow, ref NSAlert aAlert, string sCaption, string sDescription, string sCancel, Action aOnCancel) {
            // Same prompt with an optional cancel button; without cancel text it falls back to the
            // hidden placeholder. aOnCancel runs only when the sheet ends with the cancel button's
            // response.
            if (aAlert == null) {
                aAlert = new NSAlert ();
            }
            if (Galvira.AppBase.MacInfo.IsVersion (14, 0, 0)) {
                // Sonoma beta only (a bit hacky but works here)
                aAlert.Window.Appearance = aWindow.Appearance;
                aAlert.Window.InvalidateShadow ();
            } else {
                aAlert.Window.Appearance = aWindow.Appearance;
            }
            aAlert.MessageText = sCaption ?? string.Empty;
			foreach (var b in aAlert.Buttons ?? new NSButton[0]) {
				b.RemoveFromSuperview ();
			}
            if (!string.IsNullOrEmpty (sCancel)) {
				aAlert.AddButton (sCancel);
			} else {
				aAlert.AddButton ("nobutton");
				aAlert.Buttons[aAlert.Buttons.Length - 1].Hidden = true;
			}
            aAlert.InformativeText = sDescription ?? string.Empty;
            aAlert.AlertStyle = NSAlertStyle.Warning;
            if (aWindow.AttachedSheet == null) {
                
                // The cancel button is the last one added. Responses count from 1000 for the first
                // button, so with two entries in Buttons the cancel index is 1 and the expected
                // response is 1001; any other response leaves aOnCancel uncalled.
                int nCancelIndex = aAlert.Buttons.Length - 1;
                aAlert.BeginSheetForResponse (aWindow, nAction => {
                    //expected response: https://developer.apple.com/documentation/appkit/nsalertfirstbuttonreturn?changes=_1
                    int nResponseCancel = 1000 + nCancelIndex;
                    if (nAction == nResponseCancel && aOnCancel != null) {
                        aOnCancel ();
                    }
                });
            }
        }

        public static void HidePrompt (ref NSAlert aAlert) {
            // Ends the alert's sheet and clears the caller's variable so the next ShowPrompt
            // builds a new alert; a null alert is ignored.
            if (aAlert != null) {
                NSApplication.SharedApplication.EndSheet (aAlert.Window);
                aAlert = null;
            }
        }

        // ===

        public static void ShowPrompt (NSWindow aWindow, ref PromptSheet aPrompt, string sCaption, string sDescription) {
            // Unlike the NSAlert overload, any existing sheet is ended, and a new PromptSheet is
            // created and run on the window each time.
            if (aPrompt != null) {
                PromptSheet.End (aPrompt);
            }
            aPrompt = new PromptSheet (sCaption, sDescription);
            PromptSheet.Run (aPrompt, aWindow);
        }
        
        public static void HidePrompt (ref PromptSheet aPrompt) {
            if (aPrompt != null) {
                PromptSheet.End (aPrompt);
                aPrompt = null;
            }
        }

        // ---

        public static void ShowForm (FormPanel aFormPanel, Object aFormObject, FormMode nFormMode) {
            // Table-style panels open 800 points wide and others 600; all open 600 high.
            var formWidth = aFormPanel.FormWidthHint == FormWidthHint.TableView ? 800 : 600;
            FormController.ShowModal(
                nFormMode,
                aFormPanel as FormPanelImpl,
                new CoreGraphics.CGRect(CGPoint.Empty, new CGSize(formWidth, 600)),
                aFormObject
            );
        }

        public static void ShowForm (FormPanel aFormPanel, Object[] vFormObjects, int nStartIndex, FormMode nFormMode) {
            // A negative start index falls back to the first object, so -1 shows vFormObjects[0];
            // just that one object is passed on, and an index past the end throws.
            int nObjIndex = (nStartIndex > -1 ? nStartIndex : 0);
            var aFormObject = vFormObjects[nObjIndex];

            FormHostHelper.ShowForm (aFormPanel, aFormObject, nFormMode);
        }

        public static void ShowSettings (FormPanel[] vPanels, string sCaption, object aSettingsObject, FormMode nFormMode) {
            // Each panel is cast directly, so a panel that is not a FormPanelImpl throws
            // InvalidCastException before anything is shown.
            var vPanelImpls = new FormPanelImpl[vPanels.Length];
            for (int i=0; i < vPanels.Length; i++) {
                vPanelImpls[i] = (FormPanelImpl)vPanels[i];
            }
            FormSettingsControllerImpl.ShowModal(vPanelImpls, sCaption, aSettingsObject, nFormMode);
        }

        public static void ShowWizard (FormWizard aWizard) {
            // Wizards open at a fixed 600 by 600 size, titled with the wizard's title.
            FormWizardController.ShowModal (
                aWizard as FormWizard,
                new CGSize (600, 600),
                aWizard.WizardTitle
            );
        }

        public static void InvokeUI (Action fnAction) {
            // Runs the action on the main thread; a null action does nothing.
            NSThread.Current.InvokeOnMainThread (delegate {
                fnAction?.Invoke ();
            });
        }

        // ===

        //
        // show alert and confirm dialogs
        //
        public static void ShowAlert (NSWindow aWindow, string sTitle, string sMessage, Action fnOK = null) {
            _ShowAlert (aWindow, NSAlertStyle.Critical, sTitle, sMessage, fnOK);
        }

        public static void ShowInfo (NSWindow aWindow, string sTitle, string sMessage, Action fnOK = null) {
            _ShowAlert (aWindow, NSAlertStyle.Informational, sTitle, sMessage, fnOK);
        }

        public static void ShowConfirm (NSWindow aWindow, string sTitle, string sMessage, Action fnOK, Action fnCancel = null) {
            // QuestionSheet.ShowAlert receives the cancel callback before the OK callback; keep
            // that order if either signature changes.
            QuestionSheet.ShowAlert (aWindow, sTitle, sMessage, fnCancel, fnOK);
        }

        private static void _ShowAlert (NSWindow aWindow, NSAlertStyle aAlertStyle, string sTitle, string sMessage, Action aCallBackCompletion) {
            // Builds a sheet alert with one localized OK button, and the completion callback runs
            // on any response. From Mojave on, the appearance is set to light or dark to match the
            // app theme; older systems get the dark appearance only when the theme is dark.
            var aAlert = new NSAlert ();
            if (MacVersion.IsMojaveOrHigher ()) {
                aAlert.Window.Appearance = App.UiTheme.IsLightTheme ? NSAppearance.GetAppearance (NSAppearance.NameAqua) : NSAppearance.GetAppearance (NSAppearance.NameVibrantDark);
                aAlert.Window.InvalidateShadow ();
            } else if (!App.UiTheme.IsLightTheme) {
                aAlert.Window.Appearance = NSAppearance.GetAppearance (NSAppearance.NameVibrantDark);
            }
            aAlert.AddButton (Txt.Get ("OK"));
            aAlert.MessageText = sTitle ?? string.Empty;
            aAlert.InformativeText = sMessage ?? string.Empty;
            aAlert.AlertStyle = aAlertStyle;
            aAlert.BeginSheetForResponse (aWindow, nResult => {
                // call completion method, if any
                if (aCallBackCompletion != null) {
                    aCallBackCompletion ();
                }
            });
        }

        // ===

        //
        // show a .PDF document in a window
        //
        public static void ShowPDF (string sFileName, NSWindow aParentWindow) {
            // Opens the PDF in a viewer window and deletes the file when the viewer closes, so
            // pass only files that may be removed, such as the temp PDF from PrintReport.
            var aController = new PDFViewController ();

            // The handler is declared before it is assigned so the lambda can refer to itself and
            // leave DidClose, keeping it from running again.
            EventHandler aHandler = default;
            aHandler = (object sender, EventArgs args) => {
                if (aHandler != null && aController != null) {
                    aController.DidClose -= aHandler;
                }

                // remove temp PDF document
                try {
                    if (File.Exists (sFileName)) {
                        File.Delete (sFileName);
                    }
                } catch (Exception ex) {
                    Console.WriteLine (ex);
                }

                aHandler = null;
            };
            aController.DidClose += aHandler;
            NSUrl aUrl = NSUrl.FromFilename (sFileName);
            aController.SetPDF (aUrl);
            aController.Show ();
        }

        public static bool ShareFile (string sUrl) {
            // Reveals the file in the system file viewer rather than opening a share menu; an
            // empty path or one that is not an existing file returns false and does nothing.
            if (string.IsNullOrEmpty(sUrl) || !File.Exists (sUrl)) {
                return false;
            }

            NSUrl[] vUrls = new NSUrl[] { NSUrl.FromFilename (sUrl) };
            NSWorkspace.SharedWorkspace.ActivateFileViewer (vUrls);
            return true;
        }
    }

}
