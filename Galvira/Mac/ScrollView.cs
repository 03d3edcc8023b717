using AppKit;
using CoreGraphics;

namespace Galvira.Mac
	{
	/// <summary>
	/// A scroll view that can hand scroll events it can't use on to the view around it.
	/// </summary>
	public class ScrollView : NSScrollView
		{
		/// <summary>
		/// Creates the scroll view.
		/// </summary>
		public ScrollView()
			{
			}

		/// <summary>
		/// Creates the scroll view with its frame.
		/// </summary>
		public ScrollView(CGRect aFrame) : base(aFrame)
			{
			}

		/// <summary>
		/// True to pass scroll events to the enclosing view when the content fits and nothing can scroll.
		/// </summary>
		public bool AllowPassScrollEventToParent { get; set; }

		/// <summary>
		/// Scrolls, or passes the event on (see <see cref="AllowPassScrollEventToParent"/>).
		/// </summary>
		public override void ScrollWheel(NSEvent aEvent)
			{
			bool fContentFits = DocumentView == null || DocumentView.Frame.Height <= ContentSize.Height;
			if (AllowPassScrollEventToParent && fContentFits && NextResponder != null)
				{
				NextResponder.ScrollWheel(aEvent);
				}
			else
				{
				base.ScrollWheel(aEvent);
				}
			}
		}
	}
