using System;

namespace Galvira.Forms
{
    /// <summary>
    /// A button that can be added to a form to be shown as a toolbar button, or to an app as a native custom button.
    /// </summary>
    public class FormToolbarComponent : IDisposable
    {
        // Construction, destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="aForm"></param>
        /// <param name="nButtonKind"></param>
        public FormToolbarComponent(FormPanelImpl aForm, FormButtonKind nButtonKind)
        {
            // Buttons start enabled and visible; caption, image name and help text start null.
            m_aForm = aForm;
            m_nButtonKind = nButtonKind;
            m_fEnabled = true;
            m_fVisible = true;
        }

        /// <summary>
        /// Dispose of the object.
        /// </summary>
        public void Dispose()
        {
            // Non-virtual entry point; subclasses override Dispose(bool) for their own state and
            // call the base so the handlers are still cleared.
            this.Dispose(true);
        }

        /// <summary>
        /// Clear the object and its event handlers.
        /// </summary>
        protected virtual void Dispose(bool fDisposing)
        {
            // The flag makes a second Dispose call do nothing.
            if (!m_fDisposed)
            {
                // After disposal Form returns null, so code holding a disposed button cannot reach
                // the owning form through it.
                m_aForm = null;

                // Dropping every handler releases the subscribers, and later property changes or
                // clicks on a disposed button raise nothing.
                Click = null;
                CaptionChanged = null;
                KindChanged = null;
                ImageNameChanged = null;
                HelpTextChanged = null;
                EnabledChanged = null;
                VisibleChanged = null;

                m_fDisposed = true;
            }
        }

        /// <summary>
        /// True if the object has been disposed.
        /// </summary>
        protected bool Disposed
        {
            get
            {
                return m_fDisposed;
            }
        }
        private bool m_fDisposed;

        // Access basic properties.

        /// <summary>
        /// Owning form.
        /// </summary>
        public FormPanel Form
        {
            get
            {
                return m_aForm;
            }
        }
        private FormPanel m_aForm;

        /// <summary>
        /// Button kind.
        /// </summary>
        public virtual FormButtonKind Kind
        {
            // Kind is the only virtual property here, so a subclass can change how the button kind
            // is read or stored.
            get
            {
                return m_nButtonKind;
            }
            set
            {
                // Each setter here raises its event only on a real change; strings compare by
                // value, so null and empty count as different.
                if (value != m_nButtonKind)
                {
                    m_nButtonKind = value;
                    OnKindChanged(EventArgs.Empty);
                }
            }
        }
        private FormButtonKind m_nButtonKind;

        /// <summary>
        /// Button caption.
        /// </summary>
        public string Caption
        {
            get
            {
                return m_sCaption;
            }
            set
            {
                if (value != m_sCaption)
                {
                    m_sCaption = value;
                    OnCaptionChanged(EventArgs.Empty);
                }
            }
        }
        private string m_sCaption;

        /// <summary>
        /// Image name.
        /// </summary>
        public string ImageName
        {
            get
            {
                return m_sImageName;
            }
            set
            {
                if (value != m_sImageName)
                {
                    m_sImageName = value;
                    OnImageNameChanged(EventArgs.Empty);
                }
            }
        }
        private string m_sImageName;

        /// <summary>
        /// Button help text.
        /// </summary>
        public string HelpText
        {
            get
            {
                return m_sHelpText;
            }
            set
            {
                if (value != m_sHelpText)
                {
                    m_sHelpText = value;
                    OnHelpTextChanged(EventArgs.Empty);
                }
            }
        }
        private string m_sHelpText;

        /// <summary>
        /// True if enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_fEnabled;
            }
            set
            {
                if (value != m_fEnabled)
                {
                    m_fEnabled = value;
                    OnEnabledChanged(EventArgs.Empty);
                }
            }
        }
        private bool m_fEnabled;

        /// <summary>
        /// True if visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                return m_fVisible;
            }
            set
            {
                if (value != m_fVisible)
                {
                    m_fVisible = value;
                    OnVisibleChanged(EventArgs.Empty);
                }
            }
        }
        private bool m_fVisible;

        //-------------------
        // Events

        /// <summary>
        /// Raised when the user clicks the button.
        /// </summary>
        public event EventHandler Click;
        /// <summary>
        /// Raise the Click event.
        /// </summary>
        protected virtual void OnClick(EventArgs e)
        {
            // With no subscribers a click does nothing; Dispose clears the handlers, so a disposed
            // button ignores clicks.
            if (Click != null)
            {
                Click(this, e);
            }
        }

        /// <summary>
        /// Event raised when the Caption changes.
        /// </summary>
        public event EventHandler CaptionChanged;
        /// <summary>
        /// Raise the CaptionChanged event.
        /// </summary>
        protected virtual void OnCaptionChanged(EventArgs e)
        {
            if (CaptionChanged != null)
            {
                CaptionChanged(this, e);
            }
        }

        /// <summary>
        /// Event raised when the Kind changes.
        /// </summary>
        public event EventHandler KindChanged;
        /// <summary>
        /// Raise the KindChanged event.
        /// </summary>
        protected virtual void OnKindChanged(EventArgs e)
        {
            if (KindChanged != null)
            {
                KindChanged(this, e);
            }
        }

        /// <summary>
        /// Event raised when the ImageName changes.
        /// </summary>
        public event EventHandler ImageNameChanged;
        /// <summary>
        /// Raise the ImageNameChanged event.
        /// </summary>
        protected virtual void OnImageNameChanged(EventArgs e)
        {
            if (ImageNameChanged != null)
            {
                ImageNameChanged(this, e);
            }
        }

        /// <summary>
        /// Event raised when the HelpText changes.
        /// </summary>
        public event EventHandler HelpTextChanged;
        /// <summary>
        /// Raise the HelpTextChanged event.
        /// </summary>
        protected virtual void OnHelpTextChanged(EventArgs e)
        {
            if (HelpTextChanged != null)
            {
                HelpTextChanged(this, e);
            }
        }

        /// <summary>
        /// Event raised when the Enabled state changes.
        /// </summary>
        public event EventHandler EnabledChanged;
        /// <summary>
        /// Raise the EnabledChanged event.
        /// </summary>
        protected virtual void OnEnabledChanged(EventArgs e)
        {
            if (EnabledChanged != null)
            {
                EnabledChanged(this, e);
            }
        }

        /// <summary>
        /// Event raised when the Visible state changes.
        /// </summary>
        public event EventHandler VisibleChanged;
        /// <summary>
        /// Raise the VisibleChanged event.
        /// </summary>
        protected virtual void OnVisibleChanged(EventArgs e)
        {
            if (VisibleChanged != null)
            {
                VisibleChanged(this, e);
            }
        }
    }
}
