using System;

namespace Galvira.Forms
{
    /// <summary>
    /// The base class for a form component that the user enters a text value into.
    /// </summary>
    public abstract class FormTextComponent : FormTextBaseComponent
    {
        /// <summary>
        /// Construct the object and assign it to the form it's created in.
        /// </summary>
        public FormTextComponent(FormPanelImpl aPanel)
            : base(aPanel)
        {
        }

        /// <summary>
        /// Override to remove spaces from the input when Squeeze is set, then trim it.
        /// </summary>
        public override string TrimText(string sText)
        {
            // Only the space character is removed; tabs and other whitespace are left for the base
            // trim at the ends. Example: " a b\t" becomes "ab", while "a\tb" stays "a\tb".
            if (m_fSqueeze && sText != null)
            {
                // The squeezed result is never stored; it is recomputed on each read of Text.
                sText = sText.Replace(" ", "");
            }
            return base.TrimText(sText);
        }

        /// <summary>
        /// The characters that the user is allowed to enter into the component. Input with other characters fails validation.
        /// </summary>
        public string Charset
        {
            get
            {
                return m_sCharset;
            }
            set
            {
                if (value != m_sCharset)
                {
                    m_sCharset = value;
                    OnCharsetChanged(EventArgs.Empty);
                    // Changing the allowed set can make the current input valid or invalid, so the
                    // form is validated again.
                    Form.FormRevalidateComponents();
                }
            }
        }
        /// <summary>
        /// Null means any character is allowed; an empty string, by contrast, rejects every
        /// character.
        /// </summary>
        private string m_sCharset;

        /// <summary>
        /// Event raised when the value of Charset changes.
        /// </summary>
        public event EventHandler CharsetChanged;
        /// <summary>
        /// Raise the CharsetChanged event.
        /// </summary>
        protected virtual void OnCharsetChanged(EventArgs e)
        {
            if (CharsetChanged != null)
            {
                CharsetChanged(this, e);
            }
        }

        /// <summary>
        /// True to remove spaces as the user types.
        /// </summary>
        public bool Squeeze
        {
            get
            {
                return m_fSqueeze;
            }
            set
            {
                if (value != m_fSqueeze)
                {
                    m_fSqueeze = value;
                    OnSqueezeChanged(EventArgs.Empty);
                    // Squeeze changes what Text returns, so the length and charset checks are run
                    // again.
                    Form.FormRevalidateComponents();
                }
            }
        }
        private bool m_fSqueeze;

        /// <summary>
        /// Event raised when the value of Squeeze changes.
        /// </summary>
        public event EventHandler SqueezeChanged;
        /// <summary>
        /// Raise the SqueezeChanged event.
        /// </summary>
        protected virtual void OnSqueezeChanged(EventArgs e)
        {
            if (SqueezeChanged != null)
            {
                SqueezeChanged(this, e);
            }
        }

        /// <summary>
        /// When the user may click the accessory button: always, only while the component is editing (Enabled), or only while it's showing text (disabled).
        /// </summary>
        public FormComponentEnable AccessoryButtonEnabledWhen
        {
            get
            {
                return m_nAccessoryButtonEnabledWhen;
            }
            set
            {
                if (value != m_nAccessoryButtonEnabledWhen)
                {
                    // Stored before either event so handlers read the new
                    // AccessoryButtonEffectiveEnabled.
                    m_nAccessoryButtonEnabledWhen = value;
                    OnEnabledChanged(EventArgs.Empty); // Since this changes the effective enabled the platform might react. 
                    OnAccessoryButtonEnabledWhenChanged(EventArgs.Empty);
                }
            }
        }
        private FormComponentEnable m_nAccessoryButtonEnabledWhen;

