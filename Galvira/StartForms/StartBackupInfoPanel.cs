/*
 * Lets the user pick one of a wallet's backup files and restore it, or delete backups from the
 * list. OnFormFillIn receives a WalletInfo, shows its name and calls _RefreshBackupList, which
 * asks the shared WalletManager for the backups and then either shows a warning or fills the list
 * box. The submit button is acceptable only while a backup is selected. Submitting asks for
 * confirmation with the backup date and then calls _RestoreBackup. Deleting a row also asks for
 * confirmation, and both answers rebuild the list from the manager.
 */
using System;
using System.IO;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;

namespace Galvira.StartForms
{
    public class StartBackupInfoPanel : FormPanelImpl
    {
        private WalletManager m_aWalletManager;
        private FormTextComponent m_aWalletNameTextComp;
        private FormStaticComponent m_aNoBackupWarning;
        private FormListBoxComponent m_aWalletBackListBox;

        public StartBackupInfoPanel()
        {
            m_aWalletManager = WalletManager.Singleton;

            FormTitle = Txt.Get("StartBackupInfoPanel_FormTitle");
        }

        public override string FormSubmitButtonText
        {
            get
            {
                return Txt.Get("StartBackupInfoPanel_RestoreButton");
            }
        }

        protected override void OnFormCreate()
        {
            AddSmallText(Txt.Get("StartBackupInfoPanel_FormDescription"));

            m_aWalletNameTextComp = AddTextComponent(Txt.Get("StartBackupInfoPanel_WalletLabel"));
            m_aWalletNameTextComp.Enabled = false;

            m_aNoBackupWarning = AddStaticComponent(null, Txt.Get("StartBackupInfoPanel_NoBackupWarning"));
            m_aNoBackupWarning.IconName = "status_warn";
            m_aNoBackupWarning.TextSize = FormTextSize.Small;

            m_aWalletBackListBox = AddListBoxComponent(Txt.Get("StartBackupInfoPanel_BackupFilesLabel"));
            m_aWalletBackListBox.RemoveItemText = Txt.Get("StartBackupInfoPanel_RemoveBackupText");
            // Deletion lets rows be removed from the list. Deselection lets the user clear the
            // selection, which makes OnFormAcceptable return false.
            m_aWalletBackListBox.Flags = FormSelectorComponentFlags.WithDeletion | FormSelectorComponentFlags.AllowDeselect;
            m_aWalletBackListBox.MaxVisibleItems = 3;

            m_aWalletBackListBox.ItemRemoved += WalletBackListBox_ItemRemoved;
        }

        protected override void OnFormFillIn(object aObject)
        {
            WalletInfo aWalletInfo = (WalletInfo)aObject;
            m_aWalletNameTextComp.Text = aWalletInfo.WalletName;

            _RefreshBackupList(aWalletInfo);
        }

        protected override bool OnFormAcceptable()
        {
            // Keeps the restore button usable only while the selected row carries a
            // WalletBackupInfo.
            return (_GetSelectedBackupInfo() != null);
        }

        protected override void OnFormSubmit(Object aObject, bool fAddObject, Action fnCloseForm)
        {
            WalletBackupInfo aBackupInfo = _GetSelectedBackupInfo();

            if (aBackupInfo != null)
            {
                WalletInfo aWalletInfo = (WalletInfo)aObject;

                // The restore runs only inside the confirmation callback, so declining leaves the
                // wallet and the form untouched.
                ShowConfirm(aWalletInfo.WalletName, Txt.Format("StartBackupInfoPanel_ConfirmRestore", aBackupInfo.Date),
                    () => {
                        _RestoreBackup(aWalletInfo, aBackupInfo, fnCloseForm);
                    });
            }
        }

        private void WalletBackListBox_ItemRemoved(object sender, FormSelectorIndexEventArgs e)
        {
            FormSelectorItem aSelItem = e.Item as FormSelectorItem;

            WalletBackupInfo aBackup = aSelItem?.Object as WalletBackupInfo;

            // Both outcomes rebuild the list from the manager, so after a cancel the list again
            // shows every backup the manager reports.
            ShowConfirm(aSelItem.PrimaryText, Txt.Get("StartBackupInfoPanel_ConfirmDeleteBackup"),
                () => {
                    m_aWalletManager.DeleteBackup(aBackup);
                    _RefreshBackupList((WalletInfo)FormObject);
                },
                () => {
                    _RefreshBackupList((WalletInfo)FormObject);
                }
            );
        }

        private void _RefreshBackupList(WalletInfo aWalletInfo)
        {
            WalletBackupInfo[] aBackupInfoList = m_aWalletManager.GetBackupInfoList(aWalletInfo);

            // With no backups the warning replaces the list and the items are emptied, so no
            // earlier selection survives.
            if (aBackupInfoList.Length == 0)
            {
                m_aNoBackupWarning.Visible = true;
                m_aWalletBackListBox.Visible = false;
                m_aWalletBackListBox.Items = new FormSelectorItem[0];
                return;
            }

            m_aNoBackupWarning.Visible = false;
            m_aWalletBackListBox.Visible = true;

            var aBackupItems = new System.Collections.Generic.List<IFormSelectorItem>();

            foreach (var aBackupInfo in aBackupInfoList)
            {
                FormSelectorItem aItem = new FormSelectorItem(aBackupInfo, aBackupInfo.ToString(),
                    Path.GetFileName(aBackupInfo.BackupFilePath), null, null,
                    FormSelectorItemFlags.Bold | FormSelectorItemFlags.Default);

                aBackupItems.Add(aItem);
            }

            m_aWalletBackListBox.Items = aBackupItems.ToArray();
            // The first backup is preselected, so the form is acceptable right after filling in
            // whenever at least one backup exists.
            m_aWalletBackListBox.SelectedIndex = 0;
        }

        private void _RestoreBackup(WalletInfo aWalletInfo, WalletBackupInfo aBackupFileInfo, Action fnOnClose)
        {
            // fnOnClose is passed to both the success info and the failure alert, so the form
            // closes after either message; a failure is logged first.
            try
            {
                m_aWalletManager.RestoreWalletFromBackup(aWalletInfo, aBackupFileInfo);

                ShowInfo(aWalletInfo.WalletName, Txt.Get("StartBackupInfoPanel_RestoreSuccess"), fnOnClose);
            }
            catch (Exception e)
            {
                App.Singleton.Logging.Exception(e, "_RestoreBackup");

                ShowAlert(aWalletInfo.WalletName, Txt.Get("StartBackupInfoPanel_RestoreBackupException"), fnOnClose);
            }
        }

        private WalletBackupInfo _GetSelectedBackupInfo()
        {
            // With no selection the ?. operator makes the returned backup null.
            FormSelectorItem aSelItem = (FormSelectorItem)m_aWalletBackListBox.SelectedItem;

            return (WalletBackupInfo)aSelItem?.Object;
        }
    }
}
