using System;
using System.IO;

using Galvira.AppBase;
using Galvira.Printing;

namespace Galvira.Forms
{
    /// <summary>
    /// Describes a component's interface to the <see cref="FormPanel"/> controller.
    /// </summary>
    public interface IFormController
    {
        /// <summary>
        /// Notifies the controller that the form has been revalidated.
        /// </summary>
        void FormRevalidated();
        
        /// <summary>
        /// Notifies the controller that the form has been modified.
        /// </summary>
        void FormModified();

        /// <summary>
        /// Notifies the controller that the form has been submitted.
        /// </summary>
        void FormSubmitted();

        /// <summary>
        /// Notifies the controller that the form has been cancelled.
        /// </summary>
        void FormCancelled();
    }

    /// <summary>
    /// Creates the components of a <see cref="FormPanel" />
    /// </summary>
    public interface IFormComponentFactory
    {
       /// <summary>
       /// Adds a header text.
       /// </summary>
       /// <param name="sHeader">The header text to display.</param>
       /// <returns>The created <see cref="FormComponent"/> instance</returns>
       FormComponent AddHeader(FormPanel aPanel, string sHeader);

       /// <summary>
       /// Adds a small text.
       /// </summary>
       /// <param name="sText">The text to display.</param>
       /// <param name="nAlignment">The text alignment.</param>
       /// <returns>The created <see cref="FormComponent"/> instance</returns>
       FormComponent AddSmallText(FormPanel aPanel, string sText, FormTextAlignment nAlignment);

       /// <summary>
       /// Adds a divider.
       /// </summary>
       /// <returns>The created <see cref="FormComponent"/> instance</returns>
       FormComponent AddDivider(FormPanel aPanel);

       /// <summary>
       /// Adds a banner component.
       /// </summary>
       /// <returns>The created component</returns>
       FormBannerComponent AddBannerComponent(FormPanel aPanel);

       /// <summary>
       /// Adds a static text component.
       /// </summary>
       /// <param name="sLabel">The descriptive label.</param>
       /// <param name="sText">The static text.</param>
       /// <returns>The created <see cref="FormComponent"/></returns>
       FormStaticComponent AddStaticComponent(FormPanel aPanel, string sLabel, string sText);

       /// <summary>
       /// Adds a text component.
       /// </summary>
       /// <param name="sLabel">The text label</param>
       /// <param name="nInputMode">The input mode</param>
       /// <returns>The created <see cref="FormTextComponent"/></returns>
       FormTextComponent AddTextComponent(FormPanel aPanel, string sLabel, FormTextInputMode nInputMode = FormTextInputMode.Text, FormAccessory nAccessory = FormAccessory.None);

       /// <summary>
       /// Adds a multiline text component.
       /// </summary>
       /// <param name="sLabel">The text label</param>
       /// <returns>The created <see cref="FormTextComponent"/></returns>
       FormTextComponent AddMultilineTextComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a teletype text component.
       /// </summary>
       /// <returns>The created <see cref="FormTextComponent"/></returns>
       FormTextComponent AddTeletypeTextComponent(FormPanel aPanel);

       /// <summary>
       /// Adds a password component.
       /// </summary>
       /// <param name="sLabel">The password label.</param>
       /// <returns>The created <see cref="FormPasswordComponent"/></returns>
       FormPasswordComponent AddPasswordComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a password revealer component.
       /// </summary>
       /// <param name="nAccessory">The accessory button.</param>
       FormPasswordRevealerComponent AddPasswordRevealerComponent(FormPanel aPanel, string sLabel, FormAccessory nAccessory = FormAccessory.None);

       /// <summary>
       /// Adds a decimal edit component.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <returns>The created <see cref="FormDecimalComponent"/></returns>
       FormDecimalComponent AddDecimalComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a boolean check box component.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <param name="sCheckBoxText">The text for the checkbox.</param>
       /// <returns>The created <see cref="FormCheckBoxComponent"/></returns>
       FormCheckBoxComponent AddCheckBoxComponent(FormPanel aPanel, string sLabel, string sCheckBoxText);