        /// <summary>
        /// Effective enabledness of the accessory button based on the AccessoryButtonEnabledWhen setting and the current Enabled state.
        /// </summary>
        public bool AccessoryButtonEffectiveEnabled
        {
            get
            {
                switch (m_nAccessoryButtonEnabledWhen)
                {
                    // Any value outside the three named cases leaves the button enabled.
                    default:
                        return true;
                    case FormComponentEnable.Always:
                        return true;
                    case FormComponentEnable.WhenEditing:
                        return this.EffectiveEnabled;
                    case FormComponentEnable.WhenShowing:
                        return !this.EffectiveEnabled;
                }
            }
        }

        /// <summary>
        /// Event raised when the value of AccessoryButtonEnabledWhen changes.
        /// </summary>
        public event EventHandler AccessoryButtonEnabledWhenChanged;
        /// <summary>
        /// Raise the AccessoryButtonEnabledWhenChanged event.
        /// </summary>
        protected virtual void OnAccessoryButtonEnabledWhenChanged(EventArgs e)
        {
            if (AccessoryButtonEnabledWhenChanged != null)
            {
                AccessoryButtonEnabledWhenChanged(this, e);
            }
        }

        /// <summary>
        /// Input mode variants.
        /// </summary>
        public FormTextInputMode InputMode
        {
            get
            {
                return m_nInputMode;
            }
            set
            {
                if (value != m_nInputMode)
                {
                    m_nInputMode = value;
                    OnInputModeChanged(EventArgs.Empty);
                }
            }
        }
        private FormTextInputMode m_nInputMode;

        /// <summary>
        /// Event raised when the value of InputMode changes.
        /// </summary>
        public event EventHandler InputModeChanged;
        /// <summary>
        /// Raise the InputModeChanged event.
        /// </summary>
        protected virtual void OnInputModeChanged(EventArgs e)
        {
            if (InputModeChanged != null)
            {
                InputModeChanged(this, e);
            }
        }

