// --------------------------------------------------------------
using System;
using System.Runtime.InteropServices;

using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.Forms.Elements;
using Galvira.Mac;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
// --------------------------------------------------------------

namespace Galvira.MacBackingShared
{
    /// <summary>
    /// A notification card made of nested views: the cell holds a background view, which holds a
    /// rounded, layer-backed content view with the buttons, icon and labels.
    /// </summary>
    public sealed class ModelNotificationCell : NSView
    {
        public ModelNotificationCell(ModelNotification aInfoModel, CGRect aFrame) : base(aFrame)
        {
            this.m_aInfoModel = aInfoModel;
            var fDismissable = aInfoModel.Dismissable;

            var aConvertor = new ModelNotificationSeverityConvertor<NSColor>(aInfoModel.Severity, AppThemeImplBase<NSColor>.Singleton);
            if (m_aInfoModel.Severity == ModelNotificationSeverity.Info)
            {
                // Info notifications get no outer horizontal margin, so their card spans the full
                // width; other severities are inset by 12 on each side.
                m_nLeftHInnerMargin = 8;
                m_nHMARGIN = 0;
            }
            else
            {
                m_nHMARGIN = 12;
                m_nLeftHInnerMargin = 8;
            }


            // Colours come from the severity converter; a missing background colour falls back to
            // clear.
            m_aBackgroundColor = aConvertor.BackgroundColor ?? NSColor.Clear;
            m_aBorderColor = NSColor.Clear;
            m_nBorderWidth = 2;
            m_nRadius = 4;
            m_aIconTintColor = aConvertor.IconColor;
            m_aTextColor = aConvertor.TextColor;


            m_aBackgroundView = new NSView();
            m_aBackgroundView.WantsLayer = true;


            this.AddSubview(m_aBackgroundView);

            m_aContentView = new NSView();
            m_aContentView.WantsLayer = true;
            m_aContentView.Layer.BackgroundColor = m_aBackgroundColor.CGColor;
            m_aContentView.Layer.BorderColor = m_aBorderColor.CGColor;
            m_aContentView.Layer.BorderWidth = m_nBorderWidth;
            m_aContentView.Layer.CornerRadius = m_nRadius;


            this.m_aBackgroundView.AddSubview(m_aContentView);

            // The dismiss button exists only for dismissable notifications, and HitTest and Layout
            // check it for null.
            if (fDismissable)
            {
                var aButtonImage = FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", "FormCancel", m_aIconTintColor);
                m_aDismissButton = new NSButton(new CGRect(0, 0, EXPANDBUTTON, EXPANDBUTTON));
                m_aDismissButton.SetButtonType(NSButtonType.MomentaryChange);
                m_aDismissButton.BezelStyle = NSBezelStyle.RoundRect;
                m_aDismissButton.Bordered = false;
                m_aDismissButton.Image = Mac.Image.Resize(aButtonImage, new CGSize(18, 18));

                m_aContentView.AddSubview(m_aDismissButton);
            }

            NSImage aImage = null;
            var tstrIconLocName = m_aInfoModel.IconName;
            // An icon name that yields no image leaves m_aImageView null, and Layout then reserves
            // no icon space.
            if (!string.IsNullOrEmpty(tstrIconLocName))
                aImage = FormIconsSourceCollection.Singleton.GetImage(tstrIconLocName, m_aIconTintColor);

            if (aImage != null)
            {
                m_aImageView = new NSImageView(new CGRect(CGPoint.Empty, aImage.Size));
                m_aImageView.Image = aImage;
                m_aContentView.AddSubview(m_aImageView);
            }

            // The amount label is created only when AmountText is set. It is first built with the
            // Subject text, and its StringValue is then replaced by AmountText.
            if (!string.IsNullOrEmpty(m_aInfoModel.AmountText))
            {
                m_aAmountView = ElementFactory.CreateLabel(aInfoModel.Subject, true);
                m_aAmountView.Selectable = false;
                m_aAmountView.Bordered = false;
                m_aAmountView.AcceptsTouchEvents = false;
                // For Info notifications with a nonzero DecValue, the sign chooses the colour; for
                // example, -5 takes the minus-amount colour. All other cases use the severity's
                // text colour.
                if (m_aInfoModel.DecValue != 0m && m_aInfoModel.Severity == ModelNotificationSeverity.Info)
                    m_aAmountView.TextColor = m_aInfoModel.DecValue >= 0
                        ? AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPlusAmount
                        : AppThemeImplBase<NSColor>.Singleton.ShinyColorTextMinusAmount;
                else
                    m_aAmountView.TextColor = m_aTextColor;
                m_aAmountView.Alignment = NSTextAlignment.Right;
                m_aAmountView.AutoresizingMask = NSViewResizingMask.NotSizable;
                m_aAmountView.StringValue = aInfoModel.AmountText ?? string.Empty;
                m_aAmountView.Font = TITLEFONT;

                m_aContentView.AddSubview(m_aAmountView);
            }

            if (!string.IsNullOrEmpty(m_aInfoModel.Subject))
            {
                m_aTitle = ElementFactory.CreateMultiLineLabel(aInfoModel.Subject);
                m_aTitle.Selectable = false;
                m_aTitle.Bordered = false;
                m_aTitle.AcceptsTouchEvents = false;
                m_aTitle.BackgroundColor = NSColor.Clear;
                m_aTitle.TextColor = m_aTextColor;
                m_aTitle.Alignment = NSTextAlignment.Left;
                m_aTitle.Font = TITLEFONT;

                m_aContentView.AddSubview(m_aTitle);
            }


            // The description is always created, even with empty text, and starts hidden when the
            // model is collapsed.
            m_aDescription = ElementFactory.CreateMultiLineLabel(aInfoModel.BodyText ?? string.Empty);
            m_aDescription.Hidden = aInfoModel.IsCollapsed;
            m_aDescription.Selectable = false;
            m_aDescription.BackgroundColor = NSColor.Clear;
            m_aDescription.Bordered = false;
            m_aDescription.TextColor = m_aTextColor;
            m_aDescription.Alignment = NSTextAlignment.Left;
            m_aDescription.StringValue = aInfoModel.BodyText ?? string.Empty;
            m_aDescription.Font = DESCFONT;

            m_aContentView.AddSubview(m_aDescription);


            // The expand button is always created; _SetExpandButton hides and disables it for
            // notifications that cannot collapse.
            m_aExpandCollapseButton = new NSButton(new CGRect(0, 0, EXPANDBUTTON, EXPANDBUTTON));
            m_aExpandCollapseButton.SetButtonType(NSButtonType.MomentaryChange);
            m_aExpandCollapseButton.BezelStyle = NSBezelStyle.RoundRect;
            m_aExpandCollapseButton.Bordered = false;
            m_aExpandCollapseButton.AutoresizingMask = NSViewResizingMask.HeightSizable;
            m_aExpandCollapseButton.Title = string.Empty;

            m_aContentView.AddSubview(m_aExpandCollapseButton);

            // Ausgangszustand des Expand-Buttons einstellen
            _SetExpandButton();

            // Because of InVisibleRect, AppKit tracks the view's visible rectangle, so the bounds
            // passed at construction do not need to be updated after resizing.
            _CreateTrackingArea();

            if (m_aDismissButton != null)
                this.m_aDismissButton.Activated += DismissButton_Activated;

            // Only the model flag is changed here; the cell reads it again on its next Layout.
            this.m_aExpandCollapseButton.Activated += (s, e) =>
            {
                m_aInfoModel.IsCollapsed = !aInfoModel.IsCollapsed;
            };
        }

