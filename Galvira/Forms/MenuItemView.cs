/*
 * Draws a custom view for a menu item, showing an optional image, a primary line and an optional
 * secondary line, with a highlight fill. A mouse-up or one of three key codes runs the item's
 * action through its owning menu and then ends menu tracking. Other keys go to the base class
 * first; if the item is highlighted afterwards, its action runs without closing the menu. Fonts
 * and line heights are static and computed once, and PerferredHeight uses them to give the height
 * the drawing code expects.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Galvira.Forms
{
    public class MenuItemView : NSView
    { 
        private string                  m_sPrimary;
        private string                  m_sSecondary;
        private NSImage                 m_aImage;

        private static NSFont           g_aPrimaryFont;
        private static NSFont           g_aSecondaryFont;
        /// <summary>
        /// These heights come from each font's bounding rectangle and are set in the static
        /// constructor.
        /// </summary>
        private static NFloat           PrimaryFontHeight = 0;
        private static NFloat           SecondaryFontHeight = 0;
        private static int              MARGIN = 4;
        private static int              PADDING = 2;
        private NSMenuItem              m_aMenuItem;

        static MenuItemView()
        {
            g_aPrimaryFont = NSFont.MenuFontOfSize(12);
            g_aSecondaryFont = NSFont.MenuFontOfSize(11);
            PrimaryFontHeight = _HeightForFont(g_aPrimaryFont);
            SecondaryFontHeight = _HeightForFont(g_aSecondaryFont);
        }

        public MenuItemView(NSMenuItem aMenuItem, string sPrimary, string sSecondary, NSImage aImage)
        {
            m_aMenuItem = aMenuItem;
            m_sPrimary = sPrimary;
            m_sSecondary = sSecondary;
            m_aImage = aImage;

            // The accessibility attributes let assistive tools treat the view as a menu item
            // titled with the primary text.
            AccessibilityTitle = sPrimary;
            AccessibilityRole = NSAccessibilityRoles.MenuItemRole;
            AccessibilityElement = true;
            AccessibilityEnabled = true;
        }

        public override void MouseUp(NSEvent theEvent)
        {
            _SelectItemAndCloseMenu();
        }

        public override void KeyDown(NSEvent theEvent)
        {
            // The key goes through PerformKeyEquivalent and then still reaches the base class.
            PerformKeyEquivalent(theEvent);

            base.KeyDown(theEvent);
        }

        public override bool CanBecomeKeyView => true;

        public override bool PerformKeyEquivalent(NSEvent key)
        {
            if (key.Type == NSEventType.KeyDown)
            {
                // Each of the three listed key codes selects the item and closes the menu.
                switch (key.KeyCode)
                {
                    case 36:
                    case 76:
                    case 49:
                        _SelectItemAndCloseMenu();
                        return true;

                    default:
                        bool fResult = base.PerformKeyEquivalent(key);

                        // After the base class has handled the key, a highlighted item has its
                        // action performed and the menu stays open.
                        if (m_aMenuItem.Highlighted)
                        {
                            _SelectItem();
                        }

                        return fResult;
                }
            }
            else
                return base.PerformKeyEquivalent(key);
        }

        public NFloat PerferredHeight
        {
            get
            {
                // One primary line, plus a secondary line and a 2-point gap when secondary text
                // exists. An image can only raise this. Then a 4-point margin is added above and
                // below, so the total is max(image, P + S + 2) + 8.
                NFloat nHeight = PrimaryFontHeight;

                if (!String.IsNullOrWhiteSpace(m_sSecondary))
                {
                    nHeight += SecondaryFontHeight + PADDING;
                }

                if (m_aImage != null)
                {
                    nHeight = (NFloat)Math.Max(m_aImage.Size.Height, nHeight);
                }

                nHeight = nHeight + 2 * MARGIN;

                return nHeight;
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            if (m_aMenuItem.Highlighted)
            {
                Galvira.AppBase.AppThemeImplBase<NSColor>.Singleton.ShinyColorBackgroundSelected.SetFill();
                // The highlight fill covers the whole view before anything else is drawn.
                NSGraphics.RectFill(this.Bounds);
            }
            
            // Content starts 8 points in from the left. An image pushes the text right by its
            // width plus 2.
            int nMargin = 8;

            if (m_aImage != null)
            {
                m_aImage.Draw(new CGRect(nMargin, Frame.Height / 2 - m_aImage.Size.Height / 2, m_aImage.Size.Width, m_aImage.Size.Height), new CGRect(0, 0, m_aImage.Size.Width, m_aImage.Size.Height), NSCompositingOperation.SourceOver, 1.0f);

                nMargin += (int)m_aImage.Size.Width + PADDING;
            }
            
            if (String.IsNullOrWhiteSpace(m_sSecondary))
            {
                // A single line is centred vertically in the view.
                _DrawString(m_sPrimary, g_aPrimaryFont, Galvira.AppBase.AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary, new CGRect(nMargin, Frame.Height / 2 - PrimaryFontHeight / 2, Frame.Width, PrimaryFontHeight));
            }
            else
            {
                // The two lines and the gap between them form one block, centred vertically. The
                // secondary line sits at the bottom of the block and the primary line above it,
                // since y grows upward here.
                NFloat nTotalHeight = PrimaryFontHeight + (NFloat)PADDING + SecondaryFontHeight;

                _DrawString(m_sPrimary, g_aPrimaryFont, Galvira.AppBase.AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary, new CGRect(nMargin, Frame.Height / 2 - nTotalHeight / 2 + (NFloat)PADDING + SecondaryFontHeight, Frame.Width, PrimaryFontHeight));

                _DrawString(m_sSecondary, g_aSecondaryFont, Galvira.AppBase.AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary, new CGRect(nMargin, Frame.Height / 2 - nTotalHeight / 2, Frame.Width, SecondaryFontHeight));
            }
            
            base.DrawRect(dirtyRect);
        }

        private void _DrawString(string sMessage, NSFont aFont, NSColor aColor, CGRect aRect)
        {
            NSObject[] vValues = { aFont, aColor };
            NSObject[] vKeys   = { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor };
            NSDictionary aAttributtes  = NSDictionary.FromObjectsAndKeys(vValues, vKeys);

            NSString aMessage = new NSString(sMessage);
            // The very large limit makes the measurement follow the text's natural size. Only the
            // origin of the given rectangle is used when drawing.
            CGRect aFrame = aMessage.BoundingRectWithSize(new CGSize(9999, 9999), NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributtes);
            CGRect aCapturableRect = new CGRect(aRect.Location.X, aRect.Location.Y, aFrame.Size.Width, aFrame.Size.Height);

            aMessage.DrawInRect(aCapturableRect, aAttributtes);
        }

        private static NFloat _HeightForFont(NSFont aFont)
        {
            return aFont.BoundingRectForFont.Height;
        }

        private void _SelectItem()
        {
            // The menu performs the item's action by its index in the menu's item list.
            nint nIndex = Array.IndexOf(m_aMenuItem.Menu.Items, m_aMenuItem);
            m_aMenuItem.Menu.PerformActionForItem(nIndex);
            
            SetNeedsDisplayInRect(Bounds);

            // Every custom view in the menu is redrawn so that all of them repaint their highlight
            // state.
            foreach (NSMenuItem item in m_aMenuItem.Menu.Items)
            {
                if (item.View != null)
                {
                    item.View.SetNeedsDisplayInRect(item.View.Bounds);
                }
            }
        }

        private void _SelectItemAndCloseMenu()
        {
            _SelectItem();
            // Tracking is cancelled after the action has run, which closes the menu.
            m_aMenuItem.Menu.CancelTracking();
        }
    }
}