        /// <summary>
        /// The minimum number of lines of text to display.
        /// </summary>
        public int MinMultipleLines
        {
            get
            {
                return m_nMinMultipleLines;
            }
            set
            {
                if (value != m_nMinMultipleLines)
                {
                    m_nMinMultipleLines = value;
                    OnMinMultipleLinesChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Defaults to one line; MaxMultipleLines defaults to four.
        /// </summary>
        private int m_nMinMultipleLines = 1;

        /// <summary>
        /// Event raised when the value of MinMultipleLines changes.
        /// </summary>
        public event EventHandler MinMultipleLinesChanged;
        /// <summary>
        /// Raise the MinMultipleLinesChanged event.
        /// </summary>
        protected virtual void OnMinMultipleLinesChanged(EventArgs e)
        {
            if (MinMultipleLinesChanged != null)
            {
                MinMultipleLinesChanged(this, e);
            }
        }

        /// <summary>
        /// The maximum number of lines of text to display.
        /// </summary>
        public int MaxMultipleLines
        {
            get
            {
                return m_nMaxMultipleLines;
            }
            set
            {
                if (value != m_nMaxMultipleLines)
                {
                    m_nMaxMultipleLines = value;
                    OnMaxMultipleLinesChanged(EventArgs.Empty);
                }
            }
        }
        private int m_nMaxMultipleLines = 4;

        /// <summary>
        /// Event raised when the value of MaxMultipleLines changes.
        /// </summary>
        public event EventHandler MaxMultipleLinesChanged;
        /// <summary>
        /// Raise the MaxMultipleLinesChanged event.
        /// </summary>
        protected virtual void OnMaxMultipleLinesChanged(EventArgs e)
        {
            if (MaxMultipleLinesChanged != null)
            {
                MaxMultipleLinesChanged(this, e);
            }
        }

        /// <summary>
        /// True to select the text in the input when the user tabs into the component.
        /// </summary>
        public bool SelectAllWhenFocused
        {
            get
            {
                return m_fSelectAllWhenFocused;
            }
            set
            {
                if (value != m_fSelectAllWhenFocused)
                {
                    m_fSelectAllWhenFocused = value;
                    OnSelectAllWhenFocusedChanged(EventArgs.Empty);
                }
            }
        }
        private bool m_fSelectAllWhenFocused;

        /// <summary>
        /// Event raised when the value of SelectAllWhenFocused changes.
        /// </summary>
        public event EventHandler SelectAllWhenFocusedChanged;
        /// <summary>
        /// Raise the SelectAllWhenFocusedChanged event.
        /// </summary>
        protected virtual void OnSelectAllWhenFocusedChanged(EventArgs e)
        {
            if (SelectAllWhenFocusedChanged != null)
            {
                SelectAllWhenFocusedChanged(this, e);
            }
        }

        /// <summary>
        /// True to submit the form when the user taps Enter.
        /// </summary>
        public bool SubmitOnEnter
        {
            get
            {
                return m_fSubmitOnEnter;
            }
            set
            {
                if (value != m_fSubmitOnEnter)
                {
                    m_fSubmitOnEnter = value;
                    OnSubmitOnEnterChanged(EventArgs.Empty);
                }
            }
        }
        private bool m_fSubmitOnEnter;

        /// <summary>
        /// Event raised when the value of SubmitOnEnter changes.
        /// </summary>
        public event EventHandler SubmitOnEnterChanged;
        /// <summary>
        /// Raise the SubmitOnEnterChanged event.
        /// </summary>
        protected virtual void OnSubmitOnEnterChanged(EventArgs e)
        {
            if (SubmitOnEnterChanged != null)
            {
                SubmitOnEnterChanged(this, e);
            }
        }

        /// <summary>
        /// Text size.
        /// </summary>
        public FormTextSize TextSize
        {
            get
            {
                return m_nTextSize;
            }
            set
            {
                if (value != m_nTextSize)
                {
                    m_nTextSize = value;
                    OnTextSizeChanged(EventArgs.Empty);
                }
            }
        }
        private FormTextSize m_nTextSize;

        /// <summary>
        /// Event raised when the value of TextSize changes.
        /// </summary>
        public event EventHandler TextSizeChanged;
        /// <summary>
        /// Raise the TextSizeChanged event.
        /// </summary>
        protected virtual void OnTextSizeChanged(EventArgs e)
        {
            if (TextSizeChanged != null)
            {
                TextSizeChanged(this, e);
            }
        }

        //------------------------------
        // Events

        /// <summary>
        /// Event raised when the user clicks the accessory button in the component.
        /// </summary>
        public event EventHandler AccessoryClick;
        /// <summary>
        /// Raise the AccessoryClick event.
        /// </summary>
        protected virtual void OnAccessoryClick(EventArgs e)
        {
            // With no subscribers a click does nothing. Virtual so subclasses can add behavior
            // around the raise.
            if (AccessoryClick != null)
            {
                AccessoryClick(this, e);
            }
        }

        //------------------
        // Overrides

        /// <summary>
        /// Also validate the Charset.
        /// </summary>
        public override bool Validate()
        {
            // Run the basic validation.
            if (!base.Validate())
            {
                // Base checks run first, so a required or length error wins over a charset error
                // and its ErrorText is kept.
                return false;
            }

            // Run character set test.
            string sText = this.Text;
            // Runs on the trimmed and squeezed text, so removed spaces never count as bad
            // characters.
            if (!string.IsNullOrEmpty(sText) && m_sCharset != null)
            {
                string sBad = string.Empty;
                for (int i = 0; i < sText.Length; i++)
                {
                    // IndexOf with a char is an ordinal search, so case matters: with Charset
                    // "abc", "A" is rejected.
                    if (m_sCharset.IndexOf(sText[i]) < 0)
                    {
                        // Bad characters are listed in input order with repeats. Example: Charset
                        // "ab" and text "a1b1" gives "11".
                        sBad += sText[i];
                    }
                }
                if (sBad.Length > 0)
                {
                    this.ErrorText = string.Format(Txt.Get("FormComponent_Validation_Charset"), sBad);
                    return false;
                }
            }
            return true;
        }
    }
}