        /// <summary>
        /// Vertical space outside the card; Layout adds it to the cell height and starts the
        /// background view at MarginBottom.
        /// </summary>
        public float MarginTop
        {
            get { return m_vMarginTop; }
            set { m_vMarginTop = value; }
        }

        public float MarginBottom
        {
            get { return m_vMarginBottom; }
            set { m_vMarginBottom = value; }
        }

        /// <summary>
        /// Layout first measures the content, then sets the cell's own height, then places the
        /// subviews in bottom-left-origin coordinates measured down from the content view's top.
        /// GetCellHeight relies on the resulting Frame height.
        /// </summary>
        public override void Layout()
        {
            // Zustand des Expand-Buttons einstellen
            _SetExpandButton();


            // For example, a 400-point-wide non-Info cell gives 400 - 24 - 12 - 8 = 356 points for
            // text.
            var fLocalTitleWidth = Frame.Width - 2 * m_nHMARGIN - m_nRightHInnerMargin - m_nLeftHInnerMargin;
            NFloat ix = m_nLeftHInnerMargin;

            NFloat fLocalImageIconLeftPos = 0;

            // Breite abziehen für den sichtbaren Akkordeonknopf
            if (!m_aExpandCollapseButton.Hidden)
            {
                // The expression is -6 + 32 - 6 + 4 = 24, so the visible expand button takes 24
                // points of width and shifts the text right by the same amount.
                fLocalTitleWidth -= (EXPANDBLEED*-1 + EXPANDBUTTON-EXPANDBLEED+4);
                ix += EXPANDBLEED*-1 + EXPANDBUTTON - EXPANDBLEED+4;
            }

            //Breite abziehen für ein vorhandenes Bild
            if (!string.IsNullOrEmpty(m_aInfoModel.IconName) && m_aImageView != null)
            {
                fLocalImageIconLeftPos = ix;
                // A fixed 32 points is reserved for the icon, whatever the image's actual size.
                fLocalTitleWidth -= 32;
                ix += 32;
            }

            var fLocalAmountTitleWidth = fLocalTitleWidth;
            if (m_aAmountView != null)
            {
                // The amount label takes its natural size, and its width is subtracted only from
                // the title's width; the description keeps the full text width.
                var vsize = m_aAmountView.SizeThatFits(new CGSize(m_aContentView.Frame.Width, m_aContentView.Frame.Height));
                m_aAmountView.SetFrameSize(new CGSize(vsize.Width, vsize.Height));
                fLocalAmountTitleWidth -= m_aAmountView.Frame.Width;
            }

            // The content is at least 32 points high.
            NFloat fContentHeight = 32f;
            NFloat ndx = 0;

            if (m_aTitle != null)
            {
                // ndx is the title's single-line height, used later to centre its first line; ndy
                // adds the wrapped height below that centre. For example, a single-line height of
                // 17 and a wrapped height of 34 give 16 - 8.5 + 34 = 41.5, which exceeds 32.
                var vsizeH = m_aTitle.SizeThatFits(new CGSize(9999999f, 9999999f));
                ndx = vsizeH.Height;
                var vsize = m_aTitle.SizeThatFits(new CGSize(fLocalAmountTitleWidth, 9999999));
                NFloat ndy = (fContentHeight / 2 - ndx / 2) + vsize.Height;
                fContentHeight = (NFloat)Math.Max((double)fContentHeight, (double)ndy);
                m_aTitle.SetFrameSize(new CGSize(fLocalAmountTitleWidth, vsize.Height));
            }

            if (m_aDescription != null && !m_aInfoModel.IsCollapsed)
            {
                var vsize = m_aDescription.SizeThatFits(new CGSize(fLocalTitleWidth, 9999999));
                m_aDescription.SetFrameSize(new CGSize(fLocalTitleWidth, vsize.Height));
                // An expanded description adds an 8-point gap plus its wrapped height.
                fContentHeight += 8 + (m_aDescription.Frame.Height);
            }


            // The cell height is content + 16 of inner padding + both margins; for example, 41.5 +
            // 16 + 8 + 8 = 73.5.
            this.Frame = new CGRect(this.Frame.X, this.Frame.Y, this.Frame.Width, fContentHeight + 16 + m_vMarginTop + m_vMarginBottom);

            base.Layout();
                       
            // The background view excludes the horizontal margin on both sides and both vertical
            // margins, and the content view fills it.
            this.m_aBackgroundView.Frame = new CGRect(m_nHMARGIN, this.MarginBottom, this.Frame.Width - (2 * m_nHMARGIN), this.Frame.Height - m_vMarginTop - m_vMarginBottom);
            this.m_aContentView.Frame = new CGRect(0, 0, m_aBackgroundView.Frame.Width, m_aBackgroundView.Frame.Height);

            var vBleed = new NFloat(7);
            // Places the dismiss button in the top-right corner, shifted 4 points (7 - 3) beyond
            // the content edge.
            if (m_aDismissButton != null)
                m_aDismissButton.SetFrameOrigin(new CGPoint(m_aContentView.Frame.Width - m_aDismissButton.Frame.Width + vBleed - 3, m_aContentView.Frame.Height - m_aDismissButton.Frame.Height + vBleed - 3));


            if (!m_aExpandCollapseButton.Hidden)
            {
                // With ICON 24 and button size 32, the button's top is 8 points above the content
                // view's top edge (y = H - 40), and its left edge is 6 points left of the inner
                // margin.
                this.m_aExpandCollapseButton.Frame = new CGRect(m_nLeftHInnerMargin - EXPANDBLEED, m_aContentView.Frame.Height - (ICON - EXPANDBUTTON / 2) - EXPANDBUTTON, EXPANDBUTTON, EXPANDBUTTON);
            }

            if (!string.IsNullOrEmpty(m_aInfoModel.IconName) && m_aImageView != null)
            {
                this.m_aImageView.Frame = new CGRect(fLocalImageIconLeftPos, m_aContentView.Frame.Height - (ICON - m_aImageView.Frame.Height / 2) - m_aImageView.Frame.Height, m_aImageView.Frame.Width, m_aImageView.Frame.Height);
            }

            if (m_aAmountView != null)
            {
                var iy = m_aContentView.Frame.Height - (ICON - m_aAmountView.Frame.Height / 2) - m_aAmountView.Frame.Height;
                // The amount is right-aligned against the right inner margin.
                var ix1 = m_aContentView.Frame.Width - m_aAmountView.Frame.Width - m_nRightHInnerMargin;
                m_aAmountView.SetFrameOrigin(new CGPoint(ix1, iy));
            }

            if (m_aTitle != null)
            {
                var iy = m_aContentView.Frame.Height - (ICON - ndx / 2) - m_aTitle.Frame.Height;
                m_aTitle.SetFrameOrigin(new CGPoint(ix, iy));
            }


            if (m_aDescription != null && !m_aInfoModel.IsCollapsed)
            {
                if (m_aTitle != null)
                {
                    // The description sits 8 points below the title; without a title it takes the
                    // title's top position.
                    m_aDescription.SetFrameOrigin(new CGPoint(ix, m_aTitle.Frame.Y - 8 - m_aDescription.Frame.Height));
                }
                else
                {
                    var iy = m_aContentView.Frame.Height - (ICON - ndx / 2) - m_aDescription.Frame.Height;
                    m_aDescription.SetFrameOrigin(new CGPoint(ix, iy));
                }
            }

            m_aContentView.UpdateLayer();
        }

