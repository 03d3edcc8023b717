using AppKit;
using CoreGraphics;

namespace Galvira.Mac
	{
	/// <summary>
	/// A titled, closable panel for forms, wizards and documents.
	/// </summary>
	public class Panel : NSPanel
		{
		/// <summary>
		/// Creates the panel (titled and closable, so that PerformClose works).
		/// </summary>
		public Panel() : base(new CGRect(0, 0, 400, 300), NSWindowStyle.Titled | NSWindowStyle.Closable, NSBackingStore.Buffered, false)
			{
			ReleasedWhenClosed = false;
			}
		}
	}
