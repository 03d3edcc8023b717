// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// A view: frame, bounds and the subview tree with autoresizing; window membership (ViewWillMoveToWindow /
	/// ViewDidMoveToWindow); NeedsLayout and Layout(). Nothing is drawn (DrawRect is never called).
	/// </summary>
	public partial class NSView : NSResponder
	{
		/// <summary>The value of IntrinsicContentSize when a view has none.</summary>
		public static readonly nfloat NoIntrinsicMetric = -1;

		CGRect m_aFrame;
		CGPoint m_aBoundsOrigin;
		readonly List<NSView> m_aSubviews = new List<NSView>();
		readonly List<NSTrackingArea> m_aTrackingAreas = new List<NSTrackingArea>();
		readonly List<NSLayoutConstraint> m_aConstraints = new List<NSLayoutConstraint>();
		NSWindow m_aWindow;
		CALayer m_aLayer;
		bool m_fWantsLayer;

		public NSView() { }
		public NSView(CGRect frameRect) { m_aFrame = frameRect; }
		protected internal NSView(NativeHandle handle) : base(handle) { }

		// --- geometry ---

		/// <summary>Setting the frame goes through SetFrameOrigin and SetFrameSize, as in AppKit.</summary>
		public virtual CGRect Frame
		{
			get => m_aFrame;
			set
			{
				if (value.Location != m_aFrame.Location)
					SetFrameOrigin(value.Location);
				if (value.Size != m_aFrame.Size)
					SetFrameSize(value.Size);
			}
		}

		public virtual CGRect Bounds
		{
			get => new CGRect(m_aBoundsOrigin, m_aFrame.Size);
			set
			{
				m_aBoundsOrigin = value.Location;
				// Unlike AppKit, where a new bounds size scales the view's coordinate system and
				// leaves the frame alone, a differing size here resizes the frame.
				if (value.Size != m_aFrame.Size)
					SetFrameSize(value.Size);
			}
		}

		public virtual void SetFrameSize(CGSize newSize)
		{
			CGSize aOldSize = m_aFrame.Size;
			m_aFrame.Size = newSize;
			if (aOldSize != newSize)
				SizeChanged(aOldSize);
		}
		public virtual void SetFrameOrigin(CGPoint newOrigin) => m_aFrame.Location = newOrigin;
		public void SetBoundsOrigin(CGPoint newOrigin) => m_aBoundsOrigin = newOrigin;
		public virtual bool IsFlipped => false;
		/// <summary>
		/// Always the whole bounds, whereas AppKit leaves out the parts clipped by superviews or an
		/// enclosing scroll view.
		/// </summary>
		public virtual CGRect VisibleRect() => Bounds;
		public nfloat FrameRotation { get; set; }

		public virtual NSViewResizingMask AutoresizingMask { get; set; } = NSViewResizingMask.NotSizable;
		public virtual bool AutoresizesSubviews { get; set; } = true;
		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

		void SizeChanged(CGSize aOldSize)
		{
			NeedsLayout = true;
			if (AutoresizesSubviews)
				ResizeSubviewsWithOldSize(aOldSize);
		}

		public virtual void ResizeSubviewsWithOldSize(CGSize oldSize)
		{
			foreach (NSView aView in m_aSubviews.ToArray())
				aView.ResizeWithOldSuperviewSize(oldSize);
		}

		/// <summary>Applies the autoresizing mask the way AppKit does: the size change is shared among the flexible parts in proportion to their sizes.</summary>
		public virtual void ResizeWithOldSuperviewSize(CGSize oldSize)
		{
			if (Superview == null || AutoresizingMask == NSViewResizingMask.NotSizable)
				return;
			CGSize aNew = Superview.Frame.Size;
			CGRect r = m_aFrame;
			Share(aNew.Width - oldSize.Width, oldSize.Width, ref r.Location.X, ref r.Size.Width,
				NSViewResizingMask.MinXMargin, NSViewResizingMask.WidthSizable, NSViewResizingMask.MaxXMargin);
			Share(aNew.Height - oldSize.Height, oldSize.Height, ref r.Location.Y, ref r.Size.Height,
				NSViewResizingMask.MinYMargin, NSViewResizingMask.HeightSizable, NSViewResizingMask.MaxYMargin);
			if (r.Size.Width < 0) r.Size.Width = 0;
			if (r.Size.Height < 0) r.Size.Height = 0;
			Frame = r;
		}

		void Share(nfloat nDelta, nfloat nOld, ref nfloat nPos, ref nfloat nSize, NSViewResizingMask nMin, NSViewResizingMask nSizable, NSViewResizingMask nMax)
		{
			if (nDelta == 0)
				return;
			NSViewResizingMask nMask = AutoresizingMask;
			nfloat nMinPart = (nMask & nMin) != 0 ? nPos : 0;
			nfloat nSizePart = (nMask & nSizable) != 0 ? nSize : 0;
			nfloat nMaxPart = (nMask & nMax) != 0 ? nOld - nPos - nSize : 0;
			nfloat nTotal = nMinPart + nSizePart + nMaxPart;
			int nCount = ((nMask & nMin) != 0 ? 1 : 0) + ((nMask & nSizable) != 0 ? 1 : 0) + ((nMask & nMax) != 0 ? 1 : 0);
			if (nCount == 0)
				return;
			nfloat nMinShare, nSizeShare;
			if (nTotal > 0)
			{
				nMinShare = nDelta * nMinPart / nTotal;
				nSizeShare = nDelta * nSizePart / nTotal;
			}
			else
			{
				nMinShare = (nMask & nMin) != 0 ? nDelta / nCount : 0;
				nSizeShare = (nMask & nSizable) != 0 ? nDelta / nCount : 0;
			}
			nPos += nMinShare;
			nSize += nSizeShare;
		}

		public virtual CGSize IntrinsicContentSize => new CGSize(NoIntrinsicMetric, NoIntrinsicMetric);
		public virtual void InvalidateIntrinsicContentSize() => NeedsLayout = true;

		/// <summary>The intrinsic size where the view has one, else its frame size.</summary>
		public virtual CGSize FittingSize
		{
			get
			{
				CGSize aIntrinsic = IntrinsicContentSize;
				return new CGSize(aIntrinsic.Width >= 0 ? aIntrinsic.Width : m_aFrame.Width, aIntrinsic.Height >= 0 ? aIntrinsic.Height : m_aFrame.Height);
			}
		}

		/// <summary>
		/// Conversion only adds and subtracts frame and bounds origins up to the window, so flipped
		/// views, bounds scaling and rotation are not accounted for as they are in AppKit.
		/// </summary>
		public CGPoint ConvertPointToView(CGPoint aPoint, NSView aView) => Sub(Add(aPoint, WindowOrigin()), aView?.WindowOrigin() ?? CGPoint.Empty);
		public CGPoint ConvertPointFromView(CGPoint aPoint, NSView aView) => Sub(Add(aPoint, aView?.WindowOrigin() ?? CGPoint.Empty), WindowOrigin());
		public CGRect ConvertRectToView(CGRect aRect, NSView aView) => new CGRect(ConvertPointToView(aRect.Location, aView), aRect.Size);
		public CGRect ConvertRectFromView(CGRect aRect, NSView aView) => new CGRect(ConvertPointFromView(aRect.Location, aView), aRect.Size);

		CGPoint WindowOrigin()
		{
			CGPoint p = CGPoint.Empty;
			for (NSView v = this; v != null; v = v.Superview)
				p = new CGPoint(p.X + v.m_aFrame.X - v.m_aBoundsOrigin.X, p.Y + v.m_aFrame.Y - v.m_aBoundsOrigin.Y);
			return p;
		}
		static CGPoint Add(CGPoint a, CGPoint b) => new CGPoint(a.X + b.X, a.Y + b.Y);
		static CGPoint Sub(CGPoint a, CGPoint b) => new CGPoint(a.X - b.X, a.Y - b.Y);

		// --- the tree ---

		public virtual NSView Superview { get; private set; }
		public virtual NSView[] Subviews => m_aSubviews.ToArray();

		public virtual void AddSubview(NSView aView)
		{
			if (aView == null)
				throw new ArgumentNullException(nameof(aView));
			InsertSubview(aView, m_aSubviews.Count);
		}

		public virtual void AddSubview(NSView aView, NSWindowOrderingMode place, NSView otherView)
		{
			if (aView == null)
				throw new ArgumentNullException(nameof(aView));
			int nIndex = otherView == null ? (place == NSWindowOrderingMode.Below ? 0 : m_aSubviews.Count) : m_aSubviews.IndexOf(otherView);
			if (nIndex < 0)
				nIndex = m_aSubviews.Count;
			else if (otherView != null && place != NSWindowOrderingMode.Below)
				nIndex++;
			InsertSubview(aView, nIndex);
		}

		void InsertSubview(NSView aView, int nIndex)
		{
			if (aView.Superview == this)
			{
				int nOld = m_aSubviews.IndexOf(aView);
				m_aSubviews.RemoveAt(nOld);
				m_aSubviews.Insert(Math.Min(nOld < nIndex ? nIndex - 1 : nIndex, m_aSubviews.Count), aView);
				return;
			}
			aView.RemoveFromSuperview();
			aView.ViewWillMoveToSuperview(this);
			m_aSubviews.Insert(Math.Min(nIndex, m_aSubviews.Count), aView);
			aView.Superview = this;
			aView.NextResponder = this;
			aView.MoveToWindow(Window);
			aView.ViewDidMoveToSuperview();
			DidAddSubview(aView);
			NeedsLayout = true;
		}

		public virtual void RemoveFromSuperview()
		{
			NSView aSuper = Superview;
			if (aSuper == null)
				return;
			aSuper.WillRemoveSubview(this);
			ViewWillMoveToSuperview(null);
			aSuper.m_aSubviews.Remove(this);
			Superview = null;
			NextResponder = null;
			if (m_aWindow != null && m_aWindow.FirstResponder is NSView aFirst && (aFirst == this || aFirst.IsDescendantOf(this)))
				m_aWindow.MakeFirstResponder(null);
			MoveToWindow(null);
			ViewDidMoveToSuperview();
			aSuper.NeedsLayout = true;
		}

		public void ReplaceSubviewWith(NSView oldView, NSView newView)
		{
			int nIndex = m_aSubviews.IndexOf(oldView);
			if (nIndex < 0)
				return;
			oldView.RemoveFromSuperview();
			InsertSubview(newView, nIndex);
		}

		/// <summary>The deepest visible view under a point (in the superview's coordinates), or null.</summary>
		public virtual NSView HitTest(CGPoint aPoint)
		{
			if (Hidden || !Frame.Contains(aPoint))
				return null;
			CGPoint aLocal = new CGPoint(aPoint.X - Frame.X, aPoint.Y - Frame.Y);
			NSView[] vSubviews = Subviews ?? new NSView[0];
			for (int i = vSubviews.Length - 1; i >= 0; i--) {
				NSView aHit = vSubviews[i].HitTest(aLocal);
				if (aHit != null)
					return aHit;
			}
			return this;
		}

		public bool IsDescendantOf(NSView aView)
		{
			for (NSView v = this; v != null; v = v.Superview)
				if (v == aView)
					return true;
			return false;
		}

		public NSView AncestorSharedWithView(NSView aView)
		{
			for (NSView v = this; v != null; v = v.Superview)
				if (aView.IsDescendantOf(v))
					return v;
			return null;
		}

		public virtual void ViewWillStartLiveResize() { }
		public virtual void ViewDidEndLiveResize() { }
		public virtual bool InLiveResize => false;

		public virtual void ViewWillMoveToSuperview(NSView newSuperview) { }
		public virtual void ViewDidMoveToSuperview() { }
		public virtual void DidAddSubview(NSView subview) { }
		public virtual void WillRemoveSubview(NSView subview) { }

		// --- window ---

		public virtual NSWindow Window => m_aWindow;

		public virtual void ViewWillMoveToWindow(NSWindow newWindow) { }
		public virtual void ViewDidMoveToWindow() { }

		/// <summary>Moves this view and its subviews into a window (or out of it with null): all get ViewWillMoveToWindow, then all ViewDidMoveToWindow.</summary>
		internal void MoveToWindow(NSWindow aWindow)
		{
			if (m_aWindow == aWindow)
				return;
			var vViews = new List<NSView>();
			Collect(vViews);
			foreach (NSView v in vViews)
				v.ViewWillMoveToWindow(aWindow);
			foreach (NSView v in vViews)
				v.m_aWindow = aWindow;
			foreach (NSView v in vViews)
				v.ViewDidMoveToWindow();
		}

		void Collect(List<NSView> vViews)
		{
			vViews.Add(this);
			foreach (NSView v in m_aSubviews)
				v.Collect(vViews);
		}

		// --- visibility, layout, display ---

		bool m_fHidden;
		public virtual bool Hidden
		{
			get => m_fHidden;
			set
			{
				if (m_fHidden == value)
					return;
				m_fHidden = value;
				if (value && m_aWindow?.FirstResponder is NSView aFirst && aFirst.IsDescendantOf(this))
					m_aWindow.MakeFirstResponder(null);
				Superview?.SetNeedsLayoutFlag();
			}
		}
		public bool IsHiddenOrHasHiddenAncestor
		{
			get
			{
				for (NSView v = this; v != null; v = v.Superview)
					if (v.Hidden)
						return true;
				return false;
			}
		}

		bool m_fNeedsLayout = true;
		/// <summary>Set on new views and when the size changes; LayoutSubtreeIfNeeded then runs Layout().</summary>
		public virtual bool NeedsLayout
		{
			get => m_fNeedsLayout;
			set => m_fNeedsLayout = value;
		}
		void SetNeedsLayoutFlag() => NeedsLayout = true;

		/// <summary>
		/// Empty in this stub, whereas AppKit's default sets subview frames from their constraints;
		/// here constraints are never solved.
		/// </summary>
		public virtual void Layout() { }
		/// <summary>
		/// Never called by LayoutSubtreeIfNeeded here, unlike AppKit, which updates constraints
		/// before laying out.
		/// </summary>
		public virtual void UpdateConstraints() { }

		/// <summary>Runs Layout() on this view and then on each subview whose NeedsLayout is set (as AppKit does before a window is displayed).</summary>
		public virtual void LayoutSubtreeIfNeeded()
		{
			if (NeedsLayout)
			{
				NeedsLayout = false;
				NSViewController aController = NextResponder as NSViewController;
				if (aController != null && aController.IsViewLoaded && aController.View == this)
					aController.ViewWillLayout();
				else
					aController = null;
				Layout();
				aController?.ViewDidLayout();
			}
			foreach (NSView v in m_aSubviews.ToArray())
				v.LayoutSubtreeIfNeeded();
		}

		public virtual bool NeedsDisplay { get; set; }
		public virtual void SetNeedsDisplay() => NeedsDisplay = true;
		/// <summary>Whether a rectangle is to be drawn (nothing is drawn here: any rectangle that meets the bounds).</summary>
		public virtual bool NeedsToDraw(CGRect rect) => rect.IntersectsWith(Bounds);
		/// <summary>Asks the enclosing scroll view to show a rectangle (there is no scrolling here: true when it meets the bounds).</summary>
		public virtual bool ScrollRectToVisible(CGRect rect) => rect.IntersectsWith(Bounds);
		public virtual bool AcceptsTouchEvents { get; set; }
		public virtual NSViewLayerContentsPlacement LayerContentsPlacement { get; set; } = NSViewLayerContentsPlacement.ScaleAxesIndependently;
		public virtual NSUserInterfaceLayoutDirection UserInterfaceLayoutDirection { get; set; } = NSUserInterfaceLayoutDirection.LeftToRight;
		/// <summary>
		/// Adds to FrameRotation, whereas AppKit's rotateByAngle rotates the bounds; the frame
		/// geometry here ignores the rotation.
		/// </summary>
		public virtual void RotateByAngle(nfloat angle) => FrameRotation += angle;
		/// <summary>Prints the view: the print panel is the host's, printed as one line (`print <class>`).</summary>
		public virtual void Print(NSObject sender) => ConsoleHost.WriteLine("print " + GetType().Name);
		public virtual void SetNeedsDisplayInRect(CGRect invalidRect) => NeedsDisplay = true;
		/// <summary>
		/// Clears NeedsDisplay without calling DrawRect, whereas AppKit draws the view and its
		/// subviews.
		/// </summary>
		public virtual void Display() => NeedsDisplay = false;
		/// <summary>Scrolls the enclosing scroll view to the point. Nothing is drawn here and the console prints every visible view, so nothing changes.</summary>
		public virtual void ScrollPoint(CGPoint aPoint) { }
		public virtual void DisplayIfNeeded() => NeedsDisplay = false;
		public virtual void DrawRect(CGRect dirtyRect) { }
		public virtual nfloat AlphaValue { get; set; } = 1;

		public virtual bool WantsLayer
		{
			get => m_fWantsLayer;
			set
			{
				m_fWantsLayer = value;
				if (value && m_aLayer == null)
					m_aLayer = new CALayer();
			}
		}
		public virtual CALayer Layer { get => m_aLayer; set => m_aLayer = value; }

		NSAppearance m_aAppearance;
		public virtual NSAppearance Appearance { get => m_aAppearance; set => m_aAppearance = value; }
		public virtual NSAppearance EffectiveAppearance
		{
			get
			{
				for (NSView v = this; v != null; v = v.Superview)
					if (v.m_aAppearance != null)
						return v.m_aAppearance;
				return m_aWindow?.Appearance ?? NSApplication.SharedApplication.Appearance ?? NSAppearance.CurrentAppearance;
			}
		}

		// --- identity and help ---

		public virtual nint Tag { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual string Identifier { get; set; }
		public virtual NSView ViewWithTag(nint tag)
		{
			if (Tag == tag)
				return this;
			foreach (NSView v in m_aSubviews)
				if (v.ViewWithTag(tag) is NSView aFound)
					return aFound;
			return null;
		}

		public virtual string AccessibilityRole { get; set; }
		public virtual string AccessibilityLabel { get; set; }
		public virtual string AccessibilityTitle { get; set; }
		public virtual string AccessibilityHelp { get; set; }
		public virtual string AccessibilityIdentifier { get; set; }
		public virtual NSObject AccessibilityValue { get; set; }
		public virtual bool AccessibilityElement { get; set; }
		public virtual bool AccessibilityEnabled { get; set; } = true;
		public virtual bool AccessibilityDisclosed { get; set; }
		public virtual NSObject[] AccessibilityLabelUIElements { get; set; }

		// --- keyboard ---

		NSView m_aNextKeyView;
		NSView m_aPreviousKeyView;
		public virtual NSView NextKeyView
		{
			get => m_aNextKeyView;
			set
			{
				m_aNextKeyView = value;
				if (value != null)
					value.m_aPreviousKeyView = this;
			}
		}
		public virtual NSView PreviousKeyView => m_aPreviousKeyView;
		public virtual bool CanBecomeKeyView => AcceptsFirstResponder() && !IsHiddenOrHasHiddenAncestor;
		public virtual NSView NextValidKeyView
		{
			get
			{
				var aSeen = new HashSet<NSView>();
				for (NSView v = NextKeyView; v != null && aSeen.Add(v); v = v.NextKeyView)
					if (v.CanBecomeKeyView)
						return v;
				return null;
			}
		}

		/// <summary>Offers a key equivalent to this view's subviews; true when one handled it.</summary>
		public virtual bool PerformKeyEquivalent(NSEvent theEvent)
		{
			foreach (NSView v in m_aSubviews.ToArray())
				if (!v.Hidden && v.PerformKeyEquivalent(theEvent))
					return true;
			return false;
		}

		// --- tracking areas, constraints, drag and drop ---

		public virtual void AddTrackingArea(NSTrackingArea trackingArea) => m_aTrackingAreas.Add(trackingArea);
		public virtual void RemoveTrackingArea(NSTrackingArea trackingArea) => m_aTrackingAreas.Remove(trackingArea);
		public virtual NSTrackingArea[] TrackingAreas() => m_aTrackingAreas.ToArray();
		public virtual void UpdateTrackingAreas() { }

		public virtual NSLayoutConstraint[] Constraints => m_aConstraints.ToArray();
		public virtual void AddConstraint(NSLayoutConstraint constraint) { m_aConstraints.Add(constraint); NeedsLayout = true; }
		public virtual void AddConstraints(NSLayoutConstraint[] constraints) { m_aConstraints.AddRange(constraints); NeedsLayout = true; }
		public virtual void RemoveConstraint(NSLayoutConstraint constraint) => m_aConstraints.Remove(constraint);
		public virtual void RemoveConstraints(NSLayoutConstraint[] constraints) { foreach (var c in constraints) m_aConstraints.Remove(c); }

		string[] m_vDraggedTypes = new string[0];
		public virtual void RegisterForDraggedTypes(string[] newTypes) => m_vDraggedTypes = newTypes ?? new string[0];
		public virtual void UnregisterDraggedTypes() => m_vDraggedTypes = new string[0];
		public virtual string[] RegisteredDraggedTypes => m_vDraggedTypes;

		public virtual NSFocusRingType FocusRingType { get; set; } = NSFocusRingType.Default;

		/// <summary>The context menu for a mouse event: the view's Menu.</summary>
		public virtual NSMenu MenuForEvent(NSEvent theEvent) => Menu;

		public virtual nfloat LastBaselineOffsetFromBottom => 0;
		public virtual nfloat FirstBaselineOffsetFromTop => 0;
		public virtual NSEdgeInsets AdditionalSafeAreaInsets { get; set; }
		public virtual bool WantsUpdateLayer => false;
		public virtual void UpdateLayer() { }
	}

	/// <summary>A layout constraint is kept but not solved: views keep their frames.</summary>
	public class NSLayoutConstraint : NSObject
	{
		public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation,
			NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant)
			=> new NSLayoutConstraint { FirstItem = view1, FirstAttribute = attribute1, Relation = relation, SecondItem = view2,
				SecondAttribute = attribute2, Multiplier = multiplier, Constant = constant };
		public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, nfloat multiplier, nfloat constant)
			=> Create(view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);
		public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2)
			=> Create(view1, attribute1, relation, view2, attribute2, 1, 0);

		public NSObject FirstItem { get; private set; }
		public NSLayoutAttribute FirstAttribute { get; private set; }
		public NSLayoutRelation Relation { get; private set; }
		public NSObject SecondItem { get; private set; }
		public NSLayoutAttribute SecondAttribute { get; private set; }
		public nfloat Multiplier { get; private set; }
		public nfloat Constant { get; set; }
		/// <summary>
		/// Only stored: activating does not add the constraint to any view's Constraints, unlike
		/// AppKit, which installs it on the nearest common ancestor of its items.
		/// </summary>
		public bool Active { get; set; }
		public float Priority { get; set; } = 1000;
	}
}
