using System;
using CoreGraphics;
using AppKit;
using Galvira.AppBase;

namespace Galvira.Forms
{
	/// <summary>
	/// Mac Implementation of the iOS AvatarView with the same properties and functions as the iOS class for usability
	/// and functional unification. Plase note that NOT EVERY iOS property is implemented as some are mobile-specific (hardware buttons and so on).
	/// 
	/// Please note that the NSImageScale.ProportionallyUpOrDown is the one corresponding to iOS "aspect fill" value and is used as the class default as it's more suitable as a avatar UI element.
	/// With NSImageScale.None the image is drawn centered in its original size.
	/// </summary>
	public class AvatarView : NSView
	{
		private NSImage m_aImage;
		private NSText? m_aPlaceHolderTextField;
		private bool m_fDrawBackgroundUnconditionally;
		private NSColor m_aBackGroundColor;
		private NSImageScale m_aNSImageScale = NSImageScale.ProportionallyUpOrDown;
		// By default make the avatar round by using masking.
		private bool m_fMask = true;

		/// <summary>
		/// Initializes a new instance of the Galvira.Forms.AvatarView class.
		/// </summary>
		public AvatarView()
		{
			m_aBackGroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBranding;

			m_aPlaceHolderTextField = new NSText();
			m_aPlaceHolderTextField.Editable = false;
			m_aPlaceHolderTextField.Selectable = false;
			m_aPlaceHolderTextField.BackgroundColor = NSColor.Clear;
			m_aPlaceHolderTextField.Hidden = true;
			m_aPlaceHolderTextField.Alignment = NSTextAlignment.Center;
			m_aPlaceHolderTextField.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBrandingText;
			AddSubview(m_aPlaceHolderTextField);
		}

		/// <summary>
		/// Lays out the text field wen needed.
		/// </summary>
		public override void Layout()
		{
			var avatarbounds = Bounds.Width;
			var viewlheight = Bounds.Height;

			// The font size follows the view, at half of AvatarSize. For example, a 40x60 view
			// gives a 20-point font.
			m_aPlaceHolderTextField.Font = NSFont.FromFontName(m_aPlaceHolderTextField.Font.FontName, AvatarSize/2);
			// Resizing to fit must come after the font change, so that Frame.Height below reflects
			// the new font size.
			m_aPlaceHolderTextField.SizeToFit();
			var fontheight = m_aPlaceHolderTextField.Font;
			// The text spans AvatarSize horizontally, centered. For example, width 100 and
			// AvatarSize 60 give x = 20. Vertically it is centered and then shifted by half the
			// baseline offset.
			m_aPlaceHolderTextField.Frame = new CGRect(avatarbounds / 2 - (AvatarSize) / 2,
													   viewlheight / 2 - m_aPlaceHolderTextField.Frame.Height/2 -  m_aPlaceHolderTextField.LastBaselineOffsetFromBottom/2,
													   AvatarSize,
													   m_aPlaceHolderTextField.Frame.Height);

			base.Layout();
		}

		/// <summary>
		/// Gets the size of the avatar. As we are in a circle shape this is the radius.
		/// </summary>
		/// <value>The size of the avatar.</value>
		public nfloat AvatarSize
		{
			get
			{
				var avatarbounds = Bounds.Width;
				var viewlheight = Bounds.Height;
				// This is the smaller side, and DrawRect uses it as the side of the square that
				// holds the circle. For example, an 80x50 view gives 50.
				return (nfloat)Math.Min((double)avatarbounds, (double)viewlheight);
			}
		}

		/// <summary>
		/// Gets or sets the image that is drawn in the center of the Avatar, or null for showing the placeholder text.
		/// </summary>
		/// <value>The image.</value>
		public NSImage Image
		{
			get
			{
				return m_aImage;
			}
			set
			{
				m_aImage = value;
				// Setting null shows the placeholder again. Any non-null image hides it.
				_ShowHidePlaceHolder();
				NeedsDisplay = true;
			}
		}

