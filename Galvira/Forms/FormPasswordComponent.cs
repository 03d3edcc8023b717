namespace Galvira.Forms
{
    /// <summary>
    /// Invisible input component where the user inputs a password.
    /// </summary>
    public abstract class FormPasswordComponent : FormTextBaseComponent
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FormPasswordComponent(FormPanelImpl aPanel)
            : base(aPanel)
        { }

        /// <summary>
        /// True to trim whitespace from the input password. Default is True.
        /// </summary>
        public bool TrimInput
        {
            get
            {
                return m_fTrimInput;
            }
            set
            {
                m_fTrimInput = value;
            }
        }
        /// <summary>
        /// Trimming is on by default, so leading and trailing spaces are dropped from the password
        /// unless a caller turns this off.
        /// </summary>
        private bool m_fTrimInput = true;

        /// <summary>
        /// Trim a string as this text input component control does.
        /// </summary>
        public override string TrimText(string sText)
        {
            // With trimming off, spaces stay part of the password, and the Text getter returns
            // null only for a truly empty input, not for "  ".
            if (!m_fTrimInput || sText == null)
            {
                return sText;
            }
            return sText.Trim();
        }
    }
}
