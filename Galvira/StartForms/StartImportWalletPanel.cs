using System;
using System.IO;
using Galvira.Forms;
using Galvira.SubFileSystem;
using Galvira.Swat;

namespace Galvira.StartForms
{
    /// <summary>
    /// Imports a wallet file by copying it into the wallet folder. With fReplaceDefaultFile it is
    /// stored under the default wallet name; otherwise it keeps its own file name, made unique if
    /// that name is taken.
    /// </summary>
    public class StartImportWalletPanel : FormPanelImpl
    {
        private bool m_fReplaceDefaultFile = false;
        private FormFilePickerComponent m_aFilePicker;

        public StartImportWalletPanel(bool fReplaceDefaultFile)
        {
            m_fReplaceDefaultFile = fReplaceDefaultFile;
        }

        protected override void OnFormCreate()
        {
            FormTitle = Txt.Get("StartImportWalletPanel_FormTitle");
            AddSmallText(Txt.Get("StartImportWalletPanel_InfoText"));
            
            // The warning is shown only in replace mode, and only when FindManifestWallet returns
            // a wallet.
            if (m_fReplaceDefaultFile && WalletManager.Singleton.FindManifestWallet() is not null)
            {
                AddStaticComponent(null, Txt.Get("StartImportWalletPanel_WarnReplaceWallet")).IconName = "status_warn";
            }
            
            m_aFilePicker = AddFilePickerComponent(null);
            m_aFilePicker.Mandatory = true;
            m_aFilePicker.Temporary = true;
            m_aFilePicker.FileTypeName = Txt.Get("StartImportWalletPanel_FileTypeName");
            // Trim('.') strips dots at both ends of WalletSuffix, so only the bare extension is
            // passed.
            m_aFilePicker.AllowedFileTypes = new string[] { WalletManager.WalletSuffix.Trim('.') };
        }
        
        protected override string OnFormValidate(object aObject)
        {
            string sFilePath = m_aFilePicker.FilePath;
            
            // selected file exists?
            if (!File.Exists(sFilePath))
            {
                return Txt.Get("StartImportWalletPanel_ErrorFileDoesntExist");
            }

            // test access to file (e.g iCloud files need to be downloaded)
            using (SubFile aSubFile = new SubFile())
            {
                // Selecting the file proves it is readable here, not merely listed.
                if (aSubFile.Select(sFilePath, false) !=  SubFileResult.OK)
                {
                    return Txt.Get("StartImportWalletPanel_ErrorFileNotSelectable");
                }
            }

            // selected file the same as default wallet?
            if (m_fReplaceDefaultFile)
            {
                WalletManager aWalletManager = WalletManager.Singleton;
                string sDefaultFilePath = Path.Combine(aWalletManager.WalletFilesPath, WalletManager.WalletDefaultName) + WalletManager.WalletSuffix;
                // Both paths are made absolute, stripped of trailing separators and compared
                // without regard to case. A relative path or different casing of the default
                // wallet file therefore still matches, and copying that file onto itself is
                // refused.
                string sFullFilePath = Path.GetFullPath(sFilePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string sFullDefaultPath = Path.GetFullPath(sDefaultFilePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                if (String.Compare(sFullFilePath, sFullDefaultPath, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return Txt.Get("StartImportWalletPanel_ErrorFileTheSame");
                }
            }

            // Null means the input is valid.
            return null;
        }
        
        protected override void OnFormReadOut(object aObject)
        {
            string sFilePath = m_aFilePicker.FilePath;

            string sWalletName;
            WalletManager aWalletManager = WalletManager.Singleton;
            if (m_fReplaceDefaultFile)
            {
                sWalletName = WalletManager.WalletDefaultName;
            }
            else
            {
                // import wallet with the file name
                sWalletName = Path.GetFileNameWithoutExtension(sFilePath);

                // name already in use?
                if (aWalletManager.FindWallet(sWalletName + WalletManager.WalletSuffix) != null)
                {
                    // generate a new unique name (will also refresh available and deleted wallets collection)
                    sWalletName = aWalletManager.GetUniqueWalletName(sWalletName);
                }
            }

            // copy selected file to app folder
            string sDestFilePath = Path.Combine(aWalletManager.WalletFilesPath, sWalletName) + WalletManager.WalletSuffix;
            try
            {
                // Overwrite is on. In replace mode this replaces the default wallet; otherwise the
                // name was made unique above. A failed copy is swallowed, so the lookup below
                // finds only a wallet that already had this name, or none.
                File.Copy(sFilePath, sDestFilePath, true);
                aWalletManager.RefreshWalletList();
            }
            catch
            {
                // ignore Copy error and let login fail below ...
            }

            // set it as last wallet so that it will be selected at next login
            // note: do not initialize since it might be given a wrong password
            WalletInfo aOpenWalletInfo = aWalletManager.FindWallet(sWalletName + WalletManager.WalletSuffix);
            if (aOpenWalletInfo is not null)
            {
                aWalletManager.SetLastWallet(aOpenWalletInfo);
            }
        }
    }
}
