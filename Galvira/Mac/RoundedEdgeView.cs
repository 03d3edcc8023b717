using System;
using AppKit;
using CoreGraphics;

namespace Galvira.Mac
	{
	/// <summary>
	/// A view whose background is filled with a colour, with a radius for each corner and a padding above and below the fill.
	/// </summary>
	public class RoundedEdgeView : NSView
		{
		private NSColor m_aBackgroundFillColor = NSColor.Clear;

		/// <summary>
		/// Creates an empty view.
		/// </summary>
		public RoundedEdgeView()
			{
			}

		/// <summary>
		/// Creates a view with a frame.
		/// </summary>
		public RoundedEdgeView(CGRect aFrame) : base(aFrame)
			{
			}

		/// <summary>Radius of the top left corner.</summary>
		public nfloat TopLeftRadius { get; set; }

		/// <summary>Radius of the top right corner.</summary>
		public nfloat TopRightRadius { get; set; }

		/// <summary>Radius of the bottom left corner.</summary>
		public nfloat BottomLeftRadius { get; set; }

		/// <summary>Radius of the bottom right corner.</summary>
		public nfloat BottomRightRadius { get; set; }

		/// <summary>Space above the filled background.</summary>
		public nfloat BackgroundColorPaddingTop { get; set; }

		/// <summary>Space below the filled background.</summary>
		public nfloat BackgroundColorPaddingBottom { get; set; }

		/// <summary>
		/// The colour the background is filled with.
		/// </summary>
		public NSColor BackgroundFillColor
			{
			get { return m_aBackgroundFillColor; }
			set
				{
				// A null value falls back to a clear colour, so this field is never null once set
				// through the property.
				m_aBackgroundFillColor = value ?? NSColor.Clear;
				NeedsDisplay = true;
				}
			}

		/// <summary>
		/// Makes every corner square.
		/// </summary>
		public void ResetCorners()
			{
			// The radius properties don't request a redraw themselves, so this call does it for
			// them.
			TopLeftRadius = TopRightRadius = BottomLeftRadius = BottomRightRadius = 0;
			NeedsDisplay = true;
			}

		/// <summary>
		/// Sets the radius of the corners given.
		/// </summary>
		public void SetCornerRadius(Corners nCorners, int nRadius)
			{
			if ((nCorners & Corners.TopLeft) != 0)
				TopLeftRadius = nRadius;
			if ((nCorners & Corners.TopRight) != 0)
				TopRightRadius = nRadius;
			if ((nCorners & Corners.BottomLeft) != 0)
				BottomLeftRadius = nRadius;
			if ((nCorners & Corners.BottomRight) != 0)
				BottomRightRadius = nRadius;
			// Corners not in nCorners keep their radius; Corners.None changes nothing but still
			// requests a redraw.
			NeedsDisplay = true;
			}

		public override void DrawRect(CGRect dirtyRect)
			{
			base.DrawRect(dirtyRect);
			if (m_aBackgroundFillColor == null)
				return;
			// In AppKit's unflipped coordinates min Y is the bottom edge. Example: height 40, top
			// padding 4, bottom padding 6 gives a fill from y 6 that is 30 high.
			CGRect aRect = new CGRect(Bounds.X, Bounds.Y + BackgroundColorPaddingBottom, Bounds.Width, Bounds.Height - BackgroundColorPaddingTop - BackgroundColorPaddingBottom);
			NSBezierPath aPath = new NSBezierPath();
			// Starts mid-way along the bottom edge so that each arc below begins on a straight
			// run. Each arc is tangent to both edges of its corner, going bottom right, top right,
			// top left, bottom left. A radius of 0 gives a square corner.
			aPath.MoveTo(new CGPoint(aRect.GetMidX(), aRect.GetMinY()));
			aPath.AppendPathWithArc(new CGPoint(aRect.GetMaxX(), aRect.GetMinY()), new CGPoint(aRect.GetMaxX(), aRect.GetMaxY()), BottomRightRadius);
			aPath.AppendPathWithArc(new CGPoint(aRect.GetMaxX(), aRect.GetMaxY()), new CGPoint(aRect.GetMinX(), aRect.GetMaxY()), TopRightRadius);
			aPath.AppendPathWithArc(new CGPoint(aRect.GetMinX(), aRect.GetMaxY()), new CGPoint(aRect.GetMinX(), aRect.GetMinY()), TopLeftRadius);
			aPath.AppendPathWithArc(new CGPoint(aRect.GetMinX(), aRect.GetMinY()), new CGPoint(aRect.GetMaxX(), aRect.GetMinY()), BottomLeftRadius);
			aPath.ClosePath();
			m_aBackgroundFillColor.SetFill();
			aPath.Fill();
			}
		}
	}
