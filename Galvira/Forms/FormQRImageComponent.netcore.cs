/*
 * Holds the platform-neutral state of a QR image form component: the code text, its character set
 * and error correction level, the image size, and when the accessory button is enabled. Each
 * setter stores a changed value and calls a virtual On... method that raises the matching event. A
 * platform subclass overrides those methods to redraw or re-enable its controls. Assigning an
 * equal value raises nothing.
 */
using System;
using Galvira.AppBase;
using Foundation;
using AppKit;
using CoreGraphics;
using Galvira.Mac;

namespace Galvira.Forms {
    /// <summary>
    /// abstract image as a form input/label component
    /// 
    /// NOTE: We don't implement IFormControlReadOnly because
    ///       our NSView's work the same in both readonly mode and input mode,
    ///       we just use the AccessoryButton for switching between the two.
    /// </summary>
    public abstract class FormQRImageComponent : FormComponentImpl {

        public event EventHandler QRCodeChanged;
        public event EventHandler QRCodeCharacterSetChanged;
        public event EventHandler QRCodeErrorCorrectionLevelChanged;
        public event EventHandler ImageSizeChanged;
        public event EventHandler AccessoryClick;
        public event EventHandler AccessoryButtonEnabledWhenChanged;

        string m_sQRCode;
        string m_sQRCodeCharacterSet;
        string m_sQRCodeErrorCorrectionLevel;
        /// <summary>
        /// Side of the square image in points, 250 until changed.
        /// </summary>
        int m_nImageSize = 250;
        FormComponentEnable m_nAccessoryButtonEnabledWhen;

        // ======

        public FormQRImageComponent (FormPanelImpl aPanel) : base (aPanel) {
        }

        // ======

        public override string Text {
            // Text is an alias for QRCode, so setting it goes through the same change check and
            // event.
            get => m_sQRCode;
            set => QRCode = value;
        }

        // ======

        public virtual string QRCode {
            get => m_sQRCode;
            set {
                if (m_sQRCode != value) {
                    m_sQRCode = value;
                    OnQRCodeChanged (EventArgs.Empty);
                }
            }
        }

        public virtual string QRCodeCharacterSet {
            get => m_sQRCodeCharacterSet;
            set {
                if (m_sQRCodeCharacterSet != value) {
                    m_sQRCodeCharacterSet = value;
                    OnQRCodeCharacterSetChanged (EventArgs.Empty);
                }
            }
        }

        public virtual string QRCodeErrorCorrectionLevel {
            get => m_sQRCodeErrorCorrectionLevel;
            set {
                if (m_sQRCodeErrorCorrectionLevel != value) {
                    m_sQRCodeErrorCorrectionLevel = value;
                    OnQRCodeErrorCorrectionLevelChanged (EventArgs.Empty);
                }
            }
        }

        // ======

        public int ImageSize {
            get => m_nImageSize;
            set {
                if (m_nImageSize != value) {
                    m_nImageSize = value;
                    OnImageSizeChanged (EventArgs.Empty);
                }
            }
        }
        
        // ====
        
        public virtual bool CopyQRImageToClipboard () {
            // Default for platforms that cannot copy the image; the Mac subclass overrides it.
            return false;
        }

        // ======

        public FormComponentEnable AccessoryButtonEnabledWhen {
            get => m_nAccessoryButtonEnabledWhen;
            set {
                var nValue = value;
                if (nValue != m_nAccessoryButtonEnabledWhen) {
                    m_nAccessoryButtonEnabledWhen = nValue;
                    // The enabled-changed hook runs first so subclasses refresh the accessory
                    // button, then the specific change event follows.
                    OnEnabledChanged (EventArgs.Empty);
                    OnAccessoryButtonEnabledWhenChanged (EventArgs.Empty);
                }
            }
        }

        public bool AccessoryButtonEffectiveEnabled {
            get {
                // Always and any unlisted value give true. WhenEditing follows the component's
                // effective enabled state and WhenShowing its opposite, so with WhenShowing the
                // button works only while the component is not editable.
                switch (m_nAccessoryButtonEnabledWhen) {
                    default:
                    case FormComponentEnable.Always:
                        return true;

                    case FormComponentEnable.WhenEditing:
                        return EffectiveEnabled;

                    case FormComponentEnable.WhenShowing:
                        return !EffectiveEnabled;
                }
            }
        }

        // ======

        protected virtual void OnQRCodeChanged (EventArgs e) {
            // Overrides must call this base method for QRCodeChanged to reach subscribers, as the
            // Mac subclass does.
            QRCodeChanged?.Invoke (this, e);
        }
        
        protected virtual void OnQRCodeCharacterSetChanged (EventArgs e) {
            QRCodeCharacterSetChanged?.Invoke (this, e);
        }
        
        protected virtual void OnQRCodeErrorCorrectionLevelChanged (EventArgs e) {
            QRCodeErrorCorrectionLevelChanged?.Invoke (this, e);
        }

        protected virtual void OnImageSizeChanged (EventArgs e) {
            ImageSizeChanged?.Invoke (this, e);
        }

        protected virtual void OnAccessoryButtonEnabledWhenChanged (EventArgs e) {
            AccessoryButtonEnabledWhenChanged?.Invoke (this, e);
        }
        
        protected virtual void OnAccessoryClick (EventArgs e) {
            AccessoryClick?.Invoke (this, e);
        }
    }

}
