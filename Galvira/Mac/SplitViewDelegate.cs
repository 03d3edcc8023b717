using System;
using AppKit;
using Foundation;

namespace Galvira.Mac
	{
	/// <summary>
	/// The delegate of a split view that tells when the divider has moved (the subviews were resized).
	/// </summary>
	public class SplitViewDelegate : NSSplitViewDelegate
		{
		/// <summary>The divider has moved.</summary>
		public event EventHandler PositionDidChange;

		public override void DidResizeSubviews(NSNotification notification)
			{
			PositionDidChange?.Invoke(this, EventArgs.Empty);
			}
		}
	}
