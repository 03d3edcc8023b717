using System;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Forms.Elements;

namespace Galvira.Forms
	{
	/// <summary>
	/// The view of a static text component: an optional icon left of a read-only text that wraps over as many lines as it needs.
	/// In the banner style the text stands on the theme's panel background.
	/// </summary>
	public class FormStaticComponentImplView : NSView
		{
		private const int IMAGESIZE = 24;
		private const int PADDING = 8;
		private const int BANNERMARGIN = 8;

		private readonly NSImageView m_aImageView;
		private readonly NSTextField m_aTextField;
		private FormStaticStyle m_nStyle = FormStaticStyle.Plain;

		/// <summary>
		/// Creates the view without text or icon.
		/// </summary>
		public FormStaticComponentImplView() : base(new CGRect(0, 0, 0, IMAGESIZE))
			{
			// Hidden until an image is set. The hidden state also decides whether the text is
			// indented.
			m_aImageView = new NSImageView(new CGRect(0, 0, IMAGESIZE, IMAGESIZE))
				{
				ImageScaling = NSImageScale.ProportionallyDown,
				Hidden = true
				};
			AddSubview(m_aImageView);

			m_aTextField = ElementFactory.CreateMultiLineLabel(string.Empty);
			m_aTextField.Selectable = true;
			AddSubview(m_aTextField);
			}

		/// <summary>
		/// The font of the text.
		/// </summary>
		public NSFont Font
			{
			get { return m_aTextField.Font; }
			set
				{
				m_aTextField.Font = value;
				NeedsLayout = true;
				}
			}

		/// <summary>
		/// The alignment of the text.
		/// </summary>
		public NSTextAlignment Alignment
			{
			get { return m_aTextField.Alignment; }
			set { m_aTextField.Alignment = value; }
			}

		/// <summary>
		/// The text.
		/// </summary>
		public string Text
			{
			get { return m_aTextField.StringValue; }
			set
				{
				m_aTextField.StringValue = value ?? string.Empty;
				NeedsLayout = true;
				}
			}

		/// <summary>
		/// The icon left of the text, or null.
		/// </summary>
		public NSImage Image
			{
			get { return m_aImageView.Image; }
			set
				{
				m_aImageView.Image = value;
				m_aImageView.Hidden = value == null;
				NeedsLayout = true;
				}
			}

		/// <summary>
		/// Plain text, or a banner on the panel background.
		/// </summary>
		public FormStaticStyle Style
			{
			get { return m_nStyle; }
			set
				{
				m_nStyle = value;
				// The background colour and the corner radius need a backing layer.
				WantsLayer = true;
				if (Layer != null)
					{
					Layer.BackgroundColor = m_nStyle == FormStaticStyle.Banner ? AppThemeImplBase<NSColor>.Singleton.ShinyColorBackgroundPanel.CGColor : NSColor.Clear.CGColor;
					Layer.CornerRadius = m_nStyle == FormStaticStyle.Banner ? 4 : 0;
					}
				NeedsLayout = true;
				}
			}

		/// <summary>
		/// The size the view needs at the given width: the wrapped text's height, at least the icon's.
		/// </summary>
		public CGSize CellSizeForWidth(nfloat nWidth)
			{
			nfloat nMargin = _Margin;
			// For example, a banner with an icon at width 300 gives 300 - 2 * 8 - (24 + 8) = 252.
			nfloat nTextWidth = nWidth - 2 * nMargin - _TextLeft;
			// The floor of 1 keeps a very narrow view from measuring the text at zero or negative
			// width.
			if (nTextWidth < 1)
				{
				nTextWidth = 1;
				}
			nfloat nHeight = TextView.HeightOfText(Text, nTextWidth, Font);
			// With an icon the view is at least IMAGESIZE high, so a single short line still fits
			// the icon.
			if (!m_aImageView.Hidden && nHeight < IMAGESIZE)
				{
				nHeight = IMAGESIZE;
				}
			return new CGSize(nWidth, nHeight + 2 * nMargin);
			}

		/// <summary>
		/// Places the icon and the text.
		/// </summary>
		public override void Layout()
			{
			nfloat nMargin = _Margin;
			nfloat nTextLeft = nMargin + _TextLeft;
			// The view is not flipped, so the icon's y is counted from the top, level with the
			// first line of text.
			m_aImageView.Frame = new CGRect(nMargin, Bounds.Height - nMargin - IMAGESIZE, IMAGESIZE, IMAGESIZE);
			// Both sizes are clamped so a view smaller than its margins gives no negative frame.
			m_aTextField.Frame = new CGRect(nTextLeft, nMargin, (nfloat)Math.Max(1, (double)(Bounds.Width - nTextLeft - nMargin)), (nfloat)Math.Max(0, (double)(Bounds.Height - 2 * nMargin)));
			base.Layout();
			}

		private nfloat _Margin
			{
			get { return m_nStyle == FormStaticStyle.Banner ? BANNERMARGIN : 0; }
			}

		private nfloat _TextLeft
			{
			get { return m_aImageView.Hidden ? 0 : IMAGESIZE + PADDING; }
			}
		}
	}
