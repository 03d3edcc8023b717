/*
 * Builds the header row for one account group in the home list, laying out a chevron button, an
 * optional group icon, the group name and its balance on one 30-point line. The group is held
 * through a WeakReference, so the cell does not keep it alive, and every member reads it through
 * LocalGroup. Of the members that use the group, only IndentedDivider and the button handler check
 * whether it has been collected. The overrides supply the group's data to HomeBaseCell, and
 * CalculateHeight reuses the base calculation with this header height.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using System.Collections.Generic;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.BankingForms;
using Galvira.BankingViews;

namespace Galvira.MacBackingShared {
    public class HomeGroupCell : HomeBaseCell
    {
        WeakReference m_aAcctGroupWeakReference;

        /// <summary>
        /// CalculateHeight, GetHeaderHeight and the vertical centring in AddHeaderItem all read
        /// this value, so changing it moves the whole header line together.
        /// </summary>
        static float HEADERHEIGHT = 30;

        // Control Elements
        NSTextField m_aBalanceField;
        NSTextField m_aTotalLabel;
        NSImageView m_aImageView;

        /// <summary>
        /// Gives both the side of the square chevron button and the initial height of the name
        /// label.
        /// </summary>
        const float LABLEHEIGHT = 32;

        NSButton m_aExpandCollapseButton;

        public HomeGroupCell(HomeView aHomeView, AcctGroup aAcct, NFloat nWidth):base(aHomeView, nWidth) {
           m_aAcctGroupWeakReference = new WeakReference(aAcct);
            _Init();
        }

        AcctGroup LocalGroup {
            get {
                return m_aAcctGroupWeakReference.Target as AcctGroup;
            }
        }

        internal static float CalculateHeight(int nItems) {
            return HomeBaseCell.CalculateHeight(nItems, HEADERHEIGHT);

        }

        protected override int GetHeaderHeight() {
            return (int)HomeGroupCell.HEADERHEIGHT;
        }

        /// <summary>
        /// The chevron points right when the group is collapsed and up when it is expanded, with a
        /// matching tooltip and accessibility title. The balance is sized to its text and pinned 12
        /// points from the right edge. The name starts after the icon slot and gets exactly the
        /// remaining width, so the two never overlap.
        /// </summary>
        protected override void AddHeaderItem(float fPositionYOffset) {
            AcctGroup aGroup = GetGroup();
            bool fHasAccts = aGroup.GetAccts().Length > 0;
            string sName = aGroup.ListPrimaryText ?? string.Empty;
            bool fIsCollapsed = aGroup.IsCollapsed;
            m_aExpandCollapseButton = new NSButton(new CGRect(4 ,fPositionYOffset, LABLEHEIGHT, LABLEHEIGHT));
            m_aExpandCollapseButton.SetButtonType(NSButtonType.MomentaryChange);
            m_aExpandCollapseButton.BezelStyle = NSBezelStyle.RoundRect;
            m_aExpandCollapseButton.Bordered =false;
            m_aExpandCollapseButton.Title= string.Empty;
            m_aExpandCollapseButton.ToolTip = fIsCollapsed ?
                                            Txt.Format("HomeBaseCell_Expand",  sName) :
                                            Txt.Format("HomeBaseCell_Collapse",  sName);
                // A group without accounts has nothing to expand, so the button is added but kept
                // invisible.
                m_aExpandCollapseButton.Hidden = !fHasAccts;

            m_aExpandCollapseButton.AccessibilityTitle = fIsCollapsed ?
                                            Txt.Format("HomeBaseCell_Expand",  sName) :
                                            Txt.Format("HomeBaseCell_Collapse",  sName);

            m_aExpandCollapseButton.Image = fIsCollapsed ?
                                                FormIconsSourceCollection.Singleton.GetImage(
                                                "FormImages.bin",
                                                "ChevronRight",AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary) :
                                                FormIconsSourceCollection.Singleton.GetImage(
                                                "FormImages.bin",
                                                "ChevronUp",AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary);

            AddSubview(m_aExpandCollapseButton);

            string sBalance = GetBalanceStrings();
            m_aBalanceField = new NSTextField();
           m_aBalanceField.Font = BigFont;
            m_aBalanceField.BackgroundColor = NSColor.Clear;
            m_aBalanceField.Cell.Bordered = false;
            m_aBalanceField.Editable = false;
            // MinXMargin keeps the balance against the right edge when the row widens.
            m_aBalanceField.AutoresizingMask =  NSViewResizingMask.MinXMargin;
            AddSubview(m_aBalanceField);

            //IMAGEVIEW
            NSImage aImage = GetImage();
            if (aImage != null) {
                m_aImageView = new NSImageView();
                m_aImageView.ImageScaling = NSImageScale.None;
                m_aImageView.Frame = new CGRect(BANKIMAGEINDENT_EXPAND, fPositionYOffset, 44, 30);
                m_aImageView.Image = aImage;
                m_aImageView.WantsLayer = true;
                AddSubview(m_aImageView);
            }

            //LABEL

            m_aTotalLabel = new NSTextField(new CGRect(0,0,Bounds.Width,LABLEHEIGHT));
            m_aTotalLabel.BackgroundColor = NSColor.Clear;
            m_aTotalLabel.Cell.Bordered = false;
            m_aTotalLabel.Alignment = NSTextAlignment.Left;
            m_aTotalLabel.Editable = false;
            NSMutableParagraphStyle paragraphStyleObj = new NSMutableParagraphStyle();
            paragraphStyleObj.LineBreakMode = NSLineBreakMode.TruncatingTail;
            // Each attribute pairs by position with the key list below, so the two lists must keep
            // the same order.
            var attrslist = new List<NSObject>();
            attrslist.Add(AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary);
            attrslist.Add(paragraphStyleObj);
            attrslist.Add(BigFont);
            var keyslist = new List<NSObject>() { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle, NSStringAttributeKey.Font };
            var attributes = NSDictionary.FromObjectsAndKeys(attrslist.ToArray(), keyslist.ToArray());
            var textAttribString = new NSAttributedString(GetPrimaryString(), attributes);
            m_aTotalLabel.Selectable = false;
            m_aTotalLabel.AttributedStringValue = textAttribString;
            m_aTotalLabel.FocusRingType = NSFocusRingType.None;
            m_aTotalLabel.SizeToFit();
            m_aTotalLabel.AutoresizingMask = NSViewResizingMask.WidthSizable;
            AddSubview(m_aTotalLabel);

            // add texts content
            m_aBalanceField.StringValue = sBalance ?? string.Empty;
            m_aBalanceField.TextColor = GetBalanceColor();
            m_aBalanceField.SizeToFit();
            NFloat fWidth = m_aBalanceField.Frame.Width;
            m_aBalanceField.SetFrameSize(new CGSize(fWidth, m_aBalanceField.Frame.Height));
            // Centres the field in the header: a field 20 points tall sits at fPositionYOffset +
            // (30 − 20)/2 = fPositionYOffset + 5. In a cell 300 points wide, a balance 80 points
            // wide starts at x = 300 − 80 − 12 = 208.
            m_aBalanceField.SetFrameOrigin(new CGPoint(Frame.Width -fWidth - 12 , fPositionYOffset + ((HEADERHEIGHT - m_aBalanceField.Frame.Height)/2)));

            // Without an icon, the name moves left into the slot that the icon would have used.
            NFloat fXpos = m_aImageView != null?TEXTINDENT_EXPAND:BANKIMAGEINDENT_EXPAND;

            m_aTotalLabel.SizeToFit();
            // The width Frame.Width − fXpos − 12 − fWidth makes the label end exactly where the
            // balance begins; in the example above it ends at x = 208.
            m_aTotalLabel.SetFrameSize(new CGSize(Frame.Width - fXpos - 12 - fWidth, m_aTotalLabel.Frame.Height));
            m_aTotalLabel.SetFrameOrigin(new CGPoint(fXpos, fPositionYOffset + ((HEADERHEIGHT - m_aTotalLabel.Frame.Height)/2)));

            //EVENT
            if (m_aExpandCollapseButton != null) {
                m_aExpandCollapseButton.Activated += ExpandCollapseButton_Activated;
            }
        }

        protected override AcctSummaryItems GetSummaryItems() {
            return LocalGroup.GetSummaryItems();
        }

        protected override bool IndentedDivider() {
            return LocalGroup != null && LocalGroup.IndentedDivider;
        }

        protected override string GetBalanceStrings() {
            return ModelAmount.FormatBalance(LocalGroup.DecValue,LocalGroup.CurrencyCode);
        }

        protected override NSColor GetBalanceColor() {
            bool fExcludeFromTotals = LocalGroup.ExcludeFromTotals;
            return BankingTheme.GetBalanceColor(LocalGroup.DecValue, fExcludeFromTotals);
        }

        protected override string GetPrimaryString() {
            return LocalGroup.ListPrimaryText;
        }

        protected override string GetSecondaryString() {
            return LocalGroup.ListSecondaryText;
        }

        public override AcctChoice GetChoice() {
            return LocalGroup;
        }

        /// <summary>
        /// A missing icon name yields no image, so AddHeaderItem creates no image view and shifts
        /// the name left.
        /// </summary>
        protected override NSImage GetImage() {
            if(string.IsNullOrEmpty(LocalGroup.AcctIconName))
                return null;
            return FinModelImages.GetCardImageWithoutSpacing(FormIconsSourceCollection.Singleton,LocalGroup.AcctIconName);
        }

        protected override AcctGroup GetGroup() {
            return LocalGroup;
        }

        /// <summary>
        /// Only the model's collapsed state changes here; the chevron image, tooltip and
        /// accessibility title set in AddHeaderItem are left as they were.
        /// </summary>
        void ExpandCollapseButton_Activated(object sender, EventArgs e) {
            AcctGroup aGroup = GetGroup();
            if( aGroup == null)
                return;

            if(aGroup.IsCollapsed)
                aGroup.Expand();
            else
                aGroup.Collapse();
        }
    }
}
