/*
 * Shows an amount and its currency as two read-only labels in one view, with the value starting at
 * x 0 and the currency pinned to the right edge. Every text change and every frame-size change
 * goes through SetTextSize, which restyles both labels from the stored fonts and colours, fits
 * them and places them again. GetSetSize reports the width both texts need.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;
using Galvira.Forms;
using Galvira.Forms.Elements;
using Galvira.AppBase;
using ShinyTheme = Galvira.AppBase.AppTheme;

namespace Galvira.MacBackingShared
{
	public class BalanceValue : NSView
	{
		NSTextField m_aValue;
		NSFont m_aValueFont;
		NSColor m_aValueColor = ((ShinyTheme)ShinyTheme.Singleton).ShinyColorTextPrimary;

		NSTextField m_aCurrency;
		NSFont m_aCurrencyFont;
		NSColor m_aCurrencyColor = ((ShinyTheme)ShinyTheme.Singleton).ShinyColorTextPrimary;

		public BalanceValue() : base(new CGRect(0, 0, 100, 24))
		{
			init(NSFont.SystemFontOfSize(20), NSFont.SystemFontOfSize(16));
		}

		public BalanceValue(NSFont nValueFont, NSFont nCurrencyFont) : base(new CGRect(0, 0, 100, 24))
		{
			init(nValueFont, nCurrencyFont);
		}

		/// <summary>
		/// SetTextSize needs both labels to exist, since it styles and measures them. The view's
		/// height is then set to the value label's fitted height, and the SetFrameSize override
		/// lays the labels out again.
		/// </summary>
		private void init(NSFont nValueFont, NSFont nCurrencyFont)
		{
			m_aValueFont = nValueFont;
			m_aCurrencyFont = nCurrencyFont;
			
			m_aValue = ElementFactory.CreateLabel(string.Empty, true);
			m_aValue.Font = nValueFont;
			m_aValue.AutoresizingMask = NSViewResizingMask.NotSizable;
			AddSubview(m_aValue);

			m_aCurrency = ElementFactory.CreateLabel(string.Empty, true);
			m_aCurrency.Font = nCurrencyFont;
			m_aCurrency.AutoresizingMask = NSViewResizingMask.NotSizable;
			AddSubview(m_aCurrency);
			
			SetTextSize();
			SetFrameSize(new CGSize(100, m_aValue.Frame.Height));
			
		}

		/// <summary>
		/// The colour is only stored here. It reaches the labels the next time SetTextSize runs,
		/// through SetValue, SetCurrency or a frame-size change.
		/// </summary>
		public void SetColor(NSColor aColur)
		{

			m_aCurrencyColor = aColur;
			m_aValueColor = aColur;

		}

		public void SetCurrency(string sCurrency)
		{

			m_aCurrency.StringValue = sCurrency ?? string.Empty;
			SetTextSize();
		}

		public void SetValue(string sValue)
		{

			m_aValue.StringValue = sValue ?? string.Empty;
			SetTextSize();
		}

		private void SetTextSize()
		{
			//Val
			List<Foundation.NSObject> items = new List<Foundation.NSObject>();
			items.Add(m_aValueColor);
			items.Add(new NSMutableParagraphStyle());
			items.Add(m_aValueFont);
			List<Foundation.NSObject> keys = new List<Foundation.NSObject>() { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle, NSStringAttributeKey.Font };
			// Objects and keys are paired by index, so both lists must keep the order colour,
			// paragraph style, font.
			NSDictionary val = NSDictionary.FromObjectsAndKeys(items.ToArray(), keys.ToArray());
			m_aValue.AttributedStringValue = new Foundation.NSAttributedString(m_aValue.StringValue, val);

			//Cur
			items = new List<Foundation.NSObject>();
			items.Add(m_aCurrencyColor);
			items.Add(new NSMutableParagraphStyle());
			items.Add(m_aCurrencyFont);
			keys = new List<Foundation.NSObject>() { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle, NSStringAttributeKey.Font };
			val = NSDictionary.FromObjectsAndKeys(items.ToArray(), keys.ToArray());
			m_aCurrency.AttributedStringValue = new Foundation.NSAttributedString(m_aCurrency.StringValue, val);

			m_aCurrency.SizeToFit();
			m_aValue.SizeToFit();
			// The value takes whatever width the currency leaves, rounded up. In a 100-point view
			// with a 22.4-point currency label, the value spans 0 to 78 and the currency starts at
			// x 78.
			m_aValue.Frame = new CGRect(0, 0, Math.Ceiling(this.Bounds.Width - m_aCurrency.Bounds.Width), m_aValue.Bounds.Height);
			// With the value's bounds at origin zero, Y works out to the value height minus the
			// currency height. In this unflipped view, that lines the currency's top edge up with
			// the value's.
			m_aCurrency.SetFrameOrigin(new CGPoint(Math.Ceiling(this.Bounds.Width - m_aCurrency.Bounds.Width), m_aValue.Bounds.Height + m_aValue.Bounds.Top - m_aCurrency.Bounds.Height));
		}

		public override bool IsFlipped { get { return false; } }

		public override void SetFrameSize(CGSize newSize)
		{
			base.SetFrameSize(newSize);
			SetTextSize();
		}

		/// <summary>
		/// Each string's measured width gets 4 points added. For example, 10.2 and 40.5 become 14.2
		/// + 44.5 = 58.7, which is returned as 59.
		/// </summary>
		public int GetSetSize()
		{
			var curWidth = Galvira.Forms.Elements.TextView.WidthOfText(m_aCurrency.StringValue, m_aCurrency.Font) + 4;
			var valWidth = Galvira.Forms.Elements.TextView.WidthOfText(m_aValue.StringValue, m_aValue.Font) + 4;
			return (int)Math.Ceiling(curWidth + valWidth);
		}
	}
}
