/*
 * Lays out a group of checkbox form components in a grid inside one shared container view owned by
 * a form panel. Each checkbox added through AddCheckBoxComponent has its margins zeroed and its
 * mandatory slot turned off, then becomes a subview of the container. GetComponentHeight and
 * SetComponentFrame use the same items-per-row formula, one with the panel's content width and one
 * with the given rectangle's width. The panel is expected to ask for the height and then hand back
 * a frame.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{
    public class FormCheckBoxGroupLayoutManager : IFormComponentLayout
    {
        /// <summary>
        /// Checkboxes in insertion order; this order fixes their left-to-right, top-to-bottom grid
        /// positions.
        /// </summary>
        private List<FormCheckBoxComponentImpl> m_vFormCheckBoxComponentImpl = new List<FormCheckBoxComponentImpl>();
        private FormPanelImpl  m_aPanel;
        private NSView         m_aCollectionView;
        private NFloat         m_nMinDefaultHeight = 24;
        private const int      MINITEMWIDTH = 200;
        private const int      MARGINBOTTOM = 16;
        private const int      HMARGIN = 16;
        private const int      INNERSPACEING = 8;
        private const int      PADDING = 8;

        public FormCheckBoxGroupLayoutManager(FormPanelImpl aPanel)
        {
            m_aPanel = aPanel;

            // The container gets a layer so its background colour and corner radius can be set.
            m_aCollectionView = new NSView();

            m_aCollectionView.WantsLayer = true;
            m_aCollectionView.Layer.BackgroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBackgroundPanel.CGColor;

            if (MacVersion.IsBigSurOrHigher())
            {
                // The rounded corners are applied only when MacVersion.IsBigSurOrHigher() returns
                // true.
                m_aCollectionView.Layer.CornerRadius = 4;
            }
        }

        /// <summary>
        /// The default of 24 is passed through the theme's font scale, so larger text settings
        /// raise the minimum.
        /// </summary>
        public NFloat MinHeight => (NFloat)(float)((AppTheme)AppThemeImplBase<NSColor>.Singleton).ScaleToFontScale(m_nMinDefaultHeight);

        internal void AddCheckBoxComponent(FormCheckBoxComponentImpl aFormCheckBoxComponentImpl)
        {
            m_vFormCheckBoxComponentImpl.Add(aFormCheckBoxComponentImpl);

            // Margins are zeroed so the grid alone decides each checkbox's horizontal spacing.
            aFormCheckBoxComponentImpl.FormComponentView.SetHMargin(0, 0);
            // With HasMandatory false, FormComponentView no longer reserves 26 points on the right
            // for the mandatory marker.
            aFormCheckBoxComponentImpl.FormComponentView.HasMandatory = false;
            m_aCollectionView.AddSubview(aFormCheckBoxComponentImpl.FormComponentView);
        }
        
        /// <summary>
        /// True if any checkbox is visible; an empty group counts as not visible.
        /// </summary>
        public bool Visible => m_vFormCheckBoxComponentImpl.Exists(obj => obj.Visible);

        public NSView CollectionView => m_aCollectionView;

        public NFloat GetComponentHeight()
        {
            // A row holds as many 200-point items plus 8-point gaps as fit between the 16-point
            // side margins. For a content width of 648: (648 - 32 + 8) / 208 = 3 per row.
            int nItemsPerRow = (int)Math.Floor((m_aPanel.GetContentWidth() - HMARGIN * 2 + INNERSPACEING) / (MINITEMWIDTH + INNERSPACEING));

            int nRowCount = m_vFormCheckBoxComponentImpl.Count;
            // Below 232 points of width no item fits, so each checkbox is counted as a row of its
            // own.
            if (nItemsPerRow > 0)
                nRowCount = (int)Math.Ceiling((NFloat)m_vFormCheckBoxComponentImpl.Count / (NFloat)nItemsPerRow);


            // The 16-point bottom margin is added twice, once above and once below the rows.
            return (NFloat)nRowCount * FormCheckBoxComponentImpl.Height + MARGINBOTTOM * 2;
        }

        public void SetComponentFrame(CGRect aRect)
        {
            // The x position comes from the panel, while y, width and height come from the given
            // rectangle.
            m_aCollectionView.Frame = new CGRect(m_aPanel.GetControlXPosition(true), aRect.Y, aRect.Width, aRect.Height);

            NFloat nXPos = 0;
            // The first row sits at the top of the container, so later rows move downward by
            // decreasing y.
            NFloat nYPos = m_aCollectionView.Frame.Height - MARGINBOTTOM - FormCheckBoxComponentImpl.Height;

            int nItemsPerRow = (int)Math.Floor((aRect.Width - HMARGIN * 2 + INNERSPACEING) / (MINITEMWIDTH + INNERSPACEING));

            NFloat nTotalInnerSpaceWidth = (nItemsPerRow - 1) * PADDING;
            // Leftover width is shared equally among the items in a row. With a width of 648 and 3
            // per row: (648 - 32 - 16) / 3 = 200 each.
            NFloat nRealWidth = (aRect.Width - HMARGIN * 2 - nTotalInnerSpaceWidth) / nItemsPerRow;
            int nRow = 0;

            foreach (FormCheckBoxComponentImpl aCheckBox in m_vFormCheckBoxComponentImpl)
            {
                // Once a row is full, the cursor moves down one item height and back to the left
                // margin.
                if (nRow == nItemsPerRow)
                {
                    nYPos -= FormCheckBoxComponentImpl.Height;
                    nXPos = 0;
                    nRow = 0;
                }

                // The first item in a row is indented by the side margin, and each later item by
                // the 8-point gap.
                nXPos += (nRow == 0) ? HMARGIN : PADDING;

                nRow++;
                
                aCheckBox.FormComponentView.Frame = new CGRect(nXPos, nYPos, nRealWidth, FormCheckBoxComponentImpl.Height);
                // Layout is called at once so the checkbox's own subviews follow its new frame.
                aCheckBox.FormComponentView.Layout();
                
                nXPos += nRealWidth;
            }
        }
    }
}
