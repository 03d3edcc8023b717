/*
 * Lets the user change an existing wallet's password, proving the current one either by typing it
 * or through Face ID or Touch ID. OnFormCreate adds a header, a hint, a hidden biometric switch
 * and an old password field ahead of the base class's new password fields. OnFormFillIn shows the
 * switch and turns it on only when the wallet can be opened biometrically. After the base class
 * validates and rates the new password, SubmitPassword follows the switch to one of two change
 * paths. No name component is added, so the base class skips its name checks.
 */
using System;
using Galvira.Biometric;
using Galvira.Forms;
using Galvira.SubFileSystem;
using Galvira.Swat;


namespace Galvira.StartForms
{
    /// <summary>Wallet change password panel</summary>
    public class StartChangePasswordPanel : StartBasePanel
    {
        //----------------------------------------------------------------------
        // Data

        private FormCheckBoxComponent       m_aTouchIDSwitch;
        private FormComponent               m_aWalletNameHeaderComp;
        private FormComponent               m_aPasswordHint;
        private FormPasswordComponent       m_aOldPasswordComp;
        /// <summary>
        /// Title for the result messages; it starts as the generic header text and becomes the
        /// wallet's name unless that is the default name.
        /// </summary>
        private string                      m_sWalletCaption;


        //----------------------------------------------------------------------
        // Construction / Destruction

        
        /// <summary>Constructor</summary>
        /// <param name="aWalletManager">Wallet manager</param>
        public StartChangePasswordPanel(WalletManager aWalletManager) : base(aWalletManager)
        {
            m_sWalletCaption = Txt.Get("StartChangePasswordPanel_Header");
        }


        //----------------------------------------------------------------------
        // FormPanel: Implementation


        protected override void OnFormCreate()
        {
            this.FormTitle = Txt.Get("StartChangePasswordPanel_FormTitle");

            m_aWalletNameHeaderComp = this.AddHeader(m_sWalletCaption);
            m_aPasswordHint = this.AddSmallText(Txt.Get("StartChangePasswordPanel_OpenWithPasswordHint"));

            string sFaceOrTouchIDHint;
            if (TouchKey.BiometricType == BiometricType.FaceID) 
            {
                sFaceOrTouchIDHint = Txt.Get("StartChangePasswordPanel_FaceIDSwitchLabel");
            }
            else
            {
                sFaceOrTouchIDHint = Txt.Get("StartChangePasswordPanel_TouchIDSwitchLabel");
            }

            // Hidden until OnFormFillIn finds that the wallet can be opened biometrically.
            m_aTouchIDSwitch = this.AddCheckBoxComponent(null, sFaceOrTouchIDHint);
            m_aTouchIDSwitch.Visible = false;
            m_aOldPasswordComp = this.AddPasswordComponent(null);
            m_aOldPasswordComp.Hint = Txt.Get("StartChangePasswordPanel_OldPasswordHint");
            m_aOldPasswordComp.TrimInput = false; // we need to entire password as old password, even if it includes spaces before/after
            this.AddPasswordFormComponents(Txt.Get("StartChangePasswordPanel_PasswordHeader"));
            // Focus goes to the old password field, which comes before the new password fields.
            this.SetDefaultComponent(m_aOldPasswordComp);

            // Toggling the switch either clears and hides the old password field or shows it
            // again.
            m_aTouchIDSwitch.CheckedChanged += (s, e) =>
            {
                _UpdateOldPasswordTextField();
            };

        } // OnFormCreate()


        /// <summary>Fill in the form's input</summary>
        protected override void OnFormFillIn(object aObject)
        {
            // Direct cast: any object other than a WalletInfo throws here.
            WalletInfo aWalletInfo = (WalletInfo)aObject;

            if (aWalletInfo.WalletName != WalletManager.WalletDefaultName)
            {
                m_sWalletCaption = aWalletInfo.WalletName;
                m_aWalletNameHeaderComp.Label = m_sWalletCaption;
            }

            // Check if TouchID can be used
            bool fCanUseTouchID = aWalletInfo.CanOpenTouchID();

            // Set Touch ID's switch
            m_aTouchIDSwitch.Checked = fCanUseTouchID;

            // Update displayed old password
            this._UpdateOldPasswordTextField();

            // When biometrics are not usable, the switch stays hidden and off, so the old password
            // field stays visible and the hint keeps the typed-password text.
            if (fCanUseTouchID)
            {
                string sPasscodeHint;
                if(TouchKey.BiometricType == BiometricType.FaceID) 
                {
                    sPasscodeHint = Txt.Get("StartChangePasswordPanel_OpenWithFaceIDHint");
                }
                else
                {
                    sPasscodeHint = Txt.Get("StartChangePasswordPanel_OpenWithTouchIDHint");
                }
                
                m_aPasswordHint.Label = sPasscodeHint;
                m_aTouchIDSwitch.Visible = true;
            }

            // Call the base class
            base.OnFormFillIn(aObject);

        } // OnFormFillIn()


