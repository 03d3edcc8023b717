/*
 * Wraps the pop-up button in a custom ButtonCell that paints the face itself: a background fill,
 * an optional four-sided border, a drop-down arrow near the right edge, and then the content,
 * centered. The outer class's color properties only forward to that cell, so it must stay the
 * button's cell. Images are tinted per state and cached by tint color, and changing either image
 * clears the cache. A tracking area raises MouseIn and MouseOut when the pointer crosses the view.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{
    public class ShinyPopupButton : NSPopUpButton
    {
        #region Constructors

        /// <summary>
        /// The layer gives the whole control a 4-point rounded outline in the theme divider color,
        /// separate from any border the cell paints.
        /// </summary>
        public ShinyPopupButton(CGRect frame, bool fPullsDown) : base(frame, fPullsDown)
        {
            _CreateTrackingArea();
            // Every cast to ButtonCell in this class depends on this replacement; assigning
            // another cell type later would make those casts throw.
            this.Cell = new ButtonCell();
            IgnoresMultiClick = true;
            Bordered = false;
            WantsLayer = true;
            Layer.CornerRadius = 4f;
            Layer.BorderColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.CGColor;
            Layer.BorderWidth = 1f;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Clearing the cache makes the next draw re-tint the new image; otherwise a stale tinted
        /// copy of the old image would be reused.
        /// </summary>
        public override NSImage AlternateImage
        {
            get { return base.AlternateImage; }

            set
            {
                base.AlternateImage = value;
                ((ButtonCell)this.Cell).ClearCache();
            }
        }

        public override NSImage Image
        {
            get { return base.Image; }

            set
            {
                base.Image = value;
                ((ButtonCell)this.Cell).ClearCache();
            }
        }

        /// <summary>
        /// This and the color and border properties below hold no state of their own and read or
        /// write the matching field on the cell.
        /// </summary>
        public NSColor Tint
        {
            get
            {
                return ButtonCellRef.Tint;
            }
            set
            {
                ButtonCellRef.Tint = value;
            }
        }

        public int BorderWidth
        {
            get
            {
                return ButtonCellRef.BorderWidth;
            }
            set
            {
                ButtonCellRef.BorderWidth = value;
            }
        }

        public NSColor BorderColor
        {
            get
            {
                return ButtonCellRef.BorderColor;
            }
            set
            {
                ButtonCellRef.BorderColor = value;
            }
        }

        public NSColor BackgroundColor
        {
            get
            {
                return ButtonCellRef.BackgroundColor;
            }
            set
            {
                ButtonCellRef.BackgroundColor = value;
            }
        }

        public NSColor OnTint
        {
            get
            {
                return ButtonCellRef.OnTint;
            }
            set
            {
                ButtonCellRef.OnTint = value;
            }
        }

        public NSColor OnBackgroundColor
        {
            get
            {
                return ButtonCellRef.OnBackgroundColor;
            }
            set
            {
                ButtonCellRef.OnBackgroundColor = value;
            }
        }

        protected ButtonCell ButtonCellRef
        {
            get
            {
                return (ButtonCell)this.Cell;
            }
        }
        #endregion


        #region Inherited Methods

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);

            MouseIn?.Invoke(this, EventArgs.Empty);
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);

            MouseOut?.Invoke(this, EventArgs.Empty);
        }

        #endregion


        #region Private methods

        private void _CreateTrackingArea()
        {
            // With InVisibleRect, AppKit tracks the view's current visible rect instead of the
            // rect passed in, so the area follows resizes even though Bounds may still be empty in
            // the constructor.
            var trackingOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInActiveApp | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.AssumeInside;
            var area = new NSTrackingArea(this.Bounds, trackingOptions, this, null);
            this.AddTrackingArea(area);
        }

        #endregion


        #region Public Events

        /// <summary>
        /// These are public delegate fields rather than events, so outside code can assign or
        /// invoke them directly.
        /// </summary>
        public EventHandler MouseIn;
        public EventHandler MouseOut;

        #endregion


        #region Nested type: ButtonCell

        protected class ButtonCell : NSPopUpButtonCell
        {
            #region Constructors

            public ButtonCell() : base()
            {
                // Both arrows are built once at 18×18: accent-colored for the enabled state,
                // secondary-text-colored for the disabled one.
                m_aDropDownEnabled = FormIconsSourceCollection.Singleton.GetImage(FormAccessory.DropDown, AppThemeImplBase<NSColor>.Singleton.ShinyColorBrandingAccent).Resize(new CGSize(18, 18));
                m_aDropDownDisabled = FormIconsSourceCollection.Singleton.GetImage(FormAccessory.DropDown, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary).Resize(new CGSize(18, 18));
            }

            #endregion


            #region Properties

            public NSColor BackgroundColor
            {
                set
                {
                    m_aBackgroundColor = value;
                }
                get
                {
                    return m_aBackgroundColor;
                }
            }

            public NSColor Tint
            {
                set
                {
                    m_aTint = value;
                }
                get
                {
                    return m_aTint;
                }
            }


            public int BorderWidth
            {
                set
                {
                    m_nBorderWidth = value;
                }
                get
                {
                    return m_nBorderWidth;
                }
            }

            public NSColor BorderColor
            {
                set
                {
                    m_aBorderColor = value;
                }
                get
                {
                    return m_aBorderColor;
                }
            }

            public NSColor OnTint
            {
                set
                {
                    m_aOnTint = value;
                }
                get
                {
                    return m_aOnTint;
                }
            }

            public NSColor OnBackgroundColor
            {
                set
                {
                    m_aOnBackgroundColor = value;
                }
                get
                {
                    return m_aOnBackgroundColor;
                }
            }

            #endregion


            #region Public Methods

            /// <summary>
            /// Only the images are cleared; the cached colors may remain, but each lookup checks
            /// that the image is non-null before reusing it.
            /// </summary>
            public void ClearCache()
            {
                m_aTintedImageCached = null;
                m_aAlternativeTintedImageCached = null;
            }

            #endregion


            #region Private Methods

            /// <summary>
            /// Returns the main image tinted with aTint, keeping one cached copy per color. A
            /// repeated call with the same color returns the cache; a different color re-tints and
            /// replaces it. A null tint caches the image untinted, and a null Image returns null
            /// without caching anything.
            /// </summary>
            NSImage? _GetTintedImage(NSColor? aTint)
            {
                if (m_aTintedImageCached != null && aTint == m_aTintedImageColorCached)
                {
                    return m_aTintedImageCached;
                }

                if (Image == null)
                {
                    return null;
                }

                if (aTint == null)
                {
                    m_aTintedImageCached = Image;
                }
                else
                {
                    m_aTintedImageCached = Image.TintImage(aTint);
                }
                m_aTintedImageColorCached = aTint;
                return m_aTintedImageCached;
            }

            /// <summary>
            /// Same caching scheme as _GetTintedImage, but for AlternateImage, with its own slot so
            /// the two never overwrite each other.
            /// </summary>
            NSImage? _GetAltenativeTintedImage(NSColor? aTint)
            {
                if (m_aAlternativeTintedImageCached != null && aTint == m_aAlternativeTintedImageColorCached)
                {
                    return m_aAlternativeTintedImageCached;
                }

                if (AlternateImage == null)
                {
                    return null;
                }

                if (aTint == null)
                {
                    m_aAlternativeTintedImageCached = AlternateImage;
                }
                else
                {
                    m_aAlternativeTintedImageCached = AlternateImage.TintImage(aTint);
                }
                m_aAlternativeTintedImageColorCached = aTint;
                return m_aAlternativeTintedImageCached;
            }

            #endregion

            #region Inherited Members

            public override void DrawImage(CGRect cellFrame, NSView controlView)
            {
                var context = NSGraphicsContext.CurrentContext;

                NSColor aTint;
                nfloat alpha;
                if (Enabled)
                {
                    alpha = 1f;
                    // In the On state OnTint wins; when it is unset, the plain Tint is used.
                    aTint = (State == NSCellStateValue.On) ? (m_aOnTint ?? Tint) : Tint;
                }
                else
                {
                    // A disabled cell ignores both tints and draws in the secondary text color at
                    // 40% opacity.
                    alpha = 0.4f;
                    aTint = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
                }

                NSImage aImage;
                if (State == NSCellStateValue.On)
                {
                    aImage = _GetTintedImage(aTint);
                }
                else 
                {
                    // Off state prefers the alternate image and falls back to the main image when
                    // there is none.
                    aImage = _GetAltenativeTintedImage(aTint) ?? _GetTintedImage(aTint);
                }

                // The image keeps its natural size and is centered in the cell: a 100×30 frame
                // with an 18×18 image gives an origin of (41, 6).
                aImage?.Draw(new CGRect(cellFrame.Width/2 - aImage.Size.Width/2, cellFrame.Height/2 - aImage.Size.Height/2, aImage.Size.Width, aImage.Size.Height),
                              new CGRect(0, 0, aImage.Size.Width, aImage.Size.Height), NSCompositingOperation.SourceOver, alpha, true, null);
            }

            public override void DrawTitle(CGRect cellFrame, NSView controlView)
            {
                base.DrawTitle(cellFrame, controlView);
            }

            /// <summary>
            /// Narrows the title area by the arrow's width so the text stays clear of it: a
            /// 120-wide title rect becomes 102.
            /// </summary>
            public override CGRect TitleRectForBounds(CGRect theRect)
            {
                var result = base.TitleRectForBounds(theRect);
                return new CGRect(result.X, result.Y, result.Width - m_aDropDownEnabled.Size.Width, result.Height);
            }

            public override CGRect DrawTitle(NSAttributedString title, CGRect frame, NSView controlView)
            {
                return base.DrawTitle(title, frame, controlView);
            }

            /// <summary>
            /// Order matters: background, border and arrow are painted first, and the interior goes
            /// on top of them last.
            /// </summary>
            public override void DrawWithFrame(CGRect cellFrame, NSView inView)
            {
                var context = NSGraphicsContext.CurrentContext;

                NSColor aBackgroundColor = BackgroundColor;
                bool fDrawBackground = aBackgroundColor != NSColor.Clear && aBackgroundColor != null;
                bool fDrawBorder = m_aBorderColor != NSColor.Clear;

                if (fDrawBackground)
                {
                    aBackgroundColor.Set();
                    NSGraphics.RectFill(new CGRect(0, 0, cellFrame.Width, cellFrame.Height));
                }

                if (fDrawBorder)
                {
                    m_aBorderColor.Set();
                    // The border is four filled strips of m_nBorderWidth along the edges; with the
                    // default width of 0 they have no thickness.
                    NSGraphics.RectFill(new CGRect(0, cellFrame.Height - m_nBorderWidth, cellFrame.Width, m_nBorderWidth));
                    NSGraphics.RectFill(new CGRect(0, 0, cellFrame.Width, m_nBorderWidth));
                    NSGraphics.RectFill(new CGRect(0, 0, m_nBorderWidth, cellFrame.Height));
                    NSGraphics.RectFill(new CGRect(cellFrame.Width - m_nBorderWidth, 0, m_nBorderWidth, cellFrame.Height));
                }

                if (Enabled)
                {
                    // The arrow's right edge sits 8 points in from the cell's right side and is
                    // centered vertically: a 30-high frame and an 18-high arrow give y = 6.
                    m_aDropDownEnabled.Draw(new CGRect(cellFrame.Width - 8 - m_aDropDownEnabled.Size.Width, cellFrame.Height / 2 - m_aDropDownEnabled.Size.Height / 2, m_aDropDownEnabled.Size.Width, m_aDropDownEnabled.Size.Height));
                }
                else
                {
                    m_aDropDownDisabled.Draw(new CGRect(cellFrame.Width - 8 - m_aDropDownDisabled.Size.Width, cellFrame.Height / 2 - m_aDropDownDisabled.Size.Height / 2, m_aDropDownDisabled.Size.Width, m_aDropDownDisabled.Size.Height));
                }


                DrawInteriorWithFrame(cellFrame, inView);
            }

            #endregion

            #region Private Members

            private NSColor m_aBackgroundColor;
            private NSColor m_aTint;
            private NSColor m_aOnTint;
            private NSColor m_aOnBackgroundColor;

            private int m_nBorderWidth;
            private NSColor m_aBorderColor = NSColor.Grid;

            private NSColor? m_aTintedImageColorCached;
            private NSColor? m_aAlternativeTintedImageColorCached;

            private NSImage? m_aTintedImageCached;
            private NSImage? m_aAlternativeTintedImageCached;


            private NSImage m_aDropDownEnabled;
            private NSImage m_aDropDownDisabled;

            #endregion
        }
        #endregion
    }
}