       /// <summary>
       /// Adds a date component that captures a date value.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <returns>The created <see cref="FormDateComponent"/></returns>
       FormDateComponent AddDatePickerComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a selector component that displays a list of items to be picked by the user.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <returns>The created <see cref="FormSelectorComponent"/></returns>
       FormSelectorComponent AddSelectorComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a list box component that displays a list of items to be selected by the user.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <returns>The created <see cref="FormListBoxComponent"/></returns>
       FormListBoxComponent AddListBoxComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a button component.
       /// </summary>
       /// <param name="sLabel">The text label</param>
       /// <param name="sButtonText">The text for the button</param>
       /// <returns>The created <see cref="FormButtonComponent"/></returns>
       FormButtonComponent AddButtonComponent(FormPanel aPanel, string sLabel, string sButtonText);

       /// <summary>
       /// Adds an action button component.
       /// </summary>
       /// <returns>The created <see cref="FormActionButtonComponent"/></returns>
       FormActionButtonComponent AddActionButtonComponent(FormPanel aPanel);

       /// <summary>
       /// Adds a notification component.
       /// </summary>
       /// <returns>The created <see cref="FormNotificationComponent"/></returns>
       FormNotificationComponent AddNotificationComponent(FormPanel aPanel);

       /// <summary>
       /// Adds a seek bar component.
       /// </summary>
       /// <param name="sLabel">The text label</param>
       /// <returns>The created <see cref="FormSeekBarComponent"/></returns>
       FormSeekBarComponent AddSeekBarComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a file picker component.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <returns>The created <see cref="FormFilePickerComponent"/></returns>
       FormFilePickerComponent AddFilePickerComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a folder picker component.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <returns>The created <see cref="FormFolderPickerComponent"/></returns>
       FormFolderPickerComponent AddFolderPickerComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a file save component.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <returns>The created <see cref="FormFileSaveComponent"/></returns>
       FormFileSaveComponent AddFileSaveComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds a calculator pad component.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <returns>The created <see cref="FormCalcPadComponent"/></returns>
       FormCalcPadComponent AddCalcPadComponent(FormPanel aPanel, string sLabel);

       /// <summary>
       /// Adds an avatar component.
       /// </summary>
       /// <returns>The created <see cref="FormAvatarComponent"/></returns>
       FormAvatarComponent AddAvatarComponent(FormPanel aPanel);

       /// <summary>
       /// Adds a QR image component.
       /// </summary>
       /// <returns>The created <see cref="FormQRImageComponent"/></returns>
       FormQRImageComponent AddQRImageComponent(FormPanel aPanel, FormAccessory nAccessory = FormAccessory.None);

       /// <summary>
       /// Adds an image selector component.
       /// </summary>
       /// <param name="sLabel">The text label.</param>
       /// <returns>The created <see cref="FormImageSelectorComponent"/></returns>
       FormImageSelectorComponent AddImageSelectorComponent(FormPanel aPanel, string sLabel);
    }

    /// <summary>
    /// Wrapper interface for all usable methods of the FormHost controller.
    /// </summary>
    public interface IFormHost : IFormMessageBox
    {
        /// <summary>
        /// Shows a prompt on the form host.
        /// </summary>
        /// <param name="sCaption">The text for the caption.</param>
        /// <param name="sDescription">The text for the description.</param>
        void ShowPrompt(string sCaption, string sDescription);

        /// <summary>
        /// Shows a prompt on the form host that contains a cancel button.
        /// </summary>
        /// <param name="sCaption">The text for the caption.</param>
        /// <param name="sDescription">The text for the description.</param>
        /// <param name="sCancel">The text for the cancel button.</param>
        /// <param name="aOnCancel">The action to perform on cancel.</param>
        void ShowPrompt(string sCaption, string sDescription, string sCancel, Action aOnCancel);

        /// <summary>
        /// Hides the prompt.
        /// </summary>
        void HidePrompt();

        /// <summary>
        /// Shows a <see cref="FormPanel"/>.
        /// </summary>
        /// <param name="aFormPanel">The panel to show.</param>
        /// <param name="aFormObject">The object to show in the panel.</param>
        /// <param name="nFormMode">The display mode for the panel.</param>
        void ShowForm(FormPanel aFormPanel, object aFormObject, FormMode nFormMode);

        /// <summary>
        /// Shows a <see cref="FormWizard"/>.
        /// </summary>
        /// <param name="aWizard">The wizard to show.</param>
        void ShowWizard(FormWizard aWizard);

        /// <summary>
        /// Invokes an action on the UI thread.
        /// </summary>
        /// <param name="fnAction">The action to invoke.</param>
        void InvokeUI(Action fnAction);

