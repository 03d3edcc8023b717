/*
 * Collects the new wallet's name and, when the app is not sandboxed, its folder.
 * StartSetupWizard.WalletName holds the full path: OnFormFillIn splits it into the name field and
 * the folder picker, and OnFormReadOut joins them back. OnFormValidate checks the typed name for
 * allowed characters. It also rejects the name if the manager already knows a wallet with that
 * name plus the wallet suffix.
 */
using System;
using System.IO;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;

namespace Galvira.StartForms
{
    public class StartSetupWizardNamePanel : FormPanelImpl
    {
        private FormTextComponent m_aNameTextComp;
        private FormFolderPickerComponent m_aFolderPicker;

        public override FormWizardButton FormWizardRightButton
        {
            get
            {
                return FormWizardButton.Next;
            }
        }
        
        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartSetupWizardNamePanel_WelcomeHeader"));
            AddSmallText(Txt.Get("StartSetupWizardNamePanel_WelcomeText"));

            AddHeader(Txt.Get("StartSetupWizardNamePanel_NameHeader"));
            AddSmallText(Txt.Get("StartSetupWizardNamePanel_NameText"));            

            m_aNameTextComp = AddTextComponent(null);
            m_aNameTextComp.SelectAllWhenFocused = true;
            m_aNameTextComp.Mandatory = true;

            // Sandboxed apps get no folder picker, so m_aFolderPicker stays null and each later
            // use checks for that.
            if (!App.Singleton.AppSandboxed)
            {
                AddHeader(Txt.Get("StartSetupWizardNamePanel_FolderHeader"));
                AddSmallText(Txt.Get("StartSetupWizardNamePanel_FolderText"));            

                m_aFolderPicker = AddFolderPickerComponent(null);
            }
        }

        protected override void OnFormFillIn(Object aObject)
        {
            WalletManager aManager = WalletManager.Singleton;
            StartSetupWizard aSetup = (StartSetupWizard)aObject;

            m_aNameTextComp.Text = Path.GetFileName(aSetup.WalletName);

            if (m_aFolderPicker != null)
            {
                // The default folder is the manager's wallet directory; the current folder is
                // taken from the path in WalletName.
                m_aFolderPicker.DefaultFolderPath = aManager.WalletFilesPath;
                m_aFolderPicker.FolderPath = Path.GetDirectoryName(aSetup.WalletName);
            }
        }

        protected override void OnFormReadOut(Object aObject)
        {
            StartSetupWizard aSetup = (StartSetupWizard)aObject;

            String sFileName = m_aNameTextComp.Text;
            String sFilePath = m_aFolderPicker?.FolderPath;

            // Example: folder "X" and name "Y" become Path.Combine("X", "Y"). With no picker or an
            // empty folder, the bare name is stored.
            if (!String.IsNullOrEmpty(sFilePath))
            {
                sFileName = Path.Combine(sFilePath, sFileName);
            }

            aSetup.WalletName = sFileName;
        }

        protected override String OnFormValidate(Object aObject)
        {
            StartSetupWizard aSetup = (StartSetupWizard)aObject;

            // Only the text field is checked, not the folder. On failure the field is focused and
            // the message is returned as the validation error.
            String sWalletName = m_aNameTextComp.Text;

            if (!WalletManager.IsValidWalletName(sWalletName))
            {
                m_aNameTextComp.Select();
                return Txt.Get("StartSetupWizardNamePanel_InvalidFilenameChar");
            }

            if (aSetup.Manager.FindWallet(sWalletName + WalletManager.WalletSuffix) != null)
            {
                m_aNameTextComp.Select();
                return Txt.Get("StartSetupWizardNamePanel_FileExists");
            }

            return null;
        }
    }
}
