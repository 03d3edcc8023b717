/*
 * Draws a pop-up button cell in the same themed layout as the button cell: an optional image at
 * the left, a title cut off at the tail, and a drop-down arrow at the right while the cell is
 * enabled. The constructor measures line heights from the theme fonts, and CellSize and
 * GetSizeForItem build on those heights. Before Big Sur DrawBezelWithFrame fills and frames the
 * bezel itself. On Big Sur or later it draws nothing, and this class sets no layer styling of its
 * own.
 */
using System;
using System.Runtime.InteropServices;
using Galvira.AppBase;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.Forms;
using Galvira.Mac;

namespace Galvira.Forms.Elements
{
    public class PopUpButtonBasicCell : PopUpButtonCell
    {
        /// <summary>
        /// HMARGIN is the left inset of the image or title and is taken twice off the title width;
        /// PADDING pads the title height and separates the image from the title; VPADDING separates
        /// the title and subtitle lines when sizing.
        /// </summary>
        public const int HMARGIN = 8;
        public const int VMARGIN = 4;

        public const int PADDING = 4;
        public const int VPADDING = 2;
        NSFont m_aFont;
        NSFont m_aSubTitleFont;
		/// <summary>
		/// Fallback line heights, replaced in the constructor by measured values.
		/// </summary>
		NFloat m_aTitleHeight = 12;
		NFloat m_aSubTitleHeight = 10;
        /// <summary>
        /// Lower bound for the reported height; the default of -1 never exceeds a measured height,
        /// so it has no effect until a caller raises it.
        /// </summary>
        public NFloat MinimumHeight = -1;
        public PopUpButtonBasicCell()
        {
            PreferredEdge = NSRectEdge.MinYEdge;

            // The fonts are assigned before the height measurements below, which read them; if the
            // order were swapped, the measurements would run while the font fields are still null.
            m_aFont = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.Normal);
            m_aSubTitleFont = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.Small);

            // The sample string holds capitals, digits and descenders, so the measured height
            // spans a full line.
            m_aTitleHeight = _FittedString("aA123gG", m_aFont).Height;
            m_aSubTitleHeight = _FittedString("aA123gG", m_aSubTitleFont).Height;

