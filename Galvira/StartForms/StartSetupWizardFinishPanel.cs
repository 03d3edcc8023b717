/*
 * Shows the last wizard panel; submitting it creates the wallet through
 * StartSetupWizard.CreateWallet.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;

namespace Galvira.StartForms
{
    public class StartSetupWizardFinishPanel : FormPanelImpl
    {
        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartSetupWizardFinishPanel_Header"));
            AddSmallText(Txt.Get("StartSetupWizardFinishPanel_Text"));
        }

        protected override void OnFormFillIn(Object aObject)
        {            
        }

        protected override void OnFormSubmit(Object aObject, Boolean fAddObject, Action fnCloseForm)
        {
            StartSetupWizard aSetup = (StartSetupWizard)aObject;

            String sErr = aSetup.CreateWallet();
            // A non-null result is an error message: the alert shows it and the wizard stays open.
            // Only a null result closes it.
            if (sErr != null)
            {
                ShowAlert(aSetup.WalletName, sErr);
                return;
            }

            fnCloseForm();
        }
    }
}