        /// <summary>
        /// Clicks on the two buttons reach them; any other result is replaced by the cell itself,
        /// so MouseDown fires on the cell instead of on the labels or the icon.
        /// </summary>
        public override NSView HitTest(CGPoint aPoint)
        {
            var aView = base.HitTest(aPoint);

            if (m_aDismissButton != null)
            {
                if (aView == m_aDismissButton)
                    return this.m_aDismissButton;
            }

            if (m_aExpandCollapseButton != null)
            {
                if (aView == m_aExpandCollapseButton)
                    return this.m_aExpandCollapseButton;
            }

            return this;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            // A click anywhere outside the buttons triggers the notification's action after the
            // base handling.
            OnActivated();
        }

        public override bool AcceptsFirstResponder()
        {
            return true;
        }

        private void OnActivated()
        {
            // Notifications with action None ignore clicks; all others are handed to the main
            // window controller.
            if (this.m_aInfoModel.Action != ModelNotificationAction.None)
            {
                var aInfoModel = this.m_aInfoModel;
                BankingMainWindowController.Shared.DoModelNotificationAction(aInfoModel);
            }
        }

        private void _CreateTrackingArea()
        {
            NSTrackingAreaOptions oOptionInfo = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInActiveApp | NSTrackingAreaOptions.AssumeInside | NSTrackingAreaOptions.InVisibleRect;
            var oTrackArea = new NSTrackingArea(this.Bounds, oOptionInfo, this, null);
            this.AddTrackingArea(oTrackArea);
        }

