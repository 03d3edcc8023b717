/*
 * Form panel that turns biometric unlock for a wallet on or off after the user enters the wallet
 * password. OnFormFillIn decides the direction from whether the wallet can already open by touch
 * ID and picks the matching title and instruction. OnFormSubmit then activates or revokes with the
 * typed password, and closes the form only when no error message comes back.
 */
using System;
using Galvira.Biometric;
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
    public class StartBiometryPanel : FormPanelImpl
    {
        private FormComponent m_aHeader;
        private FormComponent m_aSmallText;
        private FormPasswordComponent m_aPasswordTextField;

        private string m_sWalletCaption;
        /// <summary>
        /// True when the panel activates and false when it revokes. OnFormFillIn sets it and submit
        /// reads it, so fill-in must run first.
        /// </summary>
        private bool m_fActivate = false;


        public StartBiometryPanel()
        {
            // Generic header caption, which is replaced by the wallet's name unless the wallet is
            // the default one.
            m_sWalletCaption = Txt.Get("StartBiometryPanel_Header");
        }
        
        
        protected override void OnFormCreate()
        {
            m_aHeader = AddHeader(m_sWalletCaption);
            m_aSmallText = AddSmallText(String.Empty);

            m_aPasswordTextField = AddPasswordComponent(null);
            m_aPasswordTextField.Hint = Txt.Get("StartBiometryPanel_PasswordHint");
            m_aPasswordTextField.Mandatory = true;
        }


        protected override void OnFormFillIn(object aObject)
        {
            WalletInfo aWalletInfo = (WalletInfo)aObject;
            if (aWalletInfo.WalletName != WalletManager.WalletDefaultName)
            {
                m_sWalletCaption = aWalletInfo.WalletName;
                m_aHeader.Label = m_sWalletCaption;
            }

            // A wallet that cannot yet open with touch ID is offered activation; any other wallet
            // is offered deactivation.
            m_fActivate = !aWalletInfo.CanOpenTouchID();

            string sTitle = m_fActivate ? Txt.Get("StartBiometryPanel_Activate") : Txt.Get("StartBiometryPanel_Deactivate");

            string sInstruction;
            string sBiometricName = TouchKey.BiometricName;
            // A platform-supplied biometric name is preferred and formatted into the text. Without
            // one, the text is chosen by biometric type, with generic wording for types other than
            // fingerprint and face.
            if (!String.IsNullOrEmpty(sBiometricName))
            {
                if (m_fActivate)
                {
                    sInstruction = Txt.Format("StartBiometryPanel_ActivateInstruction", sBiometricName);
                }
                else
                {
                    sInstruction = Txt.Format("StartBiometryPanel_DeactivateInstruction", sBiometricName);
                }
            }
            else
            {
                switch (TouchKey.BiometricType)
                {
                    case BiometricType.Fingerprint:
                        sInstruction = m_fActivate ? Txt.Get("StartBiometryPanel_ActivateFingerprintInstruction") : Txt.Get("StartBiometryPanel_DeactivateFingerprintInstruction");
                        break;
                    case BiometricType.FaceID:
                        sInstruction = m_fActivate ? Txt.Get("StartBiometryPanel_ActivateFaceInstruction") : Txt.Get("StartBiometryPanel_DeactivateFaceInstruction");
                        break;
                    default:
                        sInstruction = m_fActivate ? Txt.Get("StartBiometryPanel_ActivateBiometricInstruction") : Txt.Get("StartBiometryPanel_DeactivateBiometricInstruction");
                        break;
                }
            }

            FormTitle = sTitle;
            m_aSmallText.Text = sInstruction;
            // Clears any password left from an earlier fill-in.
            m_aPasswordTextField.Text = null;
        }
        
        
        protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
        {
            WalletInfo aWalletInfo = (WalletInfo)aObject;
            string sPassword = m_aPasswordTextField.Text;
            // The field is cleared before the call, so the password does not stay in the form even
            // when submission fails.
            m_aPasswordTextField.Text = null;

            var nSubmitError = m_fActivate ? aWalletInfo.ActivateTouchID(sPassword) : aWalletInfo.RevokeTouchID(sPassword);
            string sMessage = aWalletInfo.GetErrorMessage(nSubmitError);
            // A null message means success. Otherwise the alert is shown and the form stays open
            // for another try.
            if (sMessage != null)
            {
                ShowAlert(null, sMessage, null);
                return;
            }

            fnCloseForm();
        }
    }
}
