using System;

namespace Galvira.Forms
{
    /// <summary>
    /// Base implementation for a static component that displays text and optionally an icon on the panel.
    /// </summary>
    public abstract class FormStaticComponent : FormComponentImpl
    {
        /// <summary>
        /// Construct the component and assign it to a form.
        /// </summary>
        /// <param name="aPanel"></param>
        public FormStaticComponent(FormPanelImpl aPanel)
            : base(aPanel)
        {
        }

        /// <summary>
        /// The text that the user sees.
        /// </summary>
        public override string Text
        {
            // No copy of the text is kept here; each read and write goes to the platform
            // implementation, so there is no change check and no change event for Text.
            get
            {
                return this.GetText();
            }
            set
            {
                this.SetText(value);
            }
        }
        /// <summary>
        /// Platform-specific code implementation of the Text getter.
        /// </summary>
        protected abstract string GetText();
        /// <summary>
        /// Platform-specific code implementation of the Text setter.
        /// </summary>
        protected abstract void SetText(string sText);

        /// <summary>
        /// Style bits.
        /// </summary>
        public FormStaticStyle Style
        {
            get
            {
                return m_nStyle;
            }
            set
            {
                // The event fires only on a real change; assigning the current style again raises
                // nothing.
                if (value != m_nStyle)
                {
                    m_nStyle = value;
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Starts at the enum's zero value until a style is assigned.
        /// </summary>
        private FormStaticStyle m_nStyle;

        /// <summary>
        /// Event raised when the Style changes.
        /// </summary>
        public event EventHandler StyleChanged;
        /// <summary>
        /// Raise the StyleChanged event.
        /// </summary>
        protected virtual void OnStyleChanged(EventArgs e)
        {
            // Each raiser skips the call when nobody has subscribed; handlers run synchronously
            // inside the property setter.
            if (StyleChanged != null)
            {
                StyleChanged(this, e);
            }
        }

        /// <summary>
        /// The name of an optional icon image to show next to the text, possibly empty or null.
        /// </summary>
        public string IconName
        {
            get
            {
                return m_sIconName;
            }
            set
            {
                // Strings compare by value, so assigning an equal string raises nothing, but null
                // and empty are different values and switching between them does raise
                // IconNameChanged.
                if (value != m_sIconName)
                {
                    m_sIconName = value;
                    OnIconNameChanged(EventArgs.Empty);
                }
            }
        }
        private string m_sIconName;

        /// <summary>
        /// Event raised when the IconName changes.
        /// </summary>
        public event EventHandler IconNameChanged;
        /// <summary>
        /// Raise the IconNameChanged event.
        /// </summary>
        protected virtual void OnIconNameChanged(EventArgs e)
        {
            if (IconNameChanged != null)
            {
                IconNameChanged(this, e);
            }
        }

        /// <summary>
        /// The name of an icon color from the string table. The app is expected to define this name and assign the correct value to it.
        /// </summary>
        public string IconColorName
        {
            get
            {
                return m_sIconColorName;
            }
            set
            {
                // Same rule as IconName: value equality, with null and empty treated as different
                // names.
                if (value != m_sIconColorName)
                {
                    m_sIconColorName = value;
                    OnIconColorNameChanged(EventArgs.Empty);
                }
            }
        }
        private string m_sIconColorName;

        /// <summary>
        /// Event raised when the IconColorName changes.
        /// </summary>
        public event EventHandler IconColorNameChanged;
        /// <summary>
        /// Raise the IconColorNameChanged event.
        /// </summary>
        protected virtual void OnIconColorNameChanged(EventArgs e)
        {
            if (IconColorNameChanged != null)
            {
                IconColorNameChanged(this, e);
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
                // Only a changed size raises TextSizeChanged, so handlers need not compare against
                // the old value themselves.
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

        /// <summary>
        /// Text weight: Bold, regular.
        /// </summary>
        public FormTextWeight TextWeight
        {
            get
            {
                return m_nTextWeight;
            }
            set
            {
                // As with the other setters, reassigning the same weight is silent.
                if (value != m_nTextWeight)
                {
                    m_nTextWeight = value;
                    OnTextWeightChanged(EventArgs.Empty);
                }
            }
        }
        private FormTextWeight m_nTextWeight;

        /// <summary>
        /// Event raised when the value of TextWeight changes.
        /// </summary>
        public event EventHandler TextWeightChanged;
        /// <summary>
        /// Raise the TextWeightChanged event.
        /// </summary>
        protected virtual void OnTextWeightChanged(EventArgs e)
        {
            if (TextWeightChanged != null)
            {
                TextWeightChanged(this, e);
            }
        }

        /// <summary>
        /// Text alignment.
        /// </summary>
        public FormTextAlignment TextAlignment
        {
            get
            {
                return m_nTextAlignment;
            }
            set
            {
                // As with the other setters, reassigning the same alignment is silent.
                if (value != m_nTextAlignment)
                {
                    m_nTextAlignment = value;
                    OnTextAlignmentChanged(EventArgs.Empty);
                }
            }
        }
        private FormTextAlignment m_nTextAlignment;

        /// <summary>
        /// Event raised when the value of TextAlignment changes.
        /// </summary>
        public event EventHandler TextAlignmentChanged;
        /// <summary>
        /// Raise the TextAlignmentChanged event.
        /// </summary>
        protected virtual void OnTextAlignmentChanged(EventArgs e)
        {
            if (TextAlignmentChanged != null)
            {
                TextAlignmentChanged(this, e);
            }
        }
    }
}
