/*
 * Shows the component's image data in a FormAvatarComponentView and handles that view's PickImage
 * event. With no image, the event opens an ImageKit picture taker, converts the chosen image to
 * JPEG and passes it to SelectImage. With an image already present, the same event clears
 * ImageData instead. Changes to image data, placeholder text and enabled state are written into
 * the view.
 */
using System;
using AppKit;
using Foundation;
using ImageKit;
using Galvira.AppBase;

namespace Galvira.Forms
{
	public class FormAvatarComponentImpl : FormAvatarComponent
	{
		private FormAvatarComponentView m_aAvatarView;

		public FormAvatarComponentImpl (FormPanelImpl aPanel) : base (aPanel)
		{
			m_aAvatarView = new FormAvatarComponentView ();
			m_aAvatarView.PickImage += PickButton_Click;

			this.SetComponentView (m_aAvatarView);
			_UpdateEnabledState ();
		}

		public override bool HasReadOnlyView {
			get {
				return false;
			}
		}

		public override nfloat GetComponentHeight ()
		{
			// Fixed height, the same value as FormAvatarComponentView.HEIGHT.
			return 160;
		}

		protected override void Dispose (bool fDisposing)
		{
			if (m_aAvatarView != null) {
				m_aAvatarView.PickImage -= PickButton_Click;
				m_aAvatarView.RemoveFromSuperview ();
				m_aAvatarView = null;
			}

			m_aAvatarView = null;
			base.Dispose (fDisposing);
		}

		protected override void OnImageDataChanged (EventArgs e)
		{
			var aImageData = this.ImageData;
			if (aImageData == null) {
				m_aAvatarView.Image = null;
			} else {
				// The byte array is wrapped as NSData and decoded into an NSImage. After either
				// branch the form lays out again and the pick button's state is refreshed.
				m_aAvatarView.Image = new NSImage (NSData.FromArray (aImageData));
			}

			this.Form.Layout ();
			this._UpdateEnabledState ();
			base.OnImageDataChanged (e);
		}

		protected override void OnPlaceholderTextChanged (EventArgs e)
		{
			m_aAvatarView.AvatarPlaceholderText = this.PlaceholderText;

			base.OnPlaceholderTextChanged (e);
		}

		protected override void OnEnabledChanged (EventArgs e)
		{
			_UpdateEnabledState ();
			base.OnEnabledChanged (e);
		}

		private void PickButton_Click (object sender, EventArgs e)
		{
			if (ImageData == null) {
				// The picker is raised to modal-panel level and run modally, so this call blocks
				// until the user closes it.
				var aPickerController = new IKPictureTaker ();
				aPickerController.Level = NSWindowLevel.ModalPanel;
				var nResult = aPickerController.RunModal ();
				// Any result below 1 is treated as no selection and leaves the data unchanged.
				if (nResult < 1) {
					return;
				}

				var aImage = aPickerController.GetOutputImage ();
				if (aImage == null) {
					return;
				}

				var aData = Galvira.Mac.Image.ToJpeg (aImage);
				SelectImage (aData.AsStream ());
			} else {
				_DeleteImage ();
			}
		}

		private void _PickaImage ()
		{
			var aOpenPanel = NSOpenPanel.OpenPanel;
			var nResult = aOpenPanel.RunModal ();
			if (nResult < 1) {
				return;
			}
			try {
				var sFile = aOpenPanel.Url.Path ?? string.Empty;
			} catch {
			}
		}

		private void _DeleteImage ()
		{
			ImageData = null;
		}

		private void _UpdateEnabledState ()
		{
			m_aAvatarView.SetEnabled (this.EffectiveEnabled);
		}

		public override NSView GetKeyView ()
		{
			// This returns the avatar view's next key view, not the avatar view itself.
			return m_aAvatarView.NextKeyView;
		}

		public override void SetNextKeyView (NSView aView)
		{
			m_aAvatarView.NextKeyView = aView;
		}
	}
}
