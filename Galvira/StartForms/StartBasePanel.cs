/*
 * Base panel for start panels that take a wallet name, a new password with a repeat entry, or
 * both. A subclass builds its form by calling AddNameFormComponents and/or
 * AddPasswordFormComponents. Any component it skips stays null, and each override checks for null
 * and skips the matching checks. Validation runs in stages: OnFormAcceptable compares only
 * lengths, OnFormValidate rejects invalid or existing names and mismatched or Bad passwords, and
 * OnFormSubmit rates the password again to submit, ask for confirmation, or stay. SubmitPassword
 * is the hook that subclasses override to do the real work.
 */
using System;
using Galvira.Forms;
using Galvira.SubFileSystem;
using Galvira.Swat;


namespace Galvira.StartForms
{
    /// <summary>Base panel for wallet input</summary>
    public abstract class StartBasePanel : FormPanelImpl
    {
        //----------------------------------------------------------------------
        // Data

        private WalletManager             m_aWalletManager;
        /// <summary>
        /// Set only by AddNameFormComponents; while it is null the panel has no name input, and the
        /// name fill-in and name validation are skipped.
        /// </summary>
        private FormTextComponent         m_aNameTextComp;
        /// <summary>
        /// Shows the advice text and status icon from the password rating, refreshed each time the
        /// first password changes.
        /// </summary>
        private FormStaticComponent       m_aPasswordStaticComp;
        /// <summary>
        /// Both password fields are set together by AddPasswordFormComponents, so either both are
        /// null or neither is.
        /// </summary>
        private FormPasswordComponent     m_aPasswordComp;
        private FormPasswordComponent     m_aRepeatPasswordComp;


        //----------------------------------------------------------------------
        // Construction / Destruction


        /// <summary>Constructor</summary>
        /// <param name="aWalletManager">Wallet manager</param>
        public StartBasePanel(WalletManager aWalletManager)
        {
            m_aWalletManager = aWalletManager;
        }


        //----------------------------------------------------------------------
        // FormPanelImpl: Implementation


        /// <summary>Wallet manager</summary>
        protected WalletManager WalletManager
        {
            get { return m_aWalletManager; }
        }


        /// <summary>Add standard name component</summary>
        protected FormTextComponent AddNameFormComponents()
        {
            this.AddHeader(Txt.Get("StartBasePanel_NameHeader"));
            this.AddSmallText(Txt.Get("StartBasePanel_NamePrompt"));

            m_aNameTextComp = this.AddTextComponent(null);

            // Name is required
            m_aNameTextComp.Mandatory = true;

            return m_aNameTextComp;
        }
        

        /// <summary>Add standard password components</summary>
        protected void AddPasswordFormComponents(string sHeader, bool fDefaultComponent = false)
        {
            this.AddHeader(sHeader);
            this.AddSmallText(WalletManager.WalletPasswordCreatePrompt);

            // Starts empty; the _UpdatePasswordRating call below fills it before the user types
            // anything.
            m_aPasswordStaticComp = this.AddStaticComponent(string.Empty, string.Empty);

            m_aPasswordComp = this.AddPasswordComponent(null);
            m_aPasswordComp.Hint = Txt.Get("StartBasePanel_PasswordHint");
            m_aPasswordComp.Mandatory = true;
            m_aPasswordComp.MinLength = WalletManager.WalletPasswordMinLength;
            // Only the first password field is rated on each change; the repeat field is compared
            // only during validation.
            m_aPasswordComp.TextChanged += PasswordComp_TextChanged;

            m_aRepeatPasswordComp = this.AddPasswordComponent(null);
            m_aRepeatPasswordComp.Hint = Txt.Get("StartBasePanel_RepeatPasswordHint");
            m_aRepeatPasswordComp.Mandatory = true;
            m_aRepeatPasswordComp.MinLength = WalletManager.WalletPasswordMinLength;

            this.AddSmallText(Txt.Get("StartBasePanel_SecurityAdvise"));

            // Called with null so the rating display shows its starting state; it must come after
            // the static component is created.
            this._UpdatePasswordRating(null);

            // Set as default for focus
            if (fDefaultComponent)
            {
                this.SetDefaultComponent(m_aPasswordComp);
            }
        }


        /// <summary>Wallet name</summary>
        protected string WalletName
        {
            // Reading or writing this throws if AddNameFormComponents was not called, because the
            // component is then null.
            get { return m_aNameTextComp.Text; }
            set { m_aNameTextComp.Text = value; }
        }


        /// <summary>Wallet password</summary>
        protected string Password
        {
            get { return m_aPasswordComp.Text; }
            set
            {
                m_aPasswordComp.Text = value;
            }
        }


        protected override void OnFormFillIn(object aObject)
        {
            if (m_aNameTextComp != null)
            {
                WalletInfo aWalletInfo = aObject as WalletInfo;
                if (aWalletInfo != null)
                {
                    m_aNameTextComp.Text = aWalletInfo.WalletName;
                }
            }

        } // OnFormFillIn()


        protected override bool OnFormAcceptable()
        {
            bool fAcceptable = true;

            if (m_aPasswordComp != null && m_aRepeatPasswordComp != null)
            {
                int nMinPasswordLen = WalletManager.WalletPasswordMinLength;
                int nPasswordLen = m_aPasswordComp.TextLength;
                int nRepeatPasswordLen = m_aRepeatPasswordComp.TextLength;

                // Only lengths are compared here, so the form can become acceptable while the two
                // entries still differ. For example, with a minimum of 8, two 10-character entries
                // pass even if their text differs; the exact comparison is left to OnFormValidate.
                fAcceptable = (nPasswordLen >= nMinPasswordLen) && (nPasswordLen == nRepeatPasswordLen);
            }

            return fAcceptable && base.OnFormAcceptable();
        }


