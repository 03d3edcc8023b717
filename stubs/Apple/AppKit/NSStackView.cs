// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the stack view: its views in a row or a column (leading ones first, trailing ones at the end), each at its fitting size.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSStackViewGravity : long
	{
		Leading = 1,
		Top = 1,
		Center = 2,
		Trailing = 3,
		Bottom = 3,
	}

	public enum NSStackViewDistribution : long
	{
		GravityAreas = -1,
		Fill = 0,
		FillEqually = 1,
		FillProportionally = 2,
		EqualSpacing = 3,
		EqualCentering = 4,
	}

	public enum NSUserInterfaceLayoutOrientation : long
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public enum NSLayoutConstraintOrientation : long
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public partial class NSView
	{
		/// <summary>Auto Layout priorities are not used by the stand-in's layout: kept only.</summary>
		public virtual void SetContentCompressionResistancePriority(float priority, NSLayoutConstraintOrientation orientation) { }
		public virtual void SetContentHuggingPriorityForOrientation(float priority, NSLayoutConstraintOrientation orientation) { }
	}

	public partial class NSStackView : NSView
	{
		readonly List<(NSView View, NSStackViewGravity Gravity)> m_vViews = new List<(NSView, NSStackViewGravity)>();

		public NSStackView() { }
		public NSStackView(CGRect frameRect) : base(frameRect) { }
		protected internal NSStackView(NativeHandle handle) : base(handle) { }

		public static NSStackView FromViews(NSView[] views)
		{
			var aStack = new NSStackView();
			foreach (NSView aView in views ?? new NSView[0])
				aStack.AddArrangedSubview(aView);
			return aStack;
		}

		public virtual NSUserInterfaceLayoutOrientation Orientation { get; set; } = NSUserInterfaceLayoutOrientation.Horizontal;
		/// <summary>
		/// Layout never reads Distribution, so each view keeps its fitting size whatever the
		/// property holds; in AppKit it decides how the arranged views fill the stack's length.
		/// </summary>
		public virtual NSStackViewDistribution Distribution { get; set; } = NSStackViewDistribution.GravityAreas;
		public virtual NSLayoutAttribute Alignment { get; set; }
		public virtual NSEdgeInsets EdgeInsets { get; set; }
		public virtual nfloat Spacing { get; set; } = 8;
		public virtual NSView[] ArrangedSubviews => m_vViews.Where(v => v.View.Superview == this).Select(v => v.View).ToArray();
		public virtual NSView[] Views => ArrangedSubviews;

		public virtual void AddView(NSView view, NSStackViewGravity gravity)
		{
			m_vViews.RemoveAll(v => v.View == view);
			m_vViews.Add((view, gravity));
			AddSubview(view);
			NeedsLayout = true;
		}
		public virtual void AddArrangedSubview(NSView view) => AddView(view, NSStackViewGravity.Leading);
		public virtual void RemoveView(NSView view)
		{
			m_vViews.RemoveAll(v => v.View == view);
			view.RemoveFromSuperview();
			NeedsLayout = true;
		}
		/// <summary>
		/// Both priorities are dropped in this stub; AppKit's stack view uses them to decide
		/// whether it grows past its views or clips them.
		/// </summary>
		public virtual void SetHuggingPriority(float priority, NSLayoutConstraintOrientation orientation) { }
		public virtual void SetClippingResistancePriority(float priority, NSLayoutConstraintOrientation orientation) { }

		IEnumerable<NSView> Visible => ArrangedSubviews.Where(v => !v.Hidden);

		/// <summary>The arranged views' fitting sizes, spaced and inset.</summary>
		public override CGSize FittingSize
		{
			get
			{
				NSView[] vViews = Visible.ToArray();
				nfloat nGaps = vViews.Length > 1 ? Spacing * (vViews.Length - 1) : 0;
				NSEdgeInsets e = EdgeInsets;
				if (Orientation == NSUserInterfaceLayoutOrientation.Horizontal)
					return new CGSize(vViews.Sum(v => (double)v.FittingSize.Width) + nGaps + e.Left + e.Right,
						(vViews.Length == 0 ? 0 : vViews.Max(v => (double)v.FittingSize.Height)) + e.Top + e.Bottom);
				return new CGSize((vViews.Length == 0 ? 0 : vViews.Max(v => (double)v.FittingSize.Width)) + e.Left + e.Right,
					vViews.Sum(v => (double)v.FittingSize.Height) + nGaps + e.Top + e.Bottom);
			}
		}

		/// <summary>Places the leading views from the start (left, or top), the trailing ones from the end, each at its fitting size.</summary>
		public override void Layout()
		{
			base.Layout();
			NSEdgeInsets e = EdgeInsets;
			CGRect b = Bounds;
			bool fHorizontal = Orientation == NSUserInterfaceLayoutOrientation.Horizontal;
			nfloat nStart = fHorizontal ? e.Left : e.Top;
			nfloat nEnd = (fHorizontal ? b.Width - e.Right : b.Height - e.Bottom);
			var vVisible = m_vViews.Where(v => v.View.Superview == this && !v.View.Hidden).ToList();
			// Center gravity views are placed here along with the leading ones; AppKit gives them
			// their own area, in the middle between the leading and trailing areas.
			foreach (var (aView, nGravity) in vVisible.Where(v => v.Gravity != NSStackViewGravity.Trailing))
				nStart = Place(aView, nStart, false) + Spacing;
			foreach (var (aView, nGravity) in Enumerable.Reverse(vVisible.Where(v => v.Gravity == NSStackViewGravity.Trailing).ToList()))
				nEnd = Place(aView, nEnd, true) - Spacing;
		}

		nfloat Place(NSView aView, nfloat nAt, bool fFromEnd)
		{
			NSEdgeInsets e = EdgeInsets;
			CGRect b = Bounds;
			CGSize s = aView.FittingSize;
			if (Orientation == NSUserInterfaceLayoutOrientation.Horizontal)
			{
				nfloat nHeight = nfloat.Min(s.Height, nfloat.Max(0, b.Height - e.Top - e.Bottom));
				nfloat x = fFromEnd ? nAt - s.Width : nAt;
				aView.Frame = new CGRect(x, e.Bottom + (b.Height - e.Top - e.Bottom - nHeight) / 2, s.Width, nHeight);
				return fFromEnd ? x : x + s.Width;
			}
			// vertical: "leading" is the top; the stand-in's views are not flipped
			nfloat nWidth = Alignment == NSLayoutAttribute.Width ? b.Width - e.Left - e.Right : nfloat.Min(s.Width, nfloat.Max(0, b.Width - e.Left - e.Right));
			nfloat yTop = fFromEnd ? nAt - s.Height : nAt;
			aView.Frame = new CGRect(e.Left, IsFlipped ? yTop : b.Height - yTop - s.Height, nWidth, s.Height);
			return fFromEnd ? yTop : yTop + s.Height;
		}
	}
}
