using System;
using AppKit;

namespace Galvira.Mac
	{
	/// <summary>
	/// The view that holds a form's rows: flipped (rows stack from the top) and telling when the user resized it.
	/// </summary>
	public class PlatformFormPanelView : NSView
		{
		/// <summary>
		/// Creates the view.
		/// </summary>
		public PlatformFormPanelView()
			{
			}

		/// <summary>
		/// Raised when a live resize by the user has ended.
		/// </summary>
		public event EventHandler LiveResize;

		/// <summary>
		/// The origin is at the top left, so that rows stack downwards.
		/// </summary>
		public override bool IsFlipped
			{
			get { return true; }
			}

		/// <summary>
		/// Raises <see cref="LiveResize"/>.
		/// </summary>
		public override void ViewDidEndLiveResize()
			{
			base.ViewDidEndLiveResize();
			LiveResize?.Invoke(this, EventArgs.Empty);
			}
		}
	}
