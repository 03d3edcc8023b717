using AppKit;
using CoreGraphics;

namespace Galvira.Charting
{
	/// <summary>
	/// The view that shows a chart through its renderer. Here it draws nothing (DESIGN.md "Charts"): it holds the renderer
	/// and its layout values for the views that place it.
	/// </summary>
	public class ChartView : NSView
	{
		/// <summary>A chart view of a frame.</summary>
		public ChartView(CGRect aFrame)
			: base(aFrame)
		{
		}


		/// <summary>The renderer (null: an empty chart).</summary>
		public ChartRenderer Renderer
		{
			get { return m_aRenderer; }
			set
			{
				m_aRenderer = value;
				NeedsDisplay = true;
			}
		}

		private ChartRenderer m_aRenderer;

		/// <summary>The space above and below the drawing.</summary>
		public nfloat VPADDING { get; set; } = 8;

		/// <summary>True when the chart shows a badge with the value under the pointer.</summary>
		public bool HasBadge { get; set; } = true;
	}
}
