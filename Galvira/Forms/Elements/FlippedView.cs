using System;
using AppKit;
using CoreGraphics;

namespace Galvira.Forms.Elements
	{
	/// <summary>
	/// A plain view whose coordinates start top left (flipped) or bottom left, as asked.
	/// </summary>
	public class FlippedView : NSView
		{
		/// <summary>
		/// Readonly, because AppKit reads IsFlipped when placing subviews and drawing, so the value
		/// stays fixed for the life of the view.
		/// </summary>
		private readonly bool m_fFlipped;

		/// <summary>
		/// Creates the view; <paramref name="fFlipped"/> true puts the origin top left.
		/// </summary>
		public FlippedView(bool fFlipped)
			{
			m_fFlipped = fFlipped;
			}

		/// <summary>
		/// Creates the view with a frame; <paramref name="fFlipped"/> true puts the origin top left.
		/// </summary>
		public FlippedView(CGRect aFrame, bool fFlipped) : base(aFrame)
			{
			m_fFlipped = fFlipped;
			}

		/// <summary>
		/// True if the origin is top left.
		/// </summary>
		public override bool IsFlipped
			{
			get { return m_fFlipped; }
			}
		}
	}
