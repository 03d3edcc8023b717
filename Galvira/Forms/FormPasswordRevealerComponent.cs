using System;

namespace Galvira.Forms
{
    /// <summary>
    /// Text input component where the user inputs a password, and the text is masked when displayed to secure it from over-the-shoulder surveillance.
    /// There is an accessory button to the right which presents a little eye icon that the user can click to unmask the password text.
    /// </summary>
    public abstract class FormPasswordRevealerComponent : FormTextBaseComponent
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FormPasswordRevealerComponent(FormPanelImpl aPanel)
            : base(aPanel)
        {
        }

        /// <summary>
        /// True if the user can click the accessory button to reveal the password characters at any time,
        /// false if the button is only clickable when the component is Enabled (editing), and disabled (showing) if it's not editing.
        /// Default is False.
        /// </summary>
        public virtual bool AccessoryButtonIsAlwaysEnabled
        {
            get { return m_AccessoryButtonIsAlwaysEnabled; }
            set { m_AccessoryButtonIsAlwaysEnabled = value; }
        }
        /// <summary>
        /// Defaults to false, so the button follows the component's enabled state unless this is
        /// set.
        /// </summary>
        private bool m_AccessoryButtonIsAlwaysEnabled;

        /// <summary>
        /// Event raised when the user clicks the accessory button.
        /// </summary>
        public event EventHandler AccessoryClick;
        /// <summary>
        /// Raise the AccessoryClick event.
        /// </summary>
        protected void OnAccessoryClick()
        {
            // With no subscribers a click does nothing. This raiser is not virtual, unlike the
            // others in these components, so subclasses can call it but cannot intercept it.
            if (AccessoryClick != null)
            {
                AccessoryClick(this, EventArgs.Empty);
            }
        }
    }
}
