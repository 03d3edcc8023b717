using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Forms.Elements;

namespace Galvira.Forms
	{
	/// <summary>
	/// A row of the selector's pop-up menu: icon, primary text with an optional second line, and a value text on the right.
	/// Picks its menu item on a click or Return/Enter/Space, like <see cref="MenuItemView"/>.
	/// </summary>
	public class FormSelectorComponentItemView : NSView
		{
		private const int HMARGIN = 8;
		private const int VMARGIN = 4;
		private const int PADDING = 4;
		private const int MINWIDTH = 120;

		private readonly NSMenuItem m_aMenuItem;
		/// <summary>
		/// Kept so the row is never narrower than the pop-up button, and never narrower than
		/// MINWIDTH.
		/// </summary>
		private readonly CGSize m_aCellSize;
		private NSImage m_aImage;
		private string m_sPrimary = string.Empty;
		private string m_sSecondary;
		private string m_sValue;

		/// <summary>
		/// Creates the row for its menu item; <paramref name="aCellSize"/> is the size of the pop-up button (its width is the row's least width).
		/// </summary>
		public FormSelectorComponentItemView(NSMenuItem aMenuItem, CGSize aCellSize) : base(new CGRect(CGPoint.Empty, aCellSize))
			{
			m_aMenuItem = aMenuItem;
			m_aCellSize = aCellSize;
			AccessibilityRole = NSAccessibilityRoles.MenuItemRole;
			AccessibilityElement = true;
			AccessibilityEnabled = true;
			}

		/// <summary>
		/// Sets what the row shows.
		/// </summary>
		public void SetItem(NSImage aImage, string sPrimary, string sSecondary, string sValue)
			{
			m_aImage = aImage;
			m_sPrimary = sPrimary ?? string.Empty;
			m_sSecondary = sSecondary;
			m_sValue = sValue;
			// The spoken title joins the three texts. Trim drops the spaces left by a missing
			// second line or value, so a lone "Apple" stays "Apple".
			AccessibilityTitle = (m_sPrimary + " " + (m_sSecondary ?? string.Empty) + " " + (m_sValue ?? string.Empty)).Trim();
			// The size depends on the texts and the icon, so the menu has to measure the row
			// again.
			InvalidateIntrinsicContentSize();
			NeedsDisplay = true;
			}

		/// <summary>
		/// The size of the row for its texts and icon.
		/// </summary>
		public override CGSize IntrinsicContentSize
			{
			get
				{
				nfloat nTextHeight = TextView.HeightOfText(m_sPrimary, 9999, _PrimaryFont);
				nfloat nTextWidth = TextView.WidthOfText(m_sPrimary, _PrimaryFont);
				if (!string.IsNullOrEmpty(m_sSecondary))
					{
					// The second line sits below the primary one with PADDING between them, the
					// same way DrawRect lays them out.
					nTextHeight += PADDING + TextView.HeightOfText(m_sSecondary, 9999, _SecondaryFont);
					nTextWidth = (nfloat)Math.Max((double)nTextWidth, (double)TextView.WidthOfText(m_sSecondary, _SecondaryFont));
					}
				nfloat nWidth = HMARGIN + nTextWidth + HMARGIN;
				if (m_aImage != null)
					{
					// The icon adds its width plus a gap, and the row is at least as tall as the
					// icon.
					nWidth += m_aImage.Size.Width + PADDING;
					nTextHeight = (nfloat)Math.Max((double)nTextHeight, (double)m_aImage.Size.Height);
					}
				if (!string.IsNullOrEmpty(m_sValue))
					{
					// The width adds up from left to right: margin, icon and gap, text, gap and
					// value, margin.
					nWidth += PADDING + TextView.WidthOfText(m_sValue, _PrimaryFont);
					}
				// For example, a 100-wide button gives a least width of 120 and a 200-wide one
				// gives 200. A 16-high text with no icon gives a height of 16 + 2 * 4 = 24.
				nfloat nMinWidth = m_aCellSize.Width > MINWIDTH ? m_aCellSize.Width : MINWIDTH;
				return new CGSize(nWidth < nMinWidth ? nMinWidth : nWidth, nTextHeight + 2 * VMARGIN);
				}
			}

		/// <summary>
		/// A click picks the row's item.
		/// </summary>
		public override void MouseUp(NSEvent theEvent)
			{
			_SelectItemAndCloseMenu();
			}

		/// <summary>
		/// The row can take the keyboard focus.
		/// </summary>
		public override bool CanBecomeKeyView => true;

		/// <summary>
		/// Return, Enter and Space pick the row's item.
		/// </summary>
		public override bool PerformKeyEquivalent(NSEvent theEvent)
			{
			if (theEvent.Type == NSEventType.KeyDown)
				{
				switch (theEvent.KeyCode)
					{
					// These are the key codes of the keys named in the summary. Any other key goes
					// on to the base class.
					case 36:
					case 76:
					case 49:
						_SelectItemAndCloseMenu();
						return true;
					}
				}
			return base.PerformKeyEquivalent(theEvent);
			}

		/// <summary>
		/// Draws the highlight, the icon and the texts.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
			{
			AppThemeImplBase<NSColor> aTheme = AppThemeImplBase<NSColor>.Singleton;
			// The highlight follows the menu item's state, so the view only paints it.
			if (m_aMenuItem != null && m_aMenuItem.Highlighted)
				{
				aTheme.ShinyColorBackgroundSelected.SetFill();
				NSGraphics.RectFill(Bounds);
				}

			nfloat nLeft = HMARGIN;
			nfloat nRight = Bounds.Width - HMARGIN;
			if (m_aImage != null)
				{
				m_aImage.Draw(new CGRect(nLeft, (Bounds.Height - m_aImage.Size.Height) / 2, m_aImage.Size.Width, m_aImage.Size.Height),
					new CGRect(0, 0, m_aImage.Size.Width, m_aImage.Size.Height), NSCompositingOperation.SourceOver, 1.0f);
				nLeft += m_aImage.Size.Width + PADDING;
				}

			// The value is placed first, from the right edge, so the texts only get the width left
			// of it.
			if (!string.IsNullOrEmpty(m_sValue))
				{
				nfloat nValueWidth = TextView.WidthOfText(m_sValue, _PrimaryFont);
				nRight -= nValueWidth;
				_DrawString(m_sValue, _PrimaryFont, aTheme.ShinyColorTextSecondary, new CGRect(nRight, (Bounds.Height - TextView.HeightOfText(m_sValue, 9999, _PrimaryFont)) / 2, nValueWidth, TextView.HeightOfText(m_sValue, 9999, _PrimaryFont)));
				nRight -= PADDING;
				}

			nfloat nPrimaryHeight = TextView.HeightOfText(m_sPrimary, 9999, _PrimaryFont);
			if (string.IsNullOrEmpty(m_sSecondary))
				{
				_DrawString(m_sPrimary, _PrimaryFont, aTheme.ShinyColorTextPrimary, new CGRect(nLeft, (Bounds.Height - nPrimaryHeight) / 2, nRight - nLeft, nPrimaryHeight));
				}
			else
				{
				nfloat nSecondaryHeight = TextView.HeightOfText(m_sSecondary, 9999, _SecondaryFont);
				// The view is not flipped, so y grows upward. The second line goes at the bottom
				// of the centred block and the primary line above it.
				nfloat nBottom = (Bounds.Height - nPrimaryHeight - PADDING - nSecondaryHeight) / 2;
				_DrawString(m_sSecondary, _SecondaryFont, aTheme.ShinyColorTextSecondary, new CGRect(nLeft, nBottom, nRight - nLeft, nSecondaryHeight));
				_DrawString(m_sPrimary, _PrimaryFont, aTheme.ShinyColorTextPrimary, new CGRect(nLeft, nBottom + nSecondaryHeight + PADDING, nRight - nLeft, nPrimaryHeight));
				}

			base.DrawRect(dirtyRect);
			}

		private static NSFont _PrimaryFont
			{
			get { return AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.Normal); }
			}

		private static NSFont _SecondaryFont
			{
			get { return AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.Small); }
			}

		private static void _DrawString(string sText, NSFont aFont, NSColor aColor, CGRect aRect)
			{
			NSObject[] vValues = { aFont, aColor };
			NSObject[] vKeys = { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor };
			NSDictionary aAttributes = NSDictionary.FromObjectsAndKeys(vValues, vKeys);
			new NSString(sText ?? string.Empty).DrawInRect(aRect, aAttributes);
			}

		private void _SelectItemAndCloseMenu()
			{
			// A row that is not in a menu has nothing to pick.
			if (m_aMenuItem?.Menu == null)
				{
				return;
				}
			// PerformActionForItem takes an index, so the item is looked up in its menu.
			nint nIndex = Array.IndexOf(m_aMenuItem.Menu.Items, m_aMenuItem);
			if (nIndex >= 0)
				{
				m_aMenuItem.Menu.PerformActionForItem(nIndex);
				}
			// The menu is closed even when the item was not found in it.
			m_aMenuItem.Menu.CancelTracking();
			}
		}
	}
