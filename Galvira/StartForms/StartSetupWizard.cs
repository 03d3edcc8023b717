/*
 * Drives a wallet setup wizard whose panels all receive this object and share its state: the
 * wallet name, the password, the biometric choice and, once created, the WalletInfo. Panels 0 to 2
 * ask for the name, the password and its confirmation. Panel 3 is the biometric panel when the
 * device supports it and the finish panel otherwise, so OnWizardNext and _PanelCount must agree
 * with OnCreatePanel. The finish panel calls CreateWallet, and WizardOK records the new wallet as
 * the last one used.
 */
using System;
using Galvira.AppBase;
using Galvira.Biometric;
using Galvira.Forms;
using Galvira.Swat;

namespace Galvira.StartForms
{
    public class StartSetupWizard : FormWizard
    {
        private String m_sWalletName;
        private String m_sPassword;
        private Boolean m_fBiometricLogin;
        private WalletInfo m_aWallet;

        private WalletManager m_aWalletManager;

        public StartSetupWizard(WalletManager aWalletManger)
        {
            m_aWalletManager = aWalletManger;
            // The name starts as a unique default from the manager, and biometric login starts
            // enabled.
            m_sWalletName = aWalletManger.GetUniqueWalletDefaultName();
            m_fBiometricLogin = true;
        }
        
        public override string WizardTitle
        {
            get
            {
                return Txt.Get("StartSetupWizard_WizardTitle");
            }
        }

        public override void WizardCancel()
        {
            _Reset();
        }

        public override void WizardOK()
        {
            if (m_aWallet != null)
            {
                m_aWalletManager.SetLastWallet(m_aWallet);
            }
            _Reset();
        }

        protected override FormPanel OnCreatePanel(int nPanelNumber)
        {
            switch (nPanelNumber)
            {
                case 0: return new StartSetupWizardNamePanel();
                case 1: return new StartSetupWizardPasswordPanel();
                case 2: return new StartSetupWizardPasswordConfirmPanel();
                // Example: without biometric support _PanelCount is 4, so index 3 is the last
                // panel and shows the finish panel; case 4 is reached only with biometrics.
                case 3: if (TouchKey.HasBiometricAuthentication) { return new StartSetupWizardBiometricPanel(); } else { return new StartSetupWizardFinishPanel(); }
                case 4: return new StartSetupWizardFinishPanel();
            }
            
            return null;
        }
        
        public override Int32 OnWizardNext(Int32 nPanelNumber)
        {
            // Example: with 5 panels, panel 3 returns 4 and panel 4 returns -1, which ends the
            // sequence.
            if (nPanelNumber < (_PanelCount - 1))
            {   
                return ++nPanelNumber;
            }

            return -1;
        }

        public WalletManager Manager
        {
            get
            {
                return m_aWalletManager;
            }
        }

        public WalletInfo Wallet
        {
            get
            {
                return m_aWallet;
            }
            set
            {
                m_aWallet = value;
            }
        }

        public String WalletName
        {
            get
            {
                return m_sWalletName;
            }
            set 
            {
                m_sWalletName = value;
            }
        }
    
        public bool BiometricLogin
        {
            get
            {
                return m_fBiometricLogin;
            }
            set
            {
                m_fBiometricLogin = value;
            }
        }
            
        public void SetPassword(String sPassword)
        {
            m_sPassword = sPassword;
        }

        /// <summary>
        /// Returns null when the text matches the stored password and a localized mismatch message
        /// otherwise, which is the result form OnFormValidate expects.
        /// </summary>
        public String ConfirmPassword(String sPassword)
        {
            if (sPassword != m_sPassword)
            {
                return Txt.Get("StartBasePanel_PasswordMismatch");
            }

            return null;
        }

        public String CreateWallet()
        {
            // Example: a name without the wallet suffix gets it appended once; a name already
            // ending with it is kept as is.
            if (!m_sWalletName.EndsWith(WalletManager.WalletSuffix))
            {
                m_sWalletName += WalletManager.WalletSuffix;
            }

            // A null wallet means creation failed and yields an error message; full success
            // returns null.
            m_aWallet = m_aWalletManager.CreateWallet(m_sWalletName, m_sPassword);

            if (m_aWallet == null)
            {
                return Txt.Get("StartSetupPanel_FailCreateWallet");
            }

            String sError = null;

            // Touch ID is activated only when the device supports biometrics and the option stayed
            // on. A failure returns its message even though the wallet has already been created
            // and stored in m_aWallet.
            if (TouchKey.HasBiometricAuthentication && m_fBiometricLogin)
            {
                var aResult = m_aWallet.ActivateTouchID(m_sPassword);
                if (aResult != SubFileSystem.SubFileResult.OK)
                {
                    sError = m_aWallet.GetErrorMessage(aResult);
                }
            }

            return sError;
        }

        private Int32 _PanelCount
        {
            get
            {
                return (TouchKey.HasBiometricAuthentication ? 5 : 4);
            }
        }

        private void _Reset()
        {
            // Clears the name and password and restores the biometric default after OK or cancel.
            m_sWalletName = null;
            m_sPassword = null;
            m_fBiometricLogin = true;
        }
    }
}