        /// <summary>
        /// Measures the height by building a throwaway cell at that width and running Layout on it.
        /// On Big Sur or later, 12 points less width is used. Every cell except the last drops its
        /// bottom margin, so with the default 8 a non-last cell is 8 points shorter.
        /// </summary>
        public static NFloat GetCellHeight(NFloat fWidth, ModelNotification aInfoModel, bool fIsLastNotification)
        {
            var fViewWidth = Mac.MacVersion.IsBigSurOrHigher() ? fWidth - 12 : fWidth;
            var aCell = new ModelNotificationCell(aInfoModel, new CGRect(0, 0, fViewWidth, 99));
            if(!fIsLastNotification)
            {
                aCell.MarginBottom = 0;
            }
            aCell.Layout();
            return aCell.Frame.Height;
        }

        private void _SetExpandButton()
        {
            var fExpanded = !m_aInfoModel.IsCollapsed;

            // Non-collapsible notifications get a hidden, disabled button, and Layout then
            // reserves no width for it.
            m_aExpandCollapseButton.Enabled = m_aInfoModel.IsCollapsible;
            m_aExpandCollapseButton.Hidden = !m_aInfoModel.IsCollapsible;
            // Expanded shows ChevronUp and collapsed shows ChevronRight, both tinted with the
            // severity's icon colour.
            m_aExpandCollapseButton.Image = fExpanded
                ? FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", "ChevronUp", m_aIconTintColor)
                : FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", "ChevronRight", m_aIconTintColor);
            m_aExpandCollapseButton.ToolTip = fExpanded
                ? Txt.Format("ModelNotificationCell_Expand")
                : Txt.Format("ModelNotificationCell_Collapse");

        }

