/*
 * A fixed-height avatar area: a 128-point AvatarView with a 48-point camera button centred over
 * it. Pressing the button raises PickImage. The button is visible only while enabled. The
 * placeholder text reaches the AvatarView only while the button is disabled, so an enabled view
 * shows the button and no placeholder.
 */
using System;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;

namespace Galvira.Forms
{
	public class FormAvatarComponentView : NSView
	{
		private AvatarView m_aAvatarView;
		private NSButton m_aPickButton;
		private const int IMAGESIZE = 128;

		public const int HEIGHT = 160;
		private const int ICON = 48;
		private const int VMARGIN = 16;
		private const int PADDING = 8;
		private const int BTNESIZE = 48;

		private string m_sPlaceHolder;

		public FormAvatarComponentView () : base ()
		{

			m_aAvatarView = new AvatarView ();
			this.AddSubview (m_aAvatarView);
			var oIcon = Galvira.Mac.Image.TintImage (FormsImages.LargeCamera, AppTheme.Singleton.ShinyColorBrandingText);
			m_aPickButton = ElementFactory.CreateImageButton (oIcon, "Add");
			this.AddSubview (m_aPickButton);
			m_aPickButton.Frame = new CGRect (0, 0, BTNESIZE, BTNESIZE);
			m_aPickButton.Activated += PickButton_TouchUpInside;
		}

		public override void Layout ()
		{
			base.Layout ();

			// Both subviews share the frame's centre. Example: in a 300 by 160 frame the avatar
			// sits at (86,16) and the button at (126,56).
			m_aAvatarView.Frame = new CGRect(this.Frame.Width / 2 - IMAGESIZE / 2, this.Frame.Height / 2 - IMAGESIZE / 2, IMAGESIZE, IMAGESIZE);

			m_aPickButton.Frame = new CGRect (this.Frame.Width / 2 - BTNESIZE / 2, this.Frame.Height / 2 - BTNESIZE / 2, BTNESIZE, BTNESIZE);
		}

		public NSImage Image {
			get {
				return m_aAvatarView.Image;
			}
			set {
				m_aAvatarView.Image = value;
				this.InvalidateIntrinsicContentSize ();
			}
		}

		public string AvatarPlaceholderText {
			get {
				return m_sPlaceHolder;
			}
			set {
				m_sPlaceHolder = value;
				_SetPlaceHolder ();
				InvalidateIntrinsicContentSize ();
			}
		}

		public void SetEnabled (bool fEnabled)
		{
			m_aPickButton.Enabled = fEnabled;
			// The button is hidden as well as disabled, and the placeholder is set again because
			// it depends on the button's Enabled state.
			m_aPickButton.Hidden = !fEnabled;
			_SetPlaceHolder ();
		}

		public override CGSize IntrinsicContentSize {
			get {
				// Width follows the current bounds, and only the height is fixed.
				return new CGSize (this.Bounds.Width, HEIGHT);
			}
		}

		public event EventHandler PickImage;

		void PickButton_TouchUpInside (object sender, EventArgs e)
		{
			if (PickImage != null) {
				PickImage (this, EventArgs.Empty);
			}
		}

		private void _SetPlaceHolder ()
		{
			// The stored placeholder is kept even while hidden, so disabling the view later shows
			// it again.
			if (m_aPickButton.Enabled) {
				m_aAvatarView.PlaceHolder = null;
			} else {
				m_aAvatarView.PlaceHolder = m_sPlaceHolder;
			}
		}
	}
}
