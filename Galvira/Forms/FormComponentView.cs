/*
 * Lays out one form field as a horizontal row: an optional label, an optional left accessory, the
 * main control or a read-only replacement, an optional right accessory, and an optional mandatory
 * marker button. Layout fills the row from both ends toward the middle and gives the control
 * whatever width remains. GetControlWidth and GetComponentHeight repeat the same arithmetic
 * without moving any views, so callers can size the field before it is laid out. Margin and offset
 * setters only store values and mark the view as needing layout.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;

namespace Galvira.Forms
{
    public class FormComponentView : NSView
    {
        protected const float HMARGINLEFT =  24.0f;
        protected const float HMARGINRIGHT =  16.0f;
        protected const float PADDING =  8.0f;
        /// <summary>
        /// Every label that is shown gets this fixed width, so the controls of stacked fields line
        /// up.
        /// </summary>
        protected const float LABLEWIDTH =  200.0f;
        protected const float MANDATORYWIDTH = 18.0f;

        private NFloat                  m_nLeftHMargin = HMARGINLEFT;
        private NFloat                  m_nRightHMargin = HMARGINRIGHT;
        /// <summary>
        /// These offsets move the control's left edge right and its right edge right, past the
        /// reserved slots.
        /// </summary>
        private NFloat                  m_nLeftControlOffset = 0;
        private NFloat                  m_nRightControlOffset = 0;
        private NFloat                  m_nTopMargin = 0;
        private NFloat                  m_nBottomMargin = 0;
        private NSView                  m_aLeftAccessoryView;
        private NSTextField             m_aLabel;
        private NSView                  m_aControlView;
        private NSView                  m_aReadOnlyView;
        private NSButton                m_aMandatoryButton;
        private NSView                  m_aRightAccessoryView;
        private bool                    m_fFullWidthWhenEmptyLabel;
        private bool                    m_fReadOnlyMode;
        /// <summary>
        /// Defaults to true, so 26 points on the right stay reserved even when no mandatory button
        /// was supplied.
        /// </summary>
        private bool                    m_fHasMandatory = true;

        public FormComponentView(NSTextField aLabel, NSView aControl, NSButton aMandortoryButton = null)
        {
            m_aLabel = aLabel;
            m_aControlView = aControl;
            m_aMandatoryButton = aMandortoryButton;
            m_aLabel = aLabel;

            if (m_aLabel != null)
            {
                AddSubview(m_aLabel);
            }

            // The control is added unconditionally, unlike the label and the mandatory button.
            AddSubview(m_aControlView);

            if (m_aMandatoryButton != null)
            {
                AddSubview(m_aMandatoryButton);
            }
        }

        public bool HasMandatory
        {
            get => m_fHasMandatory;
            set => m_fHasMandatory = value;
        }

        public bool FullWidthWhenEmptyLabel
        {
            get => m_fFullWidthWhenEmptyLabel;
            set => m_fFullWidthWhenEmptyLabel = value;
        }

        public void SetReadOnlyView(NSView aReadOnlyView)
        {
            // An earlier read-only view is removed from the hierarchy before the new one is
            // stored.
            if (m_aReadOnlyView != null)
            {
                m_aReadOnlyView.RemoveFromSuperview();
            }
            
            m_aReadOnlyView = aReadOnlyView;
            
            if (m_aReadOnlyView != null)
            {
                AddSubview(m_aReadOnlyView);
            }

            // The current mode is applied again so the new view and the control get the right
            // Hidden state.
            SetReadOnlyMode(m_fReadOnlyMode);
        }
        
        public void SetReadOnlyMode(bool fReadOnly)
        {
            // The flag is stored even without a read-only view, so a view set later picks up the
            // current mode.
            m_fReadOnlyMode = fReadOnly;

            if (m_aReadOnlyView == null)
            {
                return;
            }
            
            m_aReadOnlyView.Hidden = !fReadOnly;
            m_aControlView.Hidden = fReadOnly;
        }

        public NSView ReadOnlyView => m_aReadOnlyView;
        
        public NSTextField Label => m_aLabel;

        public void SetLeftAccessoryView(NSView aLeftControlView)
        {
            if (m_aLeftAccessoryView != null)
            {
                m_aLeftAccessoryView.RemoveFromSuperview();
            }
            
            m_aLeftAccessoryView = aLeftControlView;
            
            if (m_aLeftAccessoryView != null)
            {
                AddSubview(m_aLeftAccessoryView);
            }
        }

        public void SetRightAccessoryView(NSView aRightControlView)
        {
            if (m_aRightAccessoryView != null)
            {
                m_aRightAccessoryView.RemoveFromSuperview();
            }
            
            m_aRightAccessoryView = aRightControlView;
            
            if (m_aRightAccessoryView != null)
            {
                AddSubview(m_aRightAccessoryView);
            }
        }

        public void SetHMargin(NFloat nLeftHMARGIN, NFloat nRightHMargin)
        {
            m_nLeftHMargin = nLeftHMARGIN;
            m_nRightHMargin = nRightHMargin;
            NeedsLayout = true;
        }

        public void SetControlOffset(NFloat nLeftOffSet, NFloat nRightOffSet)
        {
            m_nLeftControlOffset = nLeftOffSet;
            m_nRightControlOffset = nRightOffSet;
            NeedsLayout = true;
        }

        public void SetVMargin(NFloat nTopMargin, NFloat nBottomMargin)
        {
            m_nTopMargin = nTopMargin;
            m_nBottomMargin = nBottomMargin;
            NeedsLayout = true;
        }

        public virtual NFloat GetComponentHeight()
        {
            // The control's height is the starting value, but in read-only mode the read-only
            // view's height replaces it.
            NFloat nMaxHeight = m_aControlView.Frame.Height;

            void __MaxHeight(NFloat nHigh)
            {
                if (nHigh > nMaxHeight)
                {
                    nMaxHeight = nHigh;
                }
            }

            if (m_fReadOnlyMode && m_aReadOnlyView != null)
            {
                nMaxHeight = m_aReadOnlyView.Frame.Height;
            }

            if (m_aRightAccessoryView != null)
            {
                __MaxHeight(m_aRightAccessoryView.Frame.Height);
            }

            if (m_aLeftAccessoryView != null)
            {
                __MaxHeight(m_aLeftAccessoryView.Frame.Height);
            }

            if (m_aLabel != null && !m_aLabel.Hidden)
            {
                __MaxHeight(m_aLabel.Frame.Height);
            }

            // Vertical margins are added on top of the tallest part. For example, a 22-point
            // control, a 17-point label and 4-point margins give 30.
            return nMaxHeight + m_nTopMargin + m_nBottomMargin;
        }

        public NFloat GetControlWidth(double nWidth = -1.0)
        {
            if (nWidth < 0)
            {
                // A negative argument, as with the default of -1, means the view's current width
                // is used.
                nWidth = Bounds.Width;
            }

            NFloat nXPos = m_nLeftHMargin;
            NFloat nXPosRight = (NFloat)nWidth - m_nRightHMargin;

            if (m_aLabel != null && !m_aLabel.Hidden)
            {
                if (!(m_fFullWidthWhenEmptyLabel && String.IsNullOrEmpty(m_aLabel.StringValue)))
                {
                    // The label's current frame is used here, so the result matches Layout only
                    // after the label has been positioned once.
                    nXPos = m_aLabel.Frame.Right + PADDING;
                }
            }

            if (m_aLeftAccessoryView != null)
            {
                nXPos += m_aLeftAccessoryView.Frame.Width + PADDING;
            }
            
            if (HasMandatory)
            {
                // These 26 points must match the amount Layout subtracts for the mandatory marker.
                nXPosRight -= (20+6);
            }

            if (m_aRightAccessoryView != null)
            {
                nXPosRight -= m_aRightAccessoryView.Frame.Width + PADDING;
            }

            // For example: width 600, label from 24 to 224, and the mandatory slot on. The left
            // edge is 232, the right edge is 600 - 16 - 26 = 558, and the result is 326. The
            // control offsets are not included.
            return nXPosRight - nXPos;
        }

        public override void Layout()
        {
            base.Layout();
            
            NFloat nWidth = Bounds.Width;
            // This is the content height between the top and bottom margins, in which every part
            // is placed.
            NFloat nTotalHeight = Bounds.Height - m_nTopMargin - m_nBottomMargin;

            NFloat nXPos = m_nLeftHMargin;
            NFloat nXPosRight = nWidth - m_nRightHMargin;


            // The mandatory marker is centred on a band of the default textbox height at the top,
            // not on the full content height.
            NFloat Nt_Height = (FormComponentFactoryImpl.DefaultHeight_Textbox);

            if (m_aLabel != null && !m_aLabel.Hidden)
            {
                // SizeToFit sets the label's height. Its width is then replaced by the fixed label
                // width.
                m_aLabel.SizeToFit();

                // When FullWidthWhenEmptyLabel is on and the label text is empty, the label is
                // left where it is and the control starts at the left margin.
                if (!(m_fFullWidthWhenEmptyLabel && String.IsNullOrEmpty(m_aLabel.StringValue)))
                {
                    // The label is aligned to the top of the content area.
                    m_aLabel.Frame = new CGRect(nXPos, m_nBottomMargin + nTotalHeight - m_aLabel.Frame.Height, (NFloat)LABLEWIDTH, m_aLabel.Frame.Height);
                    nXPos = m_aLabel.Frame.Right + PADDING;
                }
            }

            if (m_aLeftAccessoryView != null)
            {
                // The left accessory keeps its own size and is centred vertically in the content
                // area.
                m_aLeftAccessoryView.Frame = new CGRect(nXPos, m_nBottomMargin + nTotalHeight / 2 - m_aLeftAccessoryView.Frame.Height / 2, m_aLeftAccessoryView.Frame.Width, m_aLeftAccessoryView.Frame.Height);
                nXPos += m_aLeftAccessoryView.Frame.Width + PADDING;
            }
            
            if (HasMandatory)
            {
                if (m_aMandatoryButton != null)
                {
                    m_aMandatoryButton.Frame = new CGRect(nXPosRight - MANDATORYWIDTH, m_nBottomMargin + nTotalHeight - Nt_Height + Nt_Height / 2 - m_aMandatoryButton.Frame.Height / 2, MANDATORYWIDTH, m_aMandatoryButton.Frame.Height);
                }
                // The space is reserved whether or not a mandatory button exists.
                nXPosRight -= 26;
            }

            if (m_aRightAccessoryView != null)
            {
                // The right accessory is centred on the whole frame height, margins included.
                m_aRightAccessoryView.Frame = new CGRect(nXPosRight - m_aRightAccessoryView.Frame.Width, Frame.Height / 2 - m_aRightAccessoryView.Frame.Height / 2, m_aRightAccessoryView.Frame.Width, m_aRightAccessoryView.Frame.Height);
                nXPosRight -= m_aRightAccessoryView.Frame.Width + PADDING;
            }

            // Whatever lies between the two cursors, adjusted by the offsets, becomes the
            // control's area at full content height.
            CGRect nControlRect = new CGRect(nXPos + m_nLeftControlOffset, m_nBottomMargin, m_nRightControlOffset + nXPosRight - (nXPos + m_nLeftControlOffset), nTotalHeight);

            if (m_aReadOnlyView != null)
            {
                // The read-only view gets the control's x and width, keeps its own height, and is
                // aligned to the top.
                m_aReadOnlyView.Frame = new CGRect(nControlRect.X, m_nBottomMargin + nTotalHeight - m_aReadOnlyView.Frame.Height, nControlRect.Width, m_aReadOnlyView.Frame.Height);
            }

            if (m_aControlView != null)
            {
                m_aControlView.Frame = nControlRect;
            }
        }
    }
}
