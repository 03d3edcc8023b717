/*
 * Keeps one child view centred inside this view. The child is as large as this view's frame, but
 * no larger than MaxSize in each dimension, and a zero dimension in MaxSize means no limit.
 */
using System;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;

namespace Galvira.Forms
{
	public class CenterView : NSView
	{
		NSView m_aCenterView;
		CGSize m_aMaxSize = CGSize.Empty;

		public CenterView(NSView aCenterView) : base()
		{
			m_aCenterView = aCenterView;
			this.AddSubview (m_aCenterView);
		}

		public CGSize MaxSize {
			get {
				return m_aMaxSize;
			}
			set {
				m_aMaxSize = value;
			}
		}

		public override void Layout ()
		{
			nfloat nWidth = m_aMaxSize.Width;
			// Example: a MaxSize width of 300 in a 500-wide frame gives a 300-wide child at x=100,
			// while a 200-wide frame gives the child all 200 at x=0.
			if ((nWidth==0) || ((this.Frame.Width < nWidth))) {
				nWidth = this.Frame.Width;
			}

			nfloat nHeight = m_aMaxSize.Height;
			if ((nHeight==0) || ((this.Frame.Height < nHeight))) {
				nHeight = this.Frame.Height;
			}

			if (m_aCenterView != null) {
				m_aCenterView.Frame = new CGRect (this.Frame.Width / 2 - nWidth / 2, this.Frame.Height / 2 - nHeight / 2, nWidth, nHeight);
			}
			base.Layout ();
		}

		public override void InvalidateIntrinsicContentSize ()
		{
			base.InvalidateIntrinsicContentSize ();
		}
	}
}
