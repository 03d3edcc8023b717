/*
 * Shows the wizard panel that asks whether to unlock the new wallet with biometrics. The switch
 * label names face or touch recognition depending on the device. The switch is filled from
 * StartSetupWizard.BiometricLogin when the panel is shown and written back to it when the panel is
 * read out.
 */
using System;
using Galvira.AppBase;
using Galvira.Biometric;
using Galvira.Forms;

namespace Galvira.StartForms
{
    public class StartSetupWizardBiometricPanel : FormPanelImpl
    {
        private FormCheckBoxComponent m_aTouchIDSwitch;

        public override FormWizardButton FormWizardRightButton
        {
            get
            {
                return FormWizardButton.Next;
            }
        }

        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartSetupWizardBiometricPanel_Header"));
            AddSmallText(Txt.Get("StartSetupWizardBiometricPanel_SmallText"));

            String aLabel;

            // Any biometric type other than face recognition gets the touch label.
            if (TouchKey.BiometricType == BiometricType.FaceID)
            {
                aLabel = Txt.Get("StartSetupWizardBiometricPanel_FaceSwitchLabel");
            }
            else
            {
                aLabel = Txt.Get("StartSetupWizardBiometricPanel_TouchSwitchLabel");
            }

            m_aTouchIDSwitch = AddCheckBoxComponent(null, aLabel); 

            AddSmallText(Txt.Get("StartSetupWizardBiometricPanel_Disclaimer"));
        }

        protected override void OnFormFillIn(object aObject)
        {
            StartSetupWizard aSetup = (StartSetupWizard)aObject;

            m_aTouchIDSwitch.Checked = aSetup.BiometricLogin;
        }

        protected override void OnFormReadOut(object aObject)
        {
            StartSetupWizard aSetup = (StartSetupWizard)aObject;

            aSetup.BiometricLogin = m_aTouchIDSwitch.Checked;
        }
    }
}
