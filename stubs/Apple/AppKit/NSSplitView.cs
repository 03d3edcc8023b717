// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSSplitViewDividerStyle : long { Thick = 1, Thin = 2, PaneSplitter = 3 }

	public interface INSSplitViewDelegate { }

	/// <summary>The split view's delegate (Xamarin's model class): asked for the divider's limits, told when the subviews were resized.</summary>
	public class NSSplitViewDelegate : NSObject, INSSplitViewDelegate
	{
		public virtual nfloat SetMinCoordinateOfSubview(NSSplitView splitView, nfloat proposedMinimumPosition, nint dividerIndex) => proposedMinimumPosition;
		public virtual nfloat SetMaxCoordinateOfSubview(NSSplitView splitView, nfloat proposedMaximumPosition, nint dividerIndex) => proposedMaximumPosition;
		public virtual nfloat ConstrainSplitPosition(NSSplitView splitView, nfloat proposedPosition, nint subviewDividerIndex) => proposedPosition;
		public virtual bool CanCollapse(NSSplitView splitView, NSView subview) => false;
		public virtual bool ShouldAdjustSize(NSSplitView splitView, NSView view) => true;
		public virtual void Resize(NSSplitView splitView, CGSize oldSize) => splitView.AdjustSubviews();
		public virtual void DidResizeSubviews(NSNotification notification) { }
		public virtual void SplitViewWillResizeSubviews(NSNotification notification) { }
	}

	/// <summary>Subviews side by side (vertical divider) or stacked; AdjustSubviews lays them out along the split axis.</summary>
	public partial class NSSplitView : NSView
	{
		public NSSplitView() { }
		public NSSplitView(CGRect frameRect) : base(frameRect) { }
		protected internal NSSplitView(NativeHandle handle) : base(handle) { }

		public virtual bool IsVertical { get; set; }
		public virtual NSSplitViewDividerStyle DividerStyle { get; set; } = NSSplitViewDividerStyle.Thick;
		public virtual nfloat DividerThickness => DividerStyle == NSSplitViewDividerStyle.Thin ? 1 : 9;
		public virtual string AutosaveName { get; set; }
		public virtual NSSplitViewDelegate Delegate { get; set; }
		public virtual NSObject WeakDelegate { get => Delegate; set => Delegate = value as NSSplitViewDelegate; }

		/// <summary>Keeps each subview's size along the split axis but the last, which takes the rest; fits the other axis.</summary>
		public virtual void AdjustSubviews()
		{
			NSView[] vViews = Subviews ?? new NSView[0];
			nfloat nPos = 0;
			for (int i = 0; i < vViews.Length; i++) {
				NSView aView = vViews[i];
				bool fLast = i == vViews.Length - 1;
				if (IsVertical) {
					nfloat nWidth = fLast ? (nfloat)Math.Max(0, (double)(Frame.Width - nPos)) : aView.Frame.Width;
					aView.Frame = new CGRect(nPos, 0, nWidth, Frame.Height);
					nPos += nWidth + DividerThickness;
				}
				else {
					nfloat nHeight = fLast ? (nfloat)Math.Max(0, (double)(Frame.Height - nPos)) : aView.Frame.Height;
					aView.Frame = new CGRect(0, nPos, Frame.Width, nHeight);
					nPos += nHeight + DividerThickness;
				}
			}
			Delegate?.DidResizeSubviews(null);
		}

		/// <summary>Moves the divider: the subview before it gets the position as its size.</summary>
		public virtual void SetPositionOfDivider(nfloat position, nint dividerIndex)
		{
			NSView[] vViews = Subviews ?? new NSView[0];
			if (dividerIndex < 0 || dividerIndex >= vViews.Length - 1)
				return;
			NSView aView = vViews[dividerIndex];
			aView.Frame = IsVertical ? new CGRect(aView.Frame.X, aView.Frame.Y, position - aView.Frame.X, aView.Frame.Height)
				: new CGRect(aView.Frame.X, aView.Frame.Y, aView.Frame.Width, position - aView.Frame.Y);
			AdjustSubviews();
		}

		public virtual bool IsSubviewCollapsed(NSView subview) => false;
	}
}
