/*
 * Confirmation panel for deleting a wallet. It shows the wallet name read-only and, when the
 * wallet manager allows it, a checkbox to also delete the cloud copy; submitting calls
 * DeleteWallet and closes the form.
 */
using System;
using Galvira.Forms;

using Galvira.Swat;


namespace Galvira.StartForms
{
    public class StartDeletePanel : FormPanelImpl
    {
        private FormTextComponent m_aWalletNameTextBox;
        private FormCheckBoxComponent m_aDeleteCloudCheckBox;


        public StartDeletePanel()
        {
            FormTitle = Txt.Get("StartDeletePanel_FormTitle");
        }


        public override string FormSubmitButtonText
        {
            get { return Txt.Get("StartDeletePanel_Delete"); }
        }


        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartDeletePanel_Heading"));
            AddSmallText(Txt.Get("StartDeletePanel_ConfirmDelete"));

            m_aWalletNameTextBox = AddTextComponent(Txt.Get("StartDeletePanel_WalletNameLabel"));
            // The name is for display only; the user cannot edit which wallet gets deleted.
            m_aWalletNameTextBox.Enabled = false;
            m_aDeleteCloudCheckBox = AddCheckBoxComponent(null, Txt.Get("StartDeletePanel_DeleteCloudCheckBox"));
        }


        protected override void OnFormFillIn(object aObject)
        {
            WalletInfo aWalletInfo = (WalletInfo)aObject;

            m_aWalletNameTextBox.Text = aWalletInfo.WalletName;
            // Visibility is recomputed for the given wallet on each fill-in.
            m_aDeleteCloudCheckBox.Visible = WalletManager.Singleton.CanDeleteWalletFromCloud(aWalletInfo);
        }


        protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
        {
            WalletInfo aWalletInfo = (WalletInfo)aObject;

            // The device flag follows the wallet's IsAvailable value.
            bool fDeleteDevice = aWalletInfo.IsAvailable;
            // A hidden checkbox never requests cloud deletion, even if it was checked before it
            // was hidden.
            bool fDeleteCloud = m_aDeleteCloudCheckBox.Visible && m_aDeleteCloudCheckBox.Checked;
            WalletManager.Singleton.DeleteWallet(aWalletInfo, fDeleteDevice, fDeleteCloud);

            fnCloseForm();
        }
    }
}