            // Cached 18x18 arrow whose width reserves room at the right of the title.
            m_aDropDownImage = Galvira.Mac.Image.Resize(FormIconsSourceCollection.Singleton.GetImage(FormAccessory.DropDown), new CGSize(18, 18));
        }

        NSImage m_aDropDownImage;

        public override CGSize CellSize 
        { 
            get
            {
                // Keeps the base width and uses the title-only height, since no secondary text is
                // passed.
                return GetSizeForItem(base.CellSize.Width, Image, null);
            }
        }

        /// <summary>
        /// Example: a title of 14 gives 14 + 8 = 22; adding an 11-point subtitle gives 22 + 11 + 2
        /// = 35; a 32-point image leaves it at 35 because 35 is already taller.
        /// </summary>
        public CGSize GetSizeForItem(NFloat nWidth, NSImage aImage, string? sSecondary)
        {
            NFloat nHeight = m_aTitleHeight + (PADDING * 2);
            if (!string.IsNullOrEmpty(sSecondary))
            {
                nHeight = nHeight + m_aSubTitleHeight + VPADDING;
            }

            if (aImage != null)
            {
                if (nHeight < aImage.Size.Height)
                {
                    nHeight = aImage.Size.Height;
                }
            }

            return new CGSize(nWidth, Math.Max(nHeight, MinimumHeight));

        }

        public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
        {
            NSImage aImage = this.Image;
            string sTitle = Title;

            // The arrow appears only while the cell is enabled, but its width is subtracted from
            // the title either way; in a 200x30 view it lands at x = 178, y = 6.
            if (this.Enabled)
            {
                NSImage aDropImage = Galvira.Mac.Image.Resize(FormIconsSourceCollection.Singleton.GetImage(FormAccessory.DropDown), new CGSize(18, 18));
                aDropImage.Draw(new CGRect(inView.Frame.Width - aDropImage.Size.Width - 4, (inView.Frame.Height - aDropImage.Size.Height) / 2, aDropImage.Size.Width, aDropImage.Size.Height), new CGRect(0, 0, aDropImage.Size.Width, aDropImage.Size.Height), NSCompositingOperation.SourceOver, 1, true, null);
            }

            NFloat nLeft = HMARGIN;
            // Title width is the view width minus both margins and the arrow, e.g. 200 - 16 - 18 =
            // 166.
            NFloat nWidth = inView.Frame.Width - HMARGIN * 2 - m_aDropDownImage.Size.Width;

            if (aImage != null)
            {
                aImage.Draw(new CGRect(nLeft, (inView.Frame.Height - aImage.Size.Height) / 2, aImage.Size.Width, aImage.Size.Height), new CGRect(0, 0, aImage.Size.Width, aImage.Size.Height), NSCompositingOperation.SourceOver, 1, true, null);
                // A 16-point image moves the title to x = 28 and narrows it to 146.
                nLeft += aImage.Size.Width + PADDING;
                nWidth -= aImage.Size.Width + PADDING;
            }

            CGRect aTitleSize = _FittedString(sTitle ?? string.Empty, m_aFont);
            NFloat nTitleHeight = aTitleSize.Height;

#pragma warning disable
			NFloat nTitleTop = (inView.Frame.Height - nTitleHeight) / 2;
#pragma warning restore

            this._DrawString(sTitle, m_aFont, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary, new CGRect(nLeft, nTitleTop, nWidth, aTitleSize.Height));
        }

        /// <summary>
        /// Draws a single tail-truncated line at the given position and width; the returned rect
        /// uses the measured text height instead of the height passed in.
        /// </summary>
        private CGRect _DrawString(string sMessage, NSFont aFont, NSColor aColor, CGRect aRect)
        {
            var aStyle = new NSMutableParagraphStyle();
            aStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;

            NSObject[] vObjects = new NSObject[3] { aFont, aColor, aStyle };
            NSObject[] vKeys = new NSObject[3] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle };
            NSDictionary aAttributes = NSDictionary.FromObjectsAndKeys(vObjects, vKeys);


            var aString = new NSString(sMessage);

            CGRect aSize = aString.BoundingRectWithSize(new CGSize(9999f, 9999f), NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributes);
            var asfRect = new CGRect(aRect.Location.X, aRect.Location.Y, aRect.Width, aSize.Size.Height);

            aString.DrawString(asfRect, aAttributes);
            return asfRect;
        }
        /// <summary>
        /// Bounding rectangle of the text in the given font, measured against an effectively
        /// unbounded box.
        /// </summary>
        private static CGRect _FittedString(string sMessage, NSFont aFont)
        {
            NSObject[] vObjects = new NSObject[1] { aFont };
            NSObject[] vKeys = new NSObject[1] { NSStringAttributeKey.Font };
            NSDictionary aAttributes = NSDictionary.FromObjectsAndKeys(vObjects, vKeys);

            var aString = new NSString(sMessage);
            return aString.BoundingRectWithSize(new CGSize(9999f, 9999f), NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributes);
        }

        public override void DrawBezelWithFrame(CGRect frame, NSView controlView)
        {
            // On Big Sur or later this method paints nothing.
            if (!(MacVersion.IsBigSurOrHigher()))
            {
                if (this.Enabled) 
                {
                    // The enabled fill is painted first so the 1-point divider frame drawn next
                    // lies on top of it, both inset one point from the view edges.
                    FormTheme.ComponentColorEnabled.Set();
                    NSGraphics.RectFill(new CGRect(1, 1, controlView.Frame.Width - 2, controlView.Frame.Height - 2));

                    AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.Set();
                    NSGraphics.FrameRectWithWidth(new CGRect(1, 1, controlView.Frame.Width - 2, controlView.Frame.Height - 2), 1);
                }
                else
                {
                    // Disabled: only the inset area is filled, with no frame.
                    FormTheme.ComponentColorDisabled.Set();
                    NSGraphics.RectFill(new CGRect(1, 1, controlView.Frame.Width - 2, controlView.Frame.Height - 2));
                }
            }
        }
        void DrawString(string sMessage, NSFont aFont, NSColor aColor, CGRect aRect)
        {
            NSObject[] vObjects = new NSObject[2] { aFont, aColor };
            NSObject[] vKeys = new NSObject[2] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor };
            NSDictionary aAttributes = NSDictionary.FromObjectsAndKeys(vObjects, vKeys);


            var aString = new NSString(sMessage);

            CGRect aSize = aString.BoundingRectWithSize(new CGSize(9999f, 9999f), NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributes);
            var asfRect = new CGRect(aRect.Location.X, aRect.Location.Y, aSize.Size.Width, aSize.Size.Height);

            aString.DrawInRect(asfRect, aAttributes);
        }
        /// <summary>
        /// The focus ring covers the whole control view rather than only the cell frame.
        /// </summary>
        public override CGRect GetFocusRingMaskBounds(CGRect cellFrame, NSView controlView) 
        { 
            return controlView.Bounds;
        }
    }
}
