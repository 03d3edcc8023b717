/*
 * A button cell that draws an extra image at the start of its title area and shifts the title
 * right to make room. TitleRectForBounds records the title's unshifted X, and
 * DrawInteriorWithFrame uses it to place the image. The title rectangle must therefore be computed
 * before the image is drawn.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Galvira.Forms
{
	/// <summary>
	/// NSButtonCell with image
	/// </summary>
	public class FormCheckBoxCell : NSButtonCell
	{
		private NSImage m_aImage;
		private nfloat m_nImageX;

		public FormCheckBoxCell ()
		{
			Alignment = NSTextAlignment.Right;
		}

		public NSImage CheckBoxImage {
			get {
				return m_aImage;
			}
			set {
				m_aImage = value;
				ControlView.SetNeedsDisplayInRect (ControlView.Bounds);
			}
		}

		public override CGRect TitleRectForBounds (CGRect theRect)
		{
			CGRect aRect = base.TitleRectForBounds (theRect);
			m_nImageX = aRect.X;
			if (m_aImage != null) {
				// The title moves right by the image width plus 6 points of gaps (2 before, 4
				// after). Example: a 16-wide image moves X by 22 and shrinks the width by 22.
				aRect = new CGRect (aRect.X + 2 + m_aImage.Size.Width + 4, aRect.Y, aRect.Width - m_aImage.Size.Width - 2 - 4, aRect.Height);
			}
			return aRect;
		}

		public override CGRect ImageRectForBounds (CGRect theRect)
		{
			theRect = base.ImageRectForBounds (theRect);
			// The box image is centred vertically in the control's frame rather than in the
			// rectangle passed in.
			theRect = new CGRect(new CGPoint(theRect.X, ControlView.Frame.Height / 2 - theRect.Height / 2), theRect.Size);
			return theRect;
		}

		public override void DrawInteriorWithFrame (CGRect cellFrame, NSView inView)
		{
			// call base
			base.DrawInteriorWithFrame (cellFrame, inView);

			if (m_aImage != null) {
				// The image is centred vertically in the cell frame and drawn with Copy, which
				// replaces the pixels beneath it.
				m_aImage.Draw (new CGRect (new CGPoint (m_nImageX, cellFrame.Size.Height / 2 - m_aImage.Size.Height / 2), m_aImage.Size), new CGRect (CGPoint.Empty, m_aImage.Size), NSCompositingOperation.Copy, 1, true, null);
			}
		}
	}
}
