using System;

namespace Galvira.Forms
{
    /// <summary>
    /// Base implementation for a component where the user types text input. Used by subclasses that implement narrow or fixed sets of text input such as a password or just digits.
    /// </summary>
    public abstract class FormTextBaseComponent : FormComponentImpl
    {
        /// <summary>
        /// Construct the component and assign it to the given panel.
        /// </summary>
        public FormTextBaseComponent(FormPanelImpl aPanel)
            : base(aPanel)
        {
        }

        //-------------------------------
        // Properties

        /// <summary>
        /// Returns the trimmed input, or null when it's empty.
        /// When assigning, the value is formatted, and a null result is stored as an empty string.
        /// </summary>
        public sealed override string Text
        {
            get
            {
                // The stored input stays untrimmed and trimming happens on every read. Example:
                // stored "  abc " reads as "abc", and "   " reads as null.
                String sInput = TrimText(m_sInput);
                if (!String.IsNullOrEmpty(sInput))
                {
                    return sInput;
                }
                return null;
            }
            set
            {
                // Formatting is applied on write and trimming on read, so an override of
                // FormatText receives untrimmed text.
                String sInput = FormatText(value);
                if (sInput == null)
                {
                    sInput = String.Empty;
                }
                // Compared after formatting, so two inputs that format to the same string cause no
                // update and no events.
                if (sInput != m_sInput)
                {
                    // Stored first so SetInput, TextChanged handlers and the form all see the new
                    // value; SetInput pushes it to the platform control.
                    m_sInput = sInput;
                    SetInput(m_sInput);
                    OnTextChanged(EventArgs.Empty);
                    Form.FormComponentValueChanged(this);
                }
            }
        }
        /// <summary>
        /// Never null: both write paths turn a null format result into an empty string.
        /// </summary>
        private String m_sInput = String.Empty;
        abstract protected void SetInput(String sInputText);

        /// <summary>
        /// Event raised when the Text value changes.
        /// </summary>
        public event EventHandler TextChanged;
        /// <summary>
        /// Raise the TextChanged event.
        /// </summary>
        protected virtual void OnTextChanged(EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }

        /// <summary>
        /// Override to do input-specific string cleansing, e.g., strip whitespace, remove letters.
        /// Text applies TrimText to the current input value before returning it.
        /// </summary>
        public virtual String TrimText(String sText)
        {
            if (sText == null)
            {
                return null;
            }
            return sText.Trim();
        }

        /// <summary>
        /// Override to apply a format to the user input, like with dashes.
        /// </summary>
        public virtual String FormatText(String sText)
        {
            return sText;
        }

        /// <summary>
        /// Called when the user types and edits the input.
        /// sUserInput is what the user typed.
        /// nCursorPosition is an integer position where the caret is, where it's 0
        /// at the beginning. If the text changed, the position can also change; if so, assign the new position.
        /// Returns the text to use, to what the user typed or to cleaned up text.
        /// </summary>
        public virtual String TextInput(String sUserInput, ref int nCursorPosition)
        {
            // Same path as the Text setter but without SetInput, since the text came from the
            // platform control; the return value is what the control should show. The cursor
            // position is left as given.
            String sInput = FormatText(sUserInput);
            if (sInput == null)
            {
                sInput = String.Empty;
            }
            if (sInput != m_sInput)
            {
                m_sInput = sInput;
                OnTextChanged(EventArgs.Empty);
                Form.FormComponentValueChanged(this);
            }
            return m_sInput;
        }

        /// <summary>
        /// Called when the component loses keyboard focus.
        /// </summary>
        public void LooseFocus()
        {
            // Round-trips the trimmed value into the store. Example: " abc " becomes "abc" and is
            // pushed to the control; "   " reads as null and is stored as empty.
            this.Text = this.Text;
            // Raised after the reassignment, so LostFocus handlers already see the trimmed text.
            OnLostFocus(EventArgs.Empty);
        }

        /// <summary>
        /// Event raised when the component loses keyboard focus.
        /// </summary>
        public event EventHandler LostFocus;
        /// <summary>
        /// Raise the LostFocus event.
        /// </summary>
        protected virtual void OnLostFocus(EventArgs e)
        {
            if (LostFocus != null)
            {
                LostFocus(this, e);
            }
        }

        /// <summary>
        /// Minimum length of text in the text component.
        /// </summary>
        public int MinLength
        {
            get
            {
                return m_nMinLength;
            }
            set
            {
                if (value != m_nMinLength)
                {
                    m_nMinLength = value;
                    OnMinLengthChanged(EventArgs.Empty);
                    // A new limit can change which inputs pass, so the whole form is validated
                    // again.
                    Form.FormRevalidateComponents();
                }
            }
        }
        private int m_nMinLength;

        /// <summary>
        /// Event raised when the value of MinLength changes.
        /// </summary>
        public event EventHandler MinLengthChanged;
        /// <summary>
        /// Raise the MinLengthChanged event.
        /// </summary>
        protected virtual void OnMinLengthChanged(EventArgs e)
        {
            if (MinLengthChanged != null)
            {
                MinLengthChanged(this, e);
            }
        }

        /// <summary>
        /// Maximum length of text in the text component.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return m_nMaxLength;
            }
            set
            {
                if (value != m_nMaxLength)
                {
                    m_nMaxLength = value;
                    OnMaxLengthChanged(EventArgs.Empty);
                    Form.FormRevalidateComponents();
                }
            }
        }
        private int m_nMaxLength;

        /// <summary>
        /// Event raised when the value of MaxLength changes.
        /// </summary>
        public event EventHandler MaxLengthChanged;
        /// <summary>
        /// Raise the MaxLengthChanged event.
        /// </summary>
        protected virtual void OnMaxLengthChanged(EventArgs e)
        {
            if (MaxLengthChanged != null)
            {
                MaxLengthChanged(this, e);
            }
        }

        /// <summary>
        /// The placeholder text revealed in an empty input field telling the user what's wanted there.
        /// </summary>
        public string Hint
        {
            get
            {
                return m_sHint;
            }
            set
            {
                if (value != m_sHint)
                {
                    m_sHint = value;
                    OnHintChanged(EventArgs.Empty);
                }
            }
        }
        private string m_sHint;

        /// <summary>
        /// Event raised when the value of Hint changes.
        /// </summary>
        public event EventHandler HintChanged;
        /// <summary>
        /// Raise the HintChanged event.
        /// </summary>
        protected virtual void OnHintChanged(EventArgs e)
        {
            if (HintChanged != null)
            {
                HintChanged(this, e);
            }
        }

        /// <summary>
        /// True if this component can respond to focus.
        /// </summary>
        public override bool Selectable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Run basic validation, including Mandatory and MinLength, MaxLength.
        /// </summary>
        public override bool Validate()
        {
            // Run the basic validation.
            if (!base.Validate())
            {
                return false;
            }

            // Run min-length test.
            string sText = this.Text;
            // Empty input skips the length checks; a required field is left to the base
            // validation.
            if (!string.IsNullOrEmpty(sText))
            {
                // Lengths apply to the trimmed text: with MinLength 3, " ab " reads as "ab",
                // length 2, and fails.
                if (sText.Length < this.MinLength)
                {
                    ErrorText = string.Format(Txt.Get("FormComponent_Validation_MinLength"), this.MinLength);
                    return false;
                }
                // A MaxLength of 0, the default, means no upper limit.
                if (this.MaxLength > 0 && sText.Length > this.MaxLength)
                {
                    ErrorText = string.Format(Txt.Get("FormComponent_Validation_MaxLength"), this.MaxLength);
                    return false;
                }
            }
            return true;
        }
    }
}
