/*
 * Setup wizard page where the user picks the wallet password. Each text change rates the password
 * again through WalletManager and updates a rating label and icon, and Next stays disabled until
 * the minimum length is reached. Validation rejects a Bad rating and clears the field. Submit
 * stores the password on the StartSetupWizard, and asks for confirmation first when the rating is
 * only Acceptable.
 */
using System;
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
    public class StartSetupWizardPasswordPanel : FormPanelImpl
    {
        public override FormWizardButton FormWizardRightButton
        {
            get { return FormWizardButton.Next; }  // this is a dynamic button, but next shows better in the center of the wizard pages
        }

        private FormComponent m_aCreatePromptText;
        /// <summary>
        /// Shows the current rating text and status icon, which _UpdatePasswordRating sets.
        /// </summary>
        private FormStaticComponent m_aPasswordStaticComp;
        private FormPasswordComponent m_aPasswordComp;


        protected override void OnFormCreate()
        {
            AddHeader(Txt.Get("StartSetupWizardPasswordPanel_PasswordHeader"));
            m_aCreatePromptText = AddSmallText(String.Empty);
            
            m_aPasswordStaticComp = AddStaticComponent(String.Empty, String.Empty);
            
            m_aPasswordComp = AddPasswordComponent(null);
            m_aPasswordComp.Hint = Txt.Get("StartSetupWizardPasswordPanel_PasswordHint");
            m_aPasswordComp.Mandatory = true;
            // Every edit refreshes the rating label live.
            m_aPasswordComp.TextChanged += PasswordComp_TextChanged;
                        
            AddSmallText(Txt.Get("StartSetupWizardPasswordPanel_SecurityAdvise"));
        }

        /// <summary>
        /// Next is enabled only at or above MinLength, which OnFormFillIn sets. For example, with a
        /// minimum of 8, seven characters keep Next disabled.
        /// </summary>
        protected override bool OnFormAcceptable()
        {
            // overrides next button enabled state
            return m_aPasswordComp.TextLength >= m_aPasswordComp.MinLength;
        }

        protected override void OnFormFillIn(object aObject)
        {
            // The prompt and minimum length come from WalletManager. Each fill-in empties the
            // field and resets the rating display for a null password.
            m_aCreatePromptText.Label = WalletManager.WalletPasswordCreatePrompt;
            m_aPasswordComp.MinLength = WalletManager.WalletPasswordMinLength;
            m_aPasswordComp.Text = String.Empty;

            _UpdatePasswordRating(null);
        }

        protected override string OnFormValidate(object aObject)
        {
            StartSetupWizard aSetupWizard = (StartSetupWizard)aObject;

            // check for simple passwords
            if (WalletManager.GetPasswordRating(m_aPasswordComp.Text, out _, out string sSecurityError) == WalletPasswordRating.Bad)
            {
                // A Bad password is cleared and the field gets focus again. The rating's error
                // text becomes the validation message.
                m_aPasswordComp.Text = null;
                m_aPasswordComp.Select();
                return sSecurityError;
            }

            return null;
        }

        protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
        {
            StartSetupWizard aSetupWizard = (StartSetupWizard)aObject;
            string sPassword = m_aPasswordComp.Text;
            m_aPasswordComp.Select();

            // check for simple passwords
            WalletPasswordRating nRating = WalletManager.GetPasswordRating(sPassword, out _, out string sSecurityQuestion);
            // A Good rating submits at once. An Acceptable rating submits only when the user
            // confirms, and declining does nothing. A Bad rating only informs and never submits.
            switch (nRating)
            {
                case WalletPasswordRating.Good:
                    _SubmitPassword(aSetupWizard, fnCloseForm);
                    break;

                case WalletPasswordRating.Acceptable:
                    this.ShowConfirm(Txt.Get("StartSetupWizardPasswordPanel_SecurityTitle"), sSecurityQuestion,
                        () =>
                        {
                            _SubmitPassword(aSetupWizard, fnCloseForm);
                        }, null);
                    break;

                case WalletPasswordRating.Bad:
                    this.ShowInfo(Txt.Get("StartSetupWizardPasswordPanel_SecurityTitle"), sSecurityQuestion, null);
                    break;
            }
        }

        private void PasswordComp_TextChanged(object sender, EventArgs e)
        {
            _UpdatePasswordRating(m_aPasswordComp.Text);
        }

        /// <summary>
        /// Stores the field's current text on the wizard, then advances by invoking the close
        /// callback if one was given.
        /// </summary>
        private void _SubmitPassword(StartSetupWizard aSetupWizard, Action fnSubmit)
        {
            aSetupWizard.SetPassword(m_aPasswordComp.Text);
            fnSubmit?.Invoke();
        }

        private void _UpdatePasswordRating(string sPassword)
        {
            StartSetupWizard aSetupWizard = (StartSetupWizard)FormObject;
            // Only the rating text is used here; the security question output is discarded.
            WalletPasswordRating nRating = WalletManager.GetPasswordRating(sPassword, out string sSecurityRating, out string _);

            // update rating label and icon
            m_aPasswordStaticComp.Text = sSecurityRating;
            // Maps the three ratings to the fail, info and success icons.
            switch (nRating)
            {
                case WalletPasswordRating.Bad:
                    m_aPasswordStaticComp.IconName = "status_fail";
                    break;

                case WalletPasswordRating.Acceptable:
                    m_aPasswordStaticComp.IconName = "status_info";
                    break;

                case WalletPasswordRating.Good:
                    m_aPasswordStaticComp.IconName = "status_success";
                    break;
            }
        }
    }
}
