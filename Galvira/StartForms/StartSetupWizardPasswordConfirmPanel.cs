/*
 * Asks for the password a second time and compares it with the one stored in StartSetupWizard. The
 * field is emptied each time the panel is filled in. Next stays unavailable until the entry
 * reaches the wallet minimum length. Validation returns the wizard's mismatch message or null.
 */
using Galvira.Forms;
using Galvira.Swat;

namespace Galvira.StartForms
{
    public class StartSetupWizardPasswordConfirmPanel : FormPanelImpl
    {
        private FormPasswordComponent m_aPasswordComp;

        public override FormWizardButton FormWizardRightButton
        {
            get
            {
                return FormWizardButton.Next;
            }
        }

        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartSetupWizardPasswordConfirmPanel_Header"));
            AddSmallText(Txt.Get("StartSetupWizardPasswordConfirmPanel_SmallText"));

            m_aPasswordComp = AddPasswordComponent(null);
            m_aPasswordComp.Hint = Txt.Get("StartSetupWizardPasswordConfirmPanel_RepeatPasswordHint");
            m_aPasswordComp.Mandatory = true;
        }

        protected override bool OnFormAcceptable()
        {
            return (m_aPasswordComp.TextLength >= m_aPasswordComp.MinLength);
        }

        protected override void OnFormFillIn(object aObject)
        {
            StartSetupWizard aSetup = (StartSetupWizard)aObject;

            m_aPasswordComp.MinLength = WalletManager.WalletPasswordMinLength;
            m_aPasswordComp.Text = string.Empty;
        }

        protected override string OnFormValidate(object aObject)
        {
            string sConfirm = m_aPasswordComp.Text;

            // The field is cleared and refocused before the comparison, so after a mismatch the
            // user retypes into an empty field.
            m_aPasswordComp.Text = null;
            m_aPasswordComp.Select();

            return ((StartSetupWizard)aObject).ConfirmPassword(sConfirm);
        }
    }
}
