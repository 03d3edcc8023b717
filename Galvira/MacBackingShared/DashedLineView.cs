/*
 * Draws a gray vertical dashed line down the middle of the view, plus optional short solid
 * horizontal caps at the bottom (feet) and top (hat). Each property setter stores its flag and
 * marks the whole bounds for redraw, so a change shows on the next draw pass.
 */
using Galvira.Mac;
using AppKit;
using Foundation;
using CoreGraphics;

namespace Galvira.MacBackingShared
{
	public class DashedLineView : NSView
	{
		bool m_fHasHat;
		bool m_fHasFeet;
		bool m_fHasDash;

		public DashedLineView(CGRect aFrame) : base(aFrame) 
		{
			// Only the vertical dash is on by default; hat and feet start off.
			m_fHasDash = true;
		}

		public bool HasHat
		{
			get { return m_fHasHat; }
			set
			{
				m_fHasHat = value;
				this.NeedsToDraw(Bounds);
			}
		}

		public bool HasFeet
		{
			get { return m_fHasFeet; }
			set
			{
				m_fHasFeet = value;
				this.NeedsToDraw(Bounds);
			}
		}

		public bool HasDash
		{
			get { return m_fHasDash; }
			set
			{
				m_fHasDash = value;
				this.NeedsToDraw(Bounds);
			}
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);

			// Get the graphics context that we are currently executing under
			NSGraphicsContext gc = NSGraphicsContext.CurrentContext;

			// Save the current graphics context settings
			gc.SaveGraphicsState();

			Color.FromRGBA(128, 128, 128, 255).Set();

			// Left edge of an 8-point band centered horizontally; for width 20 it is 6, so the
			// caps run from x 6 to 14 and the dash sits at x 10.
			nfloat nCenter = Frame.Width / 2 - 4;

			NSBezierPath path = new NSBezierPath();
			
			if(HasFeet)
			{
				path.MoveTo(new CGPoint(0 + nCenter, 1));
				path.LineTo(new CGPoint(8 + nCenter, 1));
				// A gap of 0 makes the cap a solid line.
				path.SetLineDash(new nfloat[] { 4, 0 }, 0);
				path.LineWidth = 2;
				path.Stroke();
			}
			
			if(HasHat)
			{
				path.MoveTo(new CGPoint(0 + nCenter, Bounds.Height - 1));
				path.LineTo(new CGPoint(8 + nCenter, Bounds.Height - 1));
				path.SetLineDash(new nfloat[] { 4, 0 }, 0);
				path.LineWidth = 2;
				path.Stroke();
			}

			if (m_fHasDash)
			{
				path.MoveTo(new CGPoint(4 + nCenter, 0));
				path.LineTo(new CGPoint(4 + nCenter, Bounds.Height));
				// The vertical line alternates 4 points drawn with 2 points blank.
				path.SetLineDash(new nfloat[] { 4, 2 }, 0);
				path.LineWidth = 2;
				path.Stroke();
			}

			// Restore the graphics context settigns (kind of like a Saved Game)
			gc.RestoreGraphicsState();
		}
	}
}