        private void DismissButton_Activated(object obj, EventArgs args)
        {
            // Delegates dismissal to the model; the cell itself does nothing more.
            this.m_aInfoModel.Dismiss();
        }

        ModelNotification m_aInfoModel;
        NSButton m_aDismissButton;
        private const float VINNERMARGIN = 8f;
        private const float PADDING = 8f;
        /// <summary>
        /// The distance from the content view's top to the centre line of the icon, amount and
        /// title.
        /// </summary>
        private const float ICON = 24f;
        private const float DISMISSBUTTON = 28f;
        private const float MINHEIGHT = 48f;
        private float m_vMarginTop = VINNERMARGIN;
        private float m_vMarginBottom = VINNERMARGIN;
        /// <summary>
        /// Overwritten in the constructor with 0 or 12 according to severity.
        /// </summary>
        private float m_nHMARGIN = 16f;
        private int m_nBorderWidth;
        private int m_nRadius;
        /// <summary>
        /// Set to 8 in the constructor for every severity.
        /// </summary>
        public float m_nLeftHInnerMargin=12f;
        public float m_nRightHInnerMargin=12f;
        private NSView m_aContentView;
        private NSView m_aBackgroundView;
        private NSImageView m_aImageView;
        private NSTextField m_aAmountView;
        private NSTextField m_aTitle;
        private NSTextField m_aDescription;
        private NSButton m_aExpandCollapseButton;
        private NSColor m_aBackgroundColor = NSColor.Clear;
        private NSColor m_aBorderColor = NSColor.Clear;
        private NSColor m_aIconTintColor = NSColor.Clear;
        private NSColor m_aTextColor = NSColor.Clear;
        private static NSFont TITLEFONT = NSFont.BoldSystemFontOfSize(14);
        private static NSFont DESCFONT = NSFont.SystemFontOfSize(12);

        /// <summary>
        /// The side length of both buttons' square frames.
        /// </summary>
        NFloat EXPANDBUTTON = 32;
        /// <summary>
        /// How far the expand button extends left of the inner margin; it also enters the width
        /// reserved for the button.
        /// </summary>
        NFloat EXPANDBLEED = 6;
    }
}
