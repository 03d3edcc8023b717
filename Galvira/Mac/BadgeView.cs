using System;
using AppKit;
using CoreGraphics;

namespace Galvira.Mac
	{
	/// <summary>
	/// A small label on a coloured, rounded background (a count or a hint on a tab or a chart).
	/// </summary>
	public class BadgeView : NSView
		{
		private NSTextField m_aLabel;
		private CGSize m_aPadding = new CGSize(6, 1);
		private NSColor m_aBackgroundColor = NSColor.Red;

		/// <summary>
		/// Creates an empty badge.
		/// </summary>
		public BadgeView() : this(new CGRect(0, 0, 16, 16))
			{
			}

		/// <summary>
		/// Creates an empty badge with a frame.
		/// </summary>
		public BadgeView(CGRect aFrame) : base(aFrame)
			{
			m_aLabel = NSTextField.CreateLabel(string.Empty);
			m_aLabel.Alignment = NSTextAlignment.Center;
			m_aLabel.TextColor = NSColor.White;
			m_aLabel.Font = NSFont.SystemFontOfSize(10);
			AddSubview(m_aLabel);
			SizeToFit();
			}

		/// <summary>Space around the text.</summary>
		public CGSize Padding
			{
			get { return m_aPadding; }
			set { m_aPadding = value; SizeToFit(); }
			}

		/// <summary>The badge's colour.</summary>
		public NSColor BackgroundColor
			{
			get { return m_aBackgroundColor; }
			set { m_aBackgroundColor = value; NeedsDisplay = true; }
			}

		/// <summary>The text's colour.</summary>
		public NSColor TextColor
			{
			get { return m_aLabel.TextColor; }
			set { m_aLabel.TextColor = value; }
			}

		/// <summary>The badge's text.</summary>
		public string StringValue
			{
			get { return m_aLabel.StringValue; }
			set { m_aLabel.StringValue = value ?? string.Empty; SizeToFit(); }
			}

		/// <summary>
		/// Makes the badge as large as its text and padding (at least round).
		/// </summary>
		public void SizeToFit()
			{
			m_aLabel.SizeToFit();
			CGSize aText = m_aLabel.Frame.Size;
			nfloat nHeight = aText.Height + 2 * m_aPadding.Height;
			nfloat nWidth = (nfloat)Math.Max((double)nHeight, (double)(aText.Width + 2 * m_aPadding.Width));
			SetFrameSize(new CGSize(nWidth, nHeight));
			m_aLabel.Frame = new CGRect((nWidth - aText.Width) / 2, m_aPadding.Height, aText.Width, aText.Height);
			}

		/// <summary>
		/// Places the badge above a point, kept inside a frame.
		/// </summary>
		public void SetLocation(CGPoint aPoint, CGRect aBounds)
			{
			nfloat nX = aPoint.X - Frame.Width / 2;
			nX = (nfloat)Math.Max((double)aBounds.X, Math.Min((double)nX, (double)(aBounds.Right - Frame.Width)));
			nfloat nY = (nfloat)Math.Min((double)(aPoint.Y + 4), (double)(aBounds.Bottom - Frame.Height));
			SetFrameOrigin(new CGPoint(nX, nY));
			}

		public override void DrawRect(CGRect dirtyRect)
			{
			base.DrawRect(dirtyRect);
			if (m_aBackgroundColor == null)
				return;
			m_aBackgroundColor.SetFill();
			nfloat nRadius = Bounds.Height / 2;
			NSBezierPath.FromRoundedRect(Bounds, nRadius, nRadius).Fill();
			}
		}
	}