        protected override string OnFormValidate(object aObject)
        {
            // Base validation runs first and its error wins, so the checks below only run when it
            // passes.
            string sError = base.OnFormValidate(aObject);

            if (sError != null)
            {
                return sError;
            }

            if (m_aNameTextComp != null)
            {
                string sWalletName = m_aNameTextComp.Text;

                if (!WalletManager.IsValidWalletName(sWalletName))
                {
                    m_aNameTextComp.Select();
                    return Txt.Get("StartBasePanel_InvalidFilenameChar");
                }

                // Wallets are looked up with the suffix appended, so a typed name "Main" is
                // searched as "Main" plus WalletManager.WalletSuffix.
                if (m_aWalletManager.FindWallet(sWalletName + WalletManager.WalletSuffix) != null)
                {
                    m_aNameTextComp.Select();
                    return Txt.Get("StartBasePanel_FileExists");
                }
            }

            if (m_aPasswordComp != null && m_aRepeatPasswordComp != null)
            {
                string sPassword = m_aPasswordComp.Text;
                string sRepeatPassword = m_aRepeatPasswordComp.Text;

                if (sPassword != sRepeatPassword)
                {
                    // Both fields are cleared and focus returns to the first one, so the user must
                    // enter the pair again.
                    m_aPasswordComp.Text = null;
                    m_aRepeatPasswordComp.Text = null;
                    m_aPasswordComp.Select();
                    return Txt.Get("StartBasePanel_PasswordMismatch");
                }

                string sAdvise;
                // Only a Bad rating blocks validation; Acceptable passes here and is confirmed
                // with the user in OnFormSubmit. sError is reused to receive the rating message.
                WalletPasswordRating aRating = WalletManager.GetPasswordRating(sPassword, out sAdvise, out sError);

                if (aRating == WalletPasswordRating.Bad)
                {
                    m_aPasswordComp.Text = null;
                    m_aRepeatPasswordComp.Text = null;
                    m_aPasswordComp.Select();
                    return sError;
                }
            }

            return null;
        }


        /// <summary>
        /// Panels without password components close at once. Otherwise the password is rated again:
        /// Good submits directly, Acceptable asks for confirmation with the rating message and
        /// submits only if the user accepts, and Bad shows the message and leaves the form open.
        /// </summary>
        protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
        {
            // If no password component exists
            if (this.m_aPasswordComp == null)
            {
                // Close the form
                fnCloseForm();

                return;
            }

            string sPassword = m_aPasswordComp.Text;

            // Deselect before doing the message
            m_aPasswordComp.Select();

            string sError;
            string sAdvise;
            WalletPasswordRating aRating = WalletManager.GetPasswordRating(sPassword, out sAdvise, out sError);

            // If rating is in-between show a confirmation panel
            switch (aRating)
            {
                case WalletPasswordRating.Good:
                {
                    // Proceed with password
                    this.SubmitPassword(aObject, fnCloseForm);
                    break;
                }

                case WalletPasswordRating.Acceptable:
                {
                    // Show confirmation alert
                    this.ShowConfirm(Txt.Get("StartBasePanel_SecurityTitle"), sError, () =>
                        {
                            // Proceed with password
                            this.SubmitPassword(aObject, fnCloseForm);
                        }, null);

                    break;
                }

                case WalletPasswordRating.Bad:
                {
                    // Show an alert and wait for user to click the OK button
                    this.ShowInfo(Txt.Get("StartBasePanel_SecurityTitle"), sError, null);

                    // Stay on this form
                    break;
                }
            }

        } // OnFormSubmit()


        /// <summary>Submit the form for processing</summary>
        protected virtual void SubmitPassword(object aObject, Action fnSubmit)
        {
            // By default this only closes the form through the callback; overrides do their own
            // work and decide when, or whether, to call it.
            fnSubmit();
        }


        //----------------------------------------------------------------------
        // Support functions


        /// <summary>Update the password rating text</summary>
        /// <param name="sPassword">Password text</param>
        private void _UpdatePasswordRating(string sPassword)
        {
            string sAdvise;
            string sError;
            WalletPasswordRating aRating = WalletManager.GetPasswordRating(sPassword, out sAdvise, out sError);

            // The advice text is shown for every rating, and the switch below maps Bad, Acceptable
            // and Good to the fail, info and success icons.
            m_aPasswordStaticComp.Text = sAdvise;

            switch (aRating)
            {
                case WalletPasswordRating.Bad:
                {
                    m_aPasswordStaticComp.IconName = "status_fail";
                    break;
                }

                case WalletPasswordRating.Acceptable:
                {
                    m_aPasswordStaticComp.IconName = "status_info";
                    break;
                }

                case WalletPasswordRating.Good:
                {
                    m_aPasswordStaticComp.IconName = "status_success";
                    break;
                }
            }
        } // _UpdatePasswordRating()


        /// <summary>Event callback register by password component</summary>
        private void PasswordComp_TextChanged(object sender, EventArgs e)
        {
            // Update the password rating
            _UpdatePasswordRating(m_aPasswordComp.Text);
        }

    }
}
