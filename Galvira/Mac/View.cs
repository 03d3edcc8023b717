using System;
using AppKit;
using CoreGraphics;

namespace Galvira.Mac
	{
	/// <summary>
	/// A view with an optional background colour and a border on chosen sides.
	/// </summary>
	public class View : NSView
		{
		/// <summary>
		/// The sides on which the border is drawn.
		/// </summary>
		[Flags]
		public enum BorderSides
			{
			/// <summary>No side.</summary>
			None = 0,
			/// <summary>Left side.</summary>
			Left = 1,
			/// <summary>Top side.</summary>
			Top = 2,
			/// <summary>Right side.</summary>
			Right = 4,
			/// <summary>Bottom side.</summary>
			Bottom = 8,
			/// <summary>All sides.</summary>
			All = Left | Top | Right | Bottom,
			}

		private NSColor m_aBackgroundColor;
		private NSColor m_aBorderColor;
		private bool m_fBorder;
		private nfloat m_nBorderLineWidth = 1;
		private BorderSides m_nDrawBorders = BorderSides.All;

		/// <summary>
		/// Creates an empty view.
		/// </summary>
		public View()
			{
			}

		/// <summary>
		/// Creates a view with the given frame.
		/// </summary>
		public View(CGRect aFrame) : base(aFrame)
			{
			}

		/// <summary>
		/// Background colour, or null for none.
		/// </summary>
		public NSColor BackgroundColor
			{
			get { return m_aBackgroundColor; }
			set { m_aBackgroundColor = value; NeedsDisplay = true; }
			}

		/// <summary>
		/// Colour of the border.
		/// </summary>
		public NSColor BorderColor
			{
			get { return m_aBorderColor; }
			set { m_aBorderColor = value; NeedsDisplay = true; }
			}

		/// <summary>
		/// True to draw the border.
		/// </summary>
		public bool Border
			{
			get { return m_fBorder; }
			set { m_fBorder = value; NeedsDisplay = true; }
			}

		/// <summary>
		/// Width of the border line.
		/// </summary>
		public nfloat BorderLineWidth
			{
			get { return m_nBorderLineWidth; }
			set { m_nBorderLineWidth = value; NeedsDisplay = true; }
			}

		/// <summary>
		/// The sides on which the border is drawn (all by default).
		/// </summary>
		public BorderSides DrawBorders
			{
			get { return m_nDrawBorders; }
			set { m_nDrawBorders = value; NeedsDisplay = true; }
			}

		/// <summary>
		/// Draws the background and the border.
		/// </summary>
		public override void DrawRect(CGRect aDirtyRect)
			{
			base.DrawRect(aDirtyRect);

			if (m_aBackgroundColor != null)
				{
				m_aBackgroundColor.SetFill();
				// The background is filled first, so the border is drawn on top of it.
				NSBezierPath.FillRect(Bounds);
				}

			// A border needs both the flag and a colour; either one missing draws no border.
			if (!m_fBorder || m_aBorderColor == null)
				{
				return;
				}

			m_aBorderColor.SetStroke();
			// DefaultLineWidth is a class-wide NSBezierPath setting. The static StrokeLine calls
			// below take their width from it.
			NSBezierPath.DefaultLineWidth = m_nBorderLineWidth;
			nfloat nInset = m_nBorderLineWidth / 2;
			nfloat nLeft = Bounds.Left + nInset;
			nfloat nRight = Bounds.Right - nInset;
			// CGRect.Top is min Y. In an unflipped view that is the visual bottom; in a flipped
			// view it is the visual top. nTop and nBottom therefore always name the visual sides.
			nfloat nBottom = IsFlipped ? Bounds.Bottom - nInset : Bounds.Top + nInset;
			nfloat nTop = IsFlipped ? Bounds.Top + nInset : Bounds.Bottom - nInset;
			if ((m_nDrawBorders & BorderSides.Left) != 0)
				{
				NSBezierPath.StrokeLine(new CGPoint(nLeft, nTop), new CGPoint(nLeft, nBottom));
				}
			if ((m_nDrawBorders & BorderSides.Right) != 0)
				{
				NSBezierPath.StrokeLine(new CGPoint(nRight, nTop), new CGPoint(nRight, nBottom));
				}
			if ((m_nDrawBorders & BorderSides.Top) != 0)
				{
				NSBezierPath.StrokeLine(new CGPoint(nLeft, nTop), new CGPoint(nRight, nTop));
				}
			if ((m_nDrawBorders & BorderSides.Bottom) != 0)
				{
				NSBezierPath.StrokeLine(new CGPoint(nLeft, nBottom), new CGPoint(nRight, nBottom));
				}
			}
		}
	}