		/// <summary>
		/// Gets or sets the content mode of the image.
		/// </summary>
		/// <value>The avatar U iview content mode.</value>
		/// <remarks>With UIViewContentMode.ScaleAspectFill explicit ar should be declared.</remarks>
		public NSImageScale AvatarUIViewContentMode
		{
			get
			{
				return m_aNSImageScale;
			}
			set
			{
				m_aNSImageScale = value;
				NeedsDisplay = true;
			}
		}

		/// <summary>
		/// Gets or sets the place holder text that is drawn in the center of the Avatar when the image is null.
		/// </summary>
		/// <value>The place holder.</value>
		public string PlaceHolder
		{
			get
			{
				return m_aPlaceHolderTextField.Value;
			}
			set
			{
				// Null is stored as an empty string, so the getter never returns null for a null
				// assignment.
				m_aPlaceHolderTextField.Value = value ?? string.Empty;
				_ShowHidePlaceHolder();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether it draws the background even if the image its set.
		/// </summary>
		/// <value><c>true</c> if draw background unconditionally; otherwise, <c>false</c>.</value>
		public bool DrawBackgroundUnconditionally
		{
			get
			{
				return m_fDrawBackgroundUnconditionally;
			}
			set
			{
				m_fDrawBackgroundUnconditionally = value;
				NeedsDisplay = true;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the image is masked in a circle.
		/// </summary>
		/// <value><c>true</c> if the image should be mask; otherwise, <c>false</c>.</value>
		public bool AvatarRounded
		{
			get
			{
				return m_fMask;
			}
			set
			{
				m_fMask = value;
				NeedsDisplay = true;
			}
		}

		/// <summary>
		/// The background color when there is no image.
		/// </summary>
		/// <value>The color of the background.</value>
		public NSColor AvatarBackgroundColor
		{
			get
			{
				return m_aBackGroundColor;
			}
			set
			{
				m_aBackGroundColor = value;
				NeedsDisplay = true;
			}
		}

		//
		// Private methods
		//
		private void _ShowHidePlaceHolder()
		{
			// Visibility depends only on the image, not on the text. An empty placeholder still
			// counts as shown.
			m_aPlaceHolderTextField.Hidden = m_aImage != null;
		}


		//
		// Drawing
		//
		/// <summary>
		/// Draws the background circle and the image.
		/// </summary>
		/// <param name="rect">Rect.</param>
		public override void DrawRect(CGRect rect)
		{
			var avatarbounds = Bounds.Width;
			var viewlheight = Bounds.Height;
			var size = AvatarSize;
			// The square of side AvatarSize is centered in the bounds. For example, 100x60 gives
			// (20, 0, 60, 60).
			var rectangle = new CGRect(avatarbounds / 2 - (size) / 2, viewlheight / 2 - (size) / 2, size, size);

			// The background is drawn before the image, so the image composites over it with
			// SourceOver.
			if (m_aImage == null || m_fDrawBackgroundUnconditionally)
			{
				var context = NSGraphicsContext.CurrentContext;
                    
                m_aBackGroundColor.SetFill();

				NSBezierPath.FromOvalInRect(rectangle).Fill();
			}

			if (m_aImage != null)
			{
				var context = NSGraphicsContext.CurrentContext;

				if (m_fMask)
				{
					// The clip stays active for the rest of this DrawRect, so only the image is
					// cut to the circle.
					NSBezierPath.FromOvalInRect(rectangle).AddClip();
				}

				var imageArea = rectangle;
				// Only None keeps the natural size, centered and possibly larger than the circle.
				// Every other scale value draws the image stretched into the square.
				if (m_aNSImageScale == NSImageScale.None)
				{
					imageArea = new CGRect(rectangle.X + ((rectangle.Width / 2) - (m_aImage.Size.Width / 2)),
											rectangle.Y + ((rectangle.Height / 2) - (m_aImage.Size.Height / 2)),
											m_aImage.Size.Width,
											m_aImage.Size.Height);
				}

				// The source rect is the whole image.
				m_aImage.Draw(imageArea, new CGRect(CGPoint.Empty, m_aImage.Size), NSCompositingOperation.SourceOver, 1f);
			}

			base.DrawRect(rect);
		}
	}
}
