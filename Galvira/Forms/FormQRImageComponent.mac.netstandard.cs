/*
 * Mac implementation of the QR image component: an NSImageView showing the QR code rendered as an
 * ImageSize square, plus an optional accessory button. The base class's change hooks drive it: a
 * new QR code or image size regenerates the image and relays out the form, and enabled-state
 * changes update the accessory button. The displayed image can be copied to the general
 * pasteboard.
 */
using System;
using AppKit;
using Galvira.AppBase;
using Foundation;
using CoreGraphics;

using Galvira.Mac;

namespace Galvira.Forms {
    /// <summary>
    /// An NSImageView with the ability to use an AccessoryButton like our other NSTextField components
    /// </summary>
    internal class FormQRImageComponentImpl : FormQRImageComponent {

        /// <summary>
        /// Starts as an ImageSize square and is later resized to the generated image.
        /// </summary>
        NSImageView m_aImageView;

        // AccessoryButton, if any
        NSButton m_aAccessoryButton;

        // ======

        public FormQRImageComponentImpl (FormAccessory nFormAccessory, FormPanelImpl aPanel) : base (aPanel) {

            // optional AccessoryButton for readonly/input image switch
            m_aAccessoryButton = CreateAccessoryButton (nFormAccessory);

            m_aImageView = new NSImageView ();
            m_aImageView.SetFrameSize (new CGSize (ImageSize, ImageSize));
            m_aImageView.ImageScaling = NSImageScale.ProportionallyUpOrDown;

            // Registers the image view and accessory button with the base component, with no title
            // label.
            SetComponentView (m_aImageView, null, m_aAccessoryButton, null /*aTitleLabel*/);

            // The button's first enabled state follows AccessoryButtonEnabledWhen.
            if (m_aAccessoryButton != null) {
                m_aAccessoryButton.Activated += AccessoryButton_Activated;
                _SetEnableAccessory ();
            }

            SetAccessibilty ();
        }

        public override bool HasReadOnlyView => false;

        public override string Text {
            get => "nop";
            set {
            }
        }

        // ======

        public override NSView GetControl () {
            return m_aImageView;
        }

        // ======

        protected override void SetAccessibilty () {
        }

        // ======

        public override bool CopyQRImageToClipboard () {
            // Clears the pasteboard before writing; with no image the pasteboard is left untouched
            // and false is returned.
            var oimg = m_aImageView.Image;
            if (oimg != null) {
                NSPasteboard.GeneralPasteboard.ClearContents ();
                return NSPasteboard.GeneralPasteboard.WriteObjects (new INSPasteboardWriting[] { oimg });
            }
            return false;
        }

        // ======

        protected override void OnImageSizeChanged (EventArgs e) {
            base.OnImageSizeChanged (e);
            _SetImage ();
        }

        // ======

        protected override void OnEnabledChanged (EventArgs e) {
            base.OnEnabledChanged (e);
            _SetEnableAccessory ();
        }

        protected override void OnAccessoryButtonEnabledWhenChanged (EventArgs e) {
            base.OnAccessoryButtonEnabledWhenChanged (e);
            _SetEnableAccessory ();
        }

        protected override void OnQRCodeChanged (EventArgs e) {
            base.OnQRCodeChanged (e);
            _SetImage ();
        }

        private void AccessoryButton_Activated (object sender, EventArgs e) {
            // Forwards clicks to the base class's AccessoryClick event.
            OnAccessoryClick (EventArgs.Empty);
        }

        private void _SetEnableAccessory () {
            if (m_aAccessoryButton != null) {
                m_aAccessoryButton.Enabled = AccessoryButtonEffectiveEnabled;
            }
        }

        private void _SetImage () {
            // An empty QR code clears the image; otherwise a square image of ImageSize is
            // generated. The view takes the image's size, and the form lays out again so
            // neighbouring controls move with it.
            NSImage oimg = null;

            if (!string.IsNullOrEmpty(this.QRCode)) {
                oimg = Galvira.Mac.QRCode.CreateQRImage(this.QRCode, new CoreGraphics.CGSize(this.ImageSize, this.ImageSize));
            }
            
            m_aImageView.Image = oimg;
            if (m_aImageView.Image != null) {
                m_aImageView.SetFrameSize (m_aImageView.Image.Size);
            }

            Form.Layout();
        }

        // ======
    }
}
