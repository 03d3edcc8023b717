/*
 * Draws a header row: an optional icon at the left, a single text line joining the title and
 * description, and a badge that sits just after the text. The title part is coloured with the
 * primary text colour and the description with the secondary one. Every change to the title, the
 * description or the badge text re-measures the text and moves the badge, so the badge always
 * follows the visible end of the text.
 */
using System;
using System.Runtime.InteropServices;
using CoreGraphics;
using AppKit;
using Foundation;
using Galvira.AppBase;
using Galvira.FinModel;
using Galvira.Mac;


namespace Galvira.MacBackingShared
{
	public class MainViewHeader : NSView
	{
		NSText m_aText;
		NSImageView m_aImageView;
		BadgeView m_aBadgeView;
		string m_sTitle;
		string m_sDescription;

		public MainViewHeader(NSImage aImage, string sTitle, string sDescription, NFloat fWidth, NFloat fHeight) : base(new CGRect(0, 0, fWidth, fHeight))
		{
			m_sTitle = sTitle;
			NSFont aFont = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.Header);

			m_sDescription = sDescription;

			if (aImage != null)
			{
				// Centres the icon vertically: a 40-point header with a 16-point image gives a top
				// of 20 - 8 = 12.
				int nTop = (int)((fHeight / 2) - (aImage.Size.Height / 2));
				m_aImageView = new NSImageView(new CGRect(0, nTop, aImage.Size.Width, aImage.Size.Height));
				m_aImageView.Image = aImage;
				m_aImageView.ImageAlignment = NSImageAlignment.Center;
				m_aImageView.ImageScaling = NSImageScale.None;
				AddSubview(m_aImageView);
			}

			m_aBadgeView = _CreateCircleView();
			m_aBadgeView.AutoresizingMask = NSViewResizingMask.MaxYMargin;
			m_aBadgeView.AutoresizesSubviews = true;
			AddSubview(m_aBadgeView);

			// A fixed 21-point line height; its vertical position is centred and then raised by 2,
			// so a 40-point header places it at 20 - 10.5 - 2 = 7.5.
			float fHeightText = 21;
			NFloat nTextPositionX = aImage == null ? 0 : aImage.Size.Width;

			m_aText = new NSText(new CGRect(nTextPositionX, fHeight / 2 - (fHeightText / 2f) - 2, fWidth - m_aBadgeView.Frame.Width - 8, 21));
			m_aText.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
			m_aText.Font = aFont;
			m_aText.Editable = false;
			m_aText.Selectable = false;
			m_aText.BackgroundColor = NSColor.Clear;

			AddSubview(m_aText);

			// Starts with the badge hidden and positioned.
			SetBadgeText(null);

			_SetTitleAndDescription();
		}

		public NSText Text
		{
			get { return m_aText; }
		}

		public NSColor TextColor
		{
			get { return m_aText.TextColor; }
			set { m_aText.TextColor = value; }
		}

		public string Description
		{
			get { return m_sDescription; }
			set
			{
				m_sDescription = value;
				_SetTitleAndDescription();
			}
		}

		/// <summary>
		/// Null, empty or whitespace-only text hides the badge; otherwise the badge is resized to
		/// fit the new text before it is placed.
		/// </summary>
		public void SetBadgeText(String sValue)
		{
			if (String.IsNullOrWhiteSpace(sValue))
			{
				m_aBadgeView.Hidden = true;
			}
			else
			{
				m_aBadgeView.Hidden = false;

				m_aBadgeView.StringValue = sValue;
				m_aBadgeView.SizeToFit();
			}

			_LayoutBadge();
		}

		public string Title
		{
			get
			{
				return m_sTitle;
			}
			set
			{
				m_sTitle = value;
				_SetTitleAndDescription();
			}
		}

		private BadgeView _CreateCircleView()
		{
			BadgeView aView = new BadgeView();
			aView.BackgroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBranding;
			aView.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBrandingText;

			return aView;
		}
		void _SetTitleAndDescription()
		{
			// The whole string is first set to the secondary colour and then only the first
			// Title.Length characters are recoloured, so the title and the description end up in
			// different colours.
			m_aText.TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
			m_aText.Value = m_sTitle + " " + m_sDescription;
			m_aText.SetTextColor(AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary, new NSRange(0, m_sTitle.Length));
			m_aText.SizeToFit();

			_LayoutBadge();
		}

		private void _LayoutBadge()
		{
			var nTextWidth = _WidthOfText(m_aText.Value, m_aText.Font);
			// Places the badge 8 points after the measured end of the text and centres it
			// vertically in the header.
			m_aBadgeView.SetFrameOrigin(new CGPoint(m_aText.Frame.X + nTextWidth + 8, (Frame.Height - m_aBadgeView.Frame.Height) / 2));
		}

		/// <summary>
		/// The very large constraint keeps the text from wrapping, so the result is the width of
		/// one line. A null font falls back to the system font at its default size, and null text
		/// measures as empty.
		/// </summary>
		static NFloat _WidthOfText(string sText, NSFont aFont = null)
		{
			CGSize constraintSize = new CGSize(99999, 99999);

			if (aFont == null)
			{
				aFont = NSFont.SystemFontOfSize(0);
			}

			var attributes = NSDictionary.FromObjectsAndKeys(new NSObject[] { aFont }, new NSObject[] { NSStringAttributeKey.Font });
			var rect = new NSString(sText ?? string.Empty).BoundingRectWithSize(constraintSize, NSStringDrawingOptions.UsesLineFragmentOrigin, attributes);

			return rect.Width;
		}
	}
}
