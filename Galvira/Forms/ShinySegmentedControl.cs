/*
 * Lays out a horizontal row of ShinyButton segments that act as a single-choice selector, drawn
 * over a rounded, optionally filled outline. AddSegment creates and themes each button, adds it to
 * the list and the view, hooks its Activated event, and lays the row out again. There is no
 * separate selection field: the selected index is read from button states and written by
 * SetSelected. Clicking a segment raises SelectedChange through one suppression flag.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{

    public class ShinySegmentedControl : NSView
    {
        #region Constructors

        public ShinySegmentedControl(): base()
        {
        }

        #endregion


        #region Properties

        public int SegmentCount
        {
            get
            {
                return m_vShinyButton.Count;
            }
        }

        /// <summary>
        /// Returns the first segment whose state is On, or -1 when none is.
        /// </summary>
        public int SelectedSegment
        {
            get
            {
                for (var i = 0; i < m_vShinyButton.Count; i++)
                {
                    if (m_vShinyButton[i].State == NSCellStateValue.On)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }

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

        #endregion


        #region Public methods

        /// <summary>
        /// An index at or past the segment count raises InvalidOperationException.
        /// </summary>
        public void SetToolTip(string sName, int nSegment)
        {
            if (nSegment >= m_vShinyButton.Count)
            {
                throw new InvalidOperationException();
            }

            m_vShinyButton[nSegment].ToolTip = sName;
        }

        /// <summary>
        /// The argument is ignored: width is the sum of the segment widths and height is the
        /// tallest segment. Widths 40 and 60 with heights 24 and 30 give 100×30.
        /// </summary>
        public CGSize SizeThatFits(CGSize cGSize)
        {
            CGSize result;
            result = new CGSize();

            for (var i = 0; i < m_vShinyButton.Count; i++)
            {
                var button = m_vShinyButton[i];
                result.Width += button.Frame.Width;
                if (result.Height < button.Frame.Height)
                {
                    result.Height = button.Frame.Height;
                }
            }
            return result;
        }

        public void SetSelected(int selectedSegment)
        {
            SetSelected(true, selectedSegment, true);
        }

        /// <summary>
        /// Turns on only the segment at selectedSegment when fSelected is true, and turns every
        /// other segment off. Passing false, or an index that matches no segment, clears them all.
        /// The event fires only if some state actually changed, firing is allowed, and
        /// m_fDenyFireChange is not set.
        /// </summary>
        public void SetSelected(bool fSelected, int selectedSegment, bool fFireChange = true)
        {
            var fChange = false;
            for (var i = 0; i < m_vShinyButton.Count; i++)
            {
                var button = m_vShinyButton[i];
                var state = ((i == selectedSegment) && fSelected) ? NSCellStateValue.On : NSCellStateValue.Off;
                if (button.State != state)
                {
                    button.State = state;
                    fChange = true;
                }
            }

            if (fChange && !m_fDenyFireChange && fFireChange)
            {
                OnSelectedChanged();
            }
        }

        /// <summary>
        /// Handlers are detached before the buttons are dropped, so removed buttons can no longer
        /// call back into this control.
        /// </summary>
        public void ClearSections()
        {
            foreach (var button in m_vShinyButton)
            {
                button.Activated -= Button_Activated;
                button.RemoveFromSuperview();
            }

            m_vShinyButton.Clear();
        }

        #endregion


        #region Inherited Methods

        public override void Layout()
        {
            base.Layout();

            nfloat totallength = 0;
            for (var i = 0; i < m_vShinyButton.Count; i++)
            {
                var button = m_vShinyButton[i];
                // Segments are placed left to right, each starting at the previous one's right
                // edge, and centered vertically with rounding up. A 30-high view and a 24-high
                // button give y = 3.
                button.SetFrameOrigin(new CGPoint(totallength, Math.Max(Math.Ceiling((Frame.Height / 2) - (button.Frame.Height / 2)), 0)));// max value is to ensure the origin don't get negative while scaling
                totallength = button.Frame.Right;
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            var radius = (nfloat)1;

            base.DrawRect(dirtyRect);

            var fDrawBackground = m_aBackgroundColor != NSColor.Clear && m_aBackgroundColor != null;

            // The outline is inset by the 1-point line width on each side, with 5-point corner
            // radii.
            var bezierPath = CGPath.FromRoundedRect(new CGRect(radius, radius, Bounds.Width - 2 * radius, Bounds.Height - 2 * radius), 5, 5);

            var context = NSGraphicsContext.CurrentContext;
            context.CGContext.SetLineWidth(radius);
            context.CGContext.SetStrokeColor(m_aBorderColor.CGColor);
            context.CGContext.AddPath(bezierPath);

            if (fDrawBackground)
            {
                context.CGContext.SetFillColor(m_aBackgroundColor.CGColor);
            }

            context.CGContext.DrawPath(fDrawBackground ? CGPathDrawingMode.FillStroke : CGPathDrawingMode.Stroke);
        }

        #endregion


        #region Private members

        private List<ShinyButton> m_vShinyButton = new List<ShinyButton>();
        private bool m_fDenyFireChange;
        private NSColor m_aBackgroundColor = NSColor.Control;
        private NSColor m_aBorderColor = NSColor.Grid;

        /// <summary>
        /// Layout runs right away, so the new segment is positioned as soon as it is added.
        /// </summary>
        public ShinyButton AddSegment(string sLabel, string? sToolTip, NSImage aImage, CGSize nSize)
        {
            var base64Image = new ShinyButton(new CGRect(CGPoint.Empty, nSize));
            base64Image.Tint = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextSecondary;
            base64Image.OnTint = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary;
            base64Image.OnBackgroundColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorBackground;
            base64Image.Title = sLabel;
            base64Image.Image = aImage;
            base64Image.BorderColor = NSColor.Clear;
            if (!string.IsNullOrEmpty(sToolTip))
            {
                base64Image.ToolTip = sToolTip;
            }
            m_vShinyButton.Add(base64Image);
            AddSubview(base64Image);
            base64Image.Activated += Button_Activated;
            this.Layout();
            return base64Image;
        }

        #endregion

        #region Event handlers

        private void Button_Activated(object? sender, EventArgs e)
        {
            var button = sender as ShinyButton;
            // A sender that is not in the list gives -1, which makes SetSelected clear every
            // segment.
            var nSelectedSegment = m_vShinyButton.IndexOf(button);
            // The flag suppresses the event inside SetSelected, so SelectedChange is raised
            // exactly once afterward, even when the click did not change the selection.
            m_fDenyFireChange = true;
            this.SetSelected(nSelectedSegment);
            m_fDenyFireChange = false;
            this.OnSelectedChanged();
        }

        private void OnSelectedChanged()
        {
            SelectedChange?.Invoke(this, EventArgs.Empty);
        }


        #endregion


        #region Public events

        public event EventHandler? SelectedChange;

        #endregion
    }
}
