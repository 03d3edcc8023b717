using AppKit;
using CoreGraphics;

namespace Galvira.Mac
	{
	/// <summary>
	/// A split view of the app's windows: a thin divider by default (the banking window's sidebar and detail area).
	/// </summary>
	public class SplitView : NSSplitView
		{
		/// <summary>
		/// Creates a split view of a frame.
		/// </summary>
		public SplitView(CGRect aFrame) : base(aFrame)
			{
			DividerStyle = NSSplitViewDividerStyle.Thin;
			}
		}
	}