        /// <summary>
        /// Opens a file picker for a select file.
        /// </summary>
        /// <param name="sFilePath">The path to the form file.</param>
        /// <param name="sCaption">The caption for the file picker window.</param>
        /// <param name="sFileTypeName">The name for the file type.</param>
        /// <param name="vsAllowedFileTypes">Array of file extensions that are allowed to be selected.</param>
        /// <param name="vsExcludeFileTypes">Array of file extensions that are NOT allowed to be selected.</param>
        /// <param name="fnFileSelected">Function called when the user has selected a file.</param>
        /// <param name="fnCancel">Function called when the user cancels file selection.</param>
        void SelectFile(string sFilePath, string sCaption, string sFileTypeName, string[] vsAllowedFileTypes, string[] vsExcludeFileTypes, Action<string> fnFileSelected, Action fnCancel);

        /// <summary>
        /// Opens a file picker for saving a file.
        /// </summary>
        /// <param name="aObjectToSave">The object to save.</param>
        /// <param name="sCaption">The caption for the file picker window.</param>
        /// <param name="sFileTypeName">The name for the file type.</param>
        /// <param name="sDefaultFileName">The default file name.</param>
        /// <param name="sDefaultFileExtension">The default file extension.</param>
        /// <param name="sDefaultDestinationDirectory">The default destination directory.</param>
        /// <param name="fnSaveFileToStream">Function to call to save the file to a stream.</param>
        /// <param name="fnCancel">Function called when the user cancels the file save.</param>
        void SaveFileAs(object aObjectToSave, string sCaption, string sFileTypeName, string sDefaultFileName, string sDefaultFileExtension, string sDefaultDestinationDirectory, Action<Stream, object, string> fnSaveFileToStream, Action fnCancel);

        /// <summary>
        /// Shows a <see cref="FormPanel"/> for iterated flows.
        /// </summary>
        /// <param name="aFormPanel">The panel to show.</param>
        /// <param name="vFormObjects">The array of objects to iterate in the panel.</param>
        /// <param name="nStartIndex">The index to start iteration.</param>
        /// <param name="nFormMode">The display mode for the panel.</param>
        void ShowForm(FormPanel aFormPanel, object[] vFormObjects, int nStartIndex, FormMode nFormMode);

        /// <summary>
        /// Shows <see cref="FormPanel"/>s as settings.
        /// </summary>
        /// <param name="vPanels">The array of panels to show.</param>
        /// <param name="sCaption">The caption.</param>
        /// <param name="aSettingsObject">The object to display in the panels.</param>
        /// <param name="nFormMode">The display mode.</param>
        void ShowSettings(FormPanel[] vPanels, string sCaption, object aSettingsObject, FormMode nFormMode);

        /// <summary>
        /// Print a report with specified page format.
        /// </summary>
        /// <param name="aReport">The report to print.</param>
        /// <param name="aPageFormat">The page format.</param>
        void PrintReport(ReportDocument aReport, ReportPageFormat aPageFormat);

        /// <summary>
        /// Shows a PDF document.
        /// </summary>
        /// <param name="sFileName">The path to the PDF file.</param>
        void ShowPDF(string sFileName);
    }

    /// <summary>
    /// Provides message boxes.
    /// </summary>
    public interface IFormMessageBox
    {
        /// <summary>
        /// Shows an alert box.
        /// </summary>
        /// <param name="sTitle">The title.</param>
        /// <param name="sMessage">The message.</param>
        /// <param name="fnOK">The function to call on OK.</param>
        void ShowAlert(string sTitle, string sMessage, Action fnOK = null);

        /// <summary>
        /// Shows an information box.
        /// </summary>
        /// <param name="sTitle">The title.</param>
        /// <param name="sMessage">The message.</param>
        /// <param name="fnOK">The function to call on OK.</param>
        void ShowInfo(string sTitle, string sMessage, Action fnOK = null);

        /// <summary>
        /// Shows a confirm box.
        /// </summary>
        /// <param name="sTitle">The title.</param>
        /// <param name="sMessage">The message.</param>
        /// <param name="fnOK">The function to call on OK.</param>
        /// <param name="fnCancel">The function to call on Cancel.</param>
        void ShowConfirm(string sTitle, string sMessage, Action fnOK, Action fnCancel = null);
    }
}