        /// <summary>Second phase to check password</summary>
        protected override void SubmitPassword(object aObject, Action fnSubmit)
        {
            // By this point the base class has already validated and rated the new password.
            WalletInfo aWalletInfo = (WalletInfo)aObject;
            string sOldPassword = m_aOldPasswordComp.Text;
            string sNewPassword = this.Password;

            if (m_aTouchIDSwitch.Checked)
            {
                this._ChangePasswordByTouchID(aWalletInfo, sNewPassword, fnSubmit);
            }
            else
            {
                this._ChangePasswordByTextField(aWalletInfo, sOldPassword, sNewPassword, fnSubmit);
            }

        } // SubmitPassword()


        private void _ChangePasswordByTextField(WalletInfo aWalletInfo, string sOldPassword, string sNewPassword, Action fnSubmit)
        {
            // Null becomes empty so Open always gets a string; the field keeps leading and
            // trailing spaces because trimming is turned off when it is created.
            sOldPassword = sOldPassword ?? string.Empty;

            // Open with the old password and create a new crypto key from the new password
            SubFileResult aResult = aWalletInfo.Open(sOldPassword);

            // If the wallet fails to open, the form stays open with focus on the old password, and
            // fnSubmit is not called.
            if (aResult != SubFileResult.OK)
            {
                m_aOldPasswordComp.Select();

                string sError = aWalletInfo.GetErrorMessage(aResult);
                this.ShowAlert(m_sWalletCaption, sError, null);

                return;
            }

            // Renew the crypto key and close
            bool fSuccessChangePassword = aWalletInfo.ChangePasswordAndClose(sNewPassword);

            this._ConfirmPasswordCompletion(fnSubmit, aWalletInfo, fSuccessChangePassword);
        }


        private void _ConfirmPasswordCompletion(Action fnSubmit, WalletInfo aWalletInfo, bool fSuccessChangePassword)
        {
            // Close runs for both outcomes and for both change paths; in either case the form
            // closes once the user dismisses the message.
            aWalletInfo.Close();

            if (fSuccessChangePassword)
            {
                this.ShowInfo(m_sWalletCaption, Txt.Get("StartChangePasswordPanel_SuccessChangePassword"), () =>
                {
                    // Close the form
                    fnSubmit();
                });
            }
            else
            {
                this.ShowAlert(m_sWalletCaption, Txt.Get("StartChangePasswordPanel_FailChangePassword"), () =>
                {
                    // Close the form
                    fnSubmit();
                });
            }
        }


        /// <summary>Change password using the TouchID/FaceID service</summary>
        private void _ChangePasswordByTouchID(WalletInfo aWalletInfo, string sNewPassword, Action fnSubmit)
        {
            // The success callback always reports true and passes the original aWalletInfo to the
            // completion step. On error, only an alert without a title is shown, the form stays
            // open, and this code does not close the wallet.
            aWalletInfo.ChangePasswordByTouchID(sNewPassword, (aChangedWalletInfo) => 
            {
                this._ConfirmPasswordCompletion(fnSubmit, aWalletInfo, true);

            }, (sErrorMessage) =>
            {
                this.ShowAlert(null, sErrorMessage, null);
            });
        }

        
        /// <summary>Update the GUI of the old password text field based on whether TouchID/FaceID service is used or not</summary>
        private void _UpdateOldPasswordTextField()
        {
            // With the switch on, the old password is cleared as well as hidden, so no typed text
            // is kept; turning the switch off again shows an empty field.
            if (m_aTouchIDSwitch.Checked)
            {
                m_aOldPasswordComp.Text = string.Empty;
                m_aOldPasswordComp.Enabled = false;
                m_aOldPasswordComp.Visible = false;
            }
            else
            {
                m_aOldPasswordComp.Enabled = true;
                m_aOldPasswordComp.Visible = true;
            }
        }
    }
}
