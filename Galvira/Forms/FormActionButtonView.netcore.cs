/*
 * Draws a button cell as a themed card: an optional tinted icon at the left, then a title with an
 * optional smaller subtitle under it, both wrapped to the width left after the icon. Colors come
 * from a FormMessageStyleConvertor built from the current Style and the app theme, and they are
 * dimmed when the cell is disabled. On Big Sur and later, BigSurBorder applies the background and
 * border to the control view's layer; on older systems DrawInteriorWithFrame paints them. CellSize
 * and CellSizeForBounds measure text with the same fonts and widths the drawing uses, so the
 * height follows the wrapped text. The tinted icon is cached and cleared whenever the source image
 * or style changes.
 */
using AppKit;
using System;
using Foundation;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms {
    /// <summary>
    /// Describe the visual style of an Action Button.  
    /// For example, you could use this view to draw a colored button with a title and
    /// subtitle using <see cref="Galvira.AppBase.AppTheme"/> fonts and colors.
    /// (for MacOS only)
    //
    // NOTE: Our implementation is not a "real" custom view, it is a ButtonCell draws 
    //       a rectangle with title and subtitle
    /// </summary>
    public class FormActionButtonView : NSButtonCell {

        /// <summary>
        /// Untinted icon as set by the caller; its width also moves where the text starts.
        /// </summary>
        NSImage m_aImageSource;
        /// <summary>
        /// Cache of the source image tinted with the style's text color; null means _TintedImage
        /// rebuilds it on the next draw.
        /// </summary>
        NSImage m_aTintedImage;
        string m_sSubTitle;
        /// <summary>
        /// Margins in points: VMARGIN above and below the text, HMARGIN at the left before the icon
        /// and at the right after the text.
        /// </summary>
        int VMARGIN = 12;
        int HMARGIN = 16;
        /// <summary>
        /// Private and never assigned in this class, so it stays 0 and every extra-spacing term in
        /// the layout math adds nothing.
        /// </summary>
        int VEXTRASPACING;
        FormMessageStyle m_nStyle;
		/// <summary>
		/// Maps the current Style to text and background colors; it is rebuilt when Style changes.
		/// </summary>
		FormMessageStyleConvertor<NSColor> m_aConvertor;
		NSFont m_aTitleFont;
        NSFont m_aSubTitleFont;

        public FormActionButtonView () {
            m_aTitleFont = App.UiTheme.GetFont (AppThemeFonts.TextBig);
            m_aSubTitleFont = App.UiTheme.GetFont (AppThemeFonts.Text);
			// m_nStyle still holds its default value here, so colors follow the default style
			// until Style is set.
			m_aConvertor = new FormMessageStyleConvertor<NSColor> (m_nStyle, App.UiTheme);
            this.BackgroundColor = NSColor.Clear;
        }

        public NSImage ActionImage {
            get => m_aImageSource;
            set {
                m_aImageSource = value;
                // Dropping the cached tint makes _TintedImage re-tint the new image on the next
                // draw.
                m_aTintedImage = null;
                // ControlView is dereferenced here, so the cell must already belong to a control
                // before an image is set.
                ControlView.SetNeedsDisplayInRect (ControlView.Bounds);
            }
        }

        public string SubTitle {
            get => m_sSubTitle;
            set {
                m_sSubTitle = value;
                ControlView.SetNeedsDisplayInRect (ControlView.Bounds);
            }
        }

        /// <summary>
        /// Left empty so AppKit paints no standard bezel; the background and border come from
        /// BigSurBorder or DrawInteriorWithFrame.
        /// </summary>
        public override void DrawBezelWithFrame (CGRect frame, NSView controlView) {
            // override: we need to fully handle drawing in DrawInteriorWithFrame
        }

        /// <summary>
        /// On Big Sur and later, puts a 1-point border with 4-point rounded corners and the theme
        /// fill on the control's layer. It runs again when Enabled, Style or CellSize changes or is
        /// read, because the colors depend on both the style and the enabled state.
        /// </summary>
        protected virtual void BigSurBorder () {
            if (ControlView != null && MacVersion.IsBigSurOrHigher ()) {
                ControlView.WantsLayer = true;
                ControlView.Layer.BorderWidth = 1;
                ControlView.Layer.CornerRadius = 4;
                ControlView.Layer.BorderColor = _ThemeBorderColor.CGColor;
                ControlView.Layer.BackgroundColor = _ThemeBackColor.CGColor;
            }
        }

        public override bool Enabled {
            get => base.Enabled;
            set {
                base.Enabled = value;
                // Reapplying the layer colors keeps the Big Sur border and fill in step with the
                // dimmed or normal theme colors.
                BigSurBorder ();
            }
        }

        public override void DrawInteriorWithFrame (CGRect cellFrame, NSView inView) {
            base.DrawInteriorWithFrame (cellFrame, inView);

            // Before Big Sur the fill and border are painted here, inset 1 point on each side, and
            // a fully transparent or clear color is skipped; on newer systems the layer set by
            // BigSurBorder does this instead.
            if (!MacVersion.IsBigSurOrHigher ()) {
                // backing color
                if (_ThemeBackColor.AlphaComponent != 0 && _ThemeBackColor != NSColor.Clear) {
                    _ThemeBackColor.Set ();
                    NSGraphics.RectFill (new CGRect (
                        1, 1 + VEXTRASPACING,
                        cellFrame.Width - 2, cellFrame.Height - 2 - (2 * VEXTRASPACING)
                    ));
                }

                // border
                if (_ThemeBorderColor.AlphaComponent != 0 && _ThemeBorderColor != NSColor.Clear) {
                    _ThemeBorderColor.Set ();
                    NSGraphics.FrameRectWithWidth (new CGRect (
                        1, 1 + VEXTRASPACING,
                        cellFrame.Width - 2, cellFrame.Height - 2 - (2 * VEXTRASPACING)
                    ), 1);
                }
            }

            // image
            var nxLeft = (nfloat)HMARGIN;
            // The icon is centered vertically at HMARGIN, blended with Multiply, and drawn at 30%
            // opacity when disabled; a null image draws nothing.
            var oimg = _TintedImage;
            oimg?.Draw (
                new CGRect (
                    new CGPoint (nxLeft, cellFrame.Size.Height / 2 - oimg.Size.Height / 2),
                    oimg.Size
                ),
                new CGRect (CGPoint.Empty, oimg.Size),
                NSCompositingOperation.Multiply,
                Enabled ? 1.0f : 0.3f,
                true,
                null
            );

            // draw text
            var nTextWidth = (int)_TextWidth;
            // Text starts after the icon plus a 12-point gap, or at HMARGIN with no icon, matching
            // the width _TextWidth measured.
            nxLeft = _TextStartLocation;
            // With a subtitle, the title uses the big theme font at VMARGIN, and the subtitle goes
            // under it, offset by the title's wrapped height plus a 4-point gap; CellSize adds up
            // the same sum.
            if (!string.IsNullOrEmpty(m_sSubTitle)) {
                var aFitSubTitle = _FittedString (m_sSubTitle, m_aSubTitleFont, nTextWidth);
                var aFitTitle = _FittedString (this.Title, m_aTitleFont, nTextWidth);

                // subtitle
                _DrawString (
                    m_sSubTitle,
                    m_aSubTitleFont,
                    _ThemeTextColor,
                    new CGRect (
                        _TextStartLocation,
                        VEXTRASPACING + VMARGIN + aFitTitle.Height + 4,
                        nTextWidth,
                        aFitSubTitle.Height
                    )
                );

                // title
                _DrawString (
                    Title,
                    m_aTitleFont,
                    _ThemeTextColor,
                    new CGRect (
                        _TextStartLocation,
                        VEXTRASPACING + VMARGIN,
                        nTextWidth,
                        aFitTitle.Height
                    )
                );
            } else {
                // Without a subtitle, the cell's own Font measures and draws the title instead of
                // the big title font.
                var aFit = _FittedString (this.Title, this.Font, nTextWidth);
                _DrawString (
                    this.Title,
                    this.Font,
                    _ThemeTextColor,
                    new CGRect (
                        nxLeft,
                        VEXTRASPACING + VMARGIN,
                        nTextWidth,
                        aFit.Height
                    )
                );
            }
        }

        // don't allow standard behavior
        public override CGRect DrawTitle (NSAttributedString title, CGRect frame, NSView controlView) {
            // Returning the frame without drawing stops the base cell from painting its title over
            // the custom text.
            return frame;
        }

        public override CGSize CellSize {
            get {
                // recalc cell height
                var aSize = base.CellSize;
                // Height is both margins plus the wrapped title height, plus the subtitle height
                // and a 4-point gap when a subtitle exists; the width comes from the base cell.
                // For example, a 20-point title and a 16-point subtitle give 12*2 + 20 + 16 + 4 =
                // 64.
                nfloat nTotalHeight = VMARGIN * 2 + VEXTRASPACING * 2;

                int nTextWidth = (int)_TextWidth;

                var aFitTitle = _FittedString (this.Title, m_aTitleFont, nTextWidth);
                nTotalHeight += aFitTitle.Height;

                if (!string.IsNullOrEmpty(m_sSubTitle)) {
                    var aFit = _FittedString (m_sSubTitle, m_aSubTitleFont, nTextWidth);
                    nTotalHeight += aFit.Height + 4;
                }

                // Reading the size also refreshes the Big Sur layer colors.
                BigSurBorder ();
                return new CGSize (aSize.Width, nTotalHeight);
            }
        }

        /// <summary>
        /// Left edge of the text is HMARGIN, plus the source image width and a 12-point gap when an
        /// image is set; a 24-point image gives 16 + 24 + 12 = 52.
        /// </summary>
        nfloat _TextStartLocation {
            get {
                nfloat nx = HMARGIN;
                if (m_aImageSource != null) {
                    nx += m_aImageSource.Size.Width + 12;
                }
                return nx;
            }
        }

        /// <summary>
        /// Width left for wrapping: a 300-point control with text starting at 52 gives 300 - 52 -
        /// 16 = 232. It reads ControlView.Frame, so it needs an attached control.
        /// </summary>
        nfloat _TextWidth {
            get => ControlView.Frame.Width - _TextStartLocation - HMARGIN;
        }

        /// <summary>
        /// A new style rebuilds the color convertor, drops the cached tint, refreshes the layer and
        /// redraws; assigning the same style does nothing.
        /// </summary>
        public FormMessageStyle Style {
            get => m_nStyle;
            set {
                if (m_nStyle != value) {
                    m_nStyle = value;
                    m_aConvertor = new FormMessageStyleConvertor<NSColor> (m_nStyle, App.UiTheme);
                    m_aTintedImage = null;
                    BigSurBorder ();
                    ControlView.SetNeedsDisplayInRect (ControlView.Bounds);
                }
            }
        }

        /// <summary>
        /// Same height sum as CellSize for the current control width, without touching the layer.
        /// </summary>
        public override CGSize CellSizeForBounds (CGRect bounds) {
            var aSize = base.CellSizeForBounds (bounds);
            nfloat nTotalHeight = VMARGIN * 2 + VEXTRASPACING;
            var nTextWidth = (int)_TextWidth;
            var aFitTitle = _FittedString (this.Title, m_aTitleFont, nTextWidth);
            nTotalHeight += aFitTitle.Height;
            if (!string.IsNullOrEmpty (m_sSubTitle)) {
                var aFit = _FittedString (m_sSubTitle, m_aSubTitleFont, nTextWidth);
                nTotalHeight += aFit.Height + 4;
            }
            return new CGSize (aSize.Width, nTotalHeight);
        }

        NSColor _ThemeTextColor {
            get {
                // When disabled, the ThemeDisabled variant of the style's text color is used.
                if (!this.Enabled) {
                    return m_aConvertor.TextColor.ThemeDisabled ();
				} else {
					return m_aConvertor.TextColor;
				}
            }
        }

        NSColor _ThemeBackColor {
            get {
                // Falls back to clear when there is no convertor or it has no background color;
                // that clear color is returned undimmed, so the fill stays invisible when
                // disabled.
                var aBgColor = m_aConvertor?.BackgroundColor ?? NSColor.Clear;

                if (m_aConvertor == null || m_aConvertor.BackgroundColor == null) {
                    aBgColor = NSColor.Clear;
				} else if (!this.Enabled) {
                    return aBgColor.ThemeDisabled ();
                }

                return aBgColor;
            }
        }

        NSColor _ThemeBorderColor {
            get {
                // The border reuses the text color, with the same clear fallback and disabled
                // dimming as the background.
                var aTextColor = m_aConvertor?.TextColor ?? NSColor.Clear;

                if (m_aConvertor == null || m_aConvertor.TextColor == null) {
                    aTextColor = NSColor.Clear;
                } else if (!this.Enabled) {
                    return aTextColor.ThemeDisabled ();
                }

                return aTextColor;
            }
        }

        NSColor _ThemeIconColor {
            get {
                // The icon tint ignores the enabled state; disabled icons are faded by the draw
                // opacity instead.
                return m_aConvertor.TextColor ?? NSColor.Clear;
            }
        }

        NSImage _TintedImage {
            get {
                // Tints the source image lazily and caches the result; with no source image it
                // returns null and caches nothing.
                if (m_aTintedImage != null) {
                    return m_aTintedImage;
                }
                if (m_aImageSource == null) {
                    return m_aImageSource;
                }

                m_aTintedImage = Galvira.Mac.Image.TintImage (m_aImageSource, _ThemeIconColor);

                return m_aTintedImage;
            }
        }

        /// <summary>
        /// UsesLineFragmentOrigin lets the text wrap over several lines inside aRect at word
        /// boundaries; the rect comes back unchanged.
        /// </summary>
        CGRect _DrawString (string sMessage, NSFont aFont, NSColor aColor, CGRect aRect) {
            var aParagraphStyle = new NSMutableParagraphStyle {
                LineBreakMode = NSLineBreakMode.ByWordWrapping
            };
            var atts = NSDictionary.FromObjectsAndKeys (
                new NSObject[] { aFont, aColor, aParagraphStyle },
                new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle }
            );

            var nss = new NSString (sMessage);
            nss.DrawString (aRect, NSStringDrawingOptions.UsesLineFragmentOrigin, atts);

            return aRect;
        }

        /// <summary>
        /// Measures the wrapped bounds of the text at nWidth with a 9999-point height cap, using
        /// the same line-fragment layout as _DrawString, so measured heights match what is drawn.
        /// </summary>
        CGRect _FittedString (string sMessage, NSFont aFont, int nWidth = 9999) {
            var atts = NSDictionary.FromObjectsAndKeys (
                new NSObject[] { aFont },
                new NSObject[] { NSStringAttributeKey.Font }
            );

            var nss = new NSString (sMessage);

            var fit = nss.BoundingRectWithSize (
                new CGSize (nWidth, 9999),
                NSStringDrawingOptions.UsesLineFragmentOrigin,
                atts
            );

            return fit;
        }
        

    }

}
