/*
 * A table-cell-style view that shows one image inside an inner image view, inset vertically by a
 * fixed padding. The constructor builds and places the inner view. Setting ImageValue switches the
 * inner view between padded height and full height, depending on the image's height. Reset and
 * Tooltip pass their values through to the inner view.
 */
namespace Galvira.MacBackingShared;
using System.Runtime.InteropServices;
using CoreGraphics;
using AppKit;
using Foundation;

public class ModelTableViewImageView : NSView
{
    #region Private Vars

    private NSImageView m_aImageView; 
    /// <summary>
    /// Read back through Int32Value, so fractional padding is truncated when ImageValue relays out;
    /// for example, 2.5 becomes 2.
    /// </summary>
    private NSNumber m_nPadding;

    #endregion

    #region Constructors

    public ModelTableViewImageView(NFloat fWidth, NFloat fHeight, NFloat nPadding) : base(new CGRect(0, 0, fWidth, fHeight))
    {
        AutoresizingMask = NSViewResizingMask.HeightSizable;
        AutoresizesSubviews = true;
        m_nPadding = NSNumber.FromNFloat(nPadding);

        // Height minus padding above and below; for example, height 20 with padding 2 gives a
        // 16-high view placed at y=2.
        m_aImageView = CreateImageView(new CGSize(fWidth, fHeight - (2*nPadding)));
        m_aImageView.SetFrameOrigin(new CGPoint(0, nPadding));

        AddSubview(m_aImageView);
    }

    #endregion

    #region Public Methods

    public void Reset()
    {
        m_aImageView.ToolTip = string.Empty;
        m_aImageView.Image = new NSImage();
    }

    #endregion

    #region Public Properties

    public NSImage ImageValue
    {
        get { return m_aImageView.Image; }
        set 
        { 
            m_aImageView.Image = value;
            if(m_aImageView.Image != null)
            {
                // Set the image size so it fits with the cell size adjusting if there is border around the image
                if(m_aImageView.Image.Size.Height > (Frame.Height - (2*m_nPadding.Int32Value)))
                {
                    // An image taller than the padded space gets the full cell height at origin 0;
                    // for example, cell 20, padding 2, image 18 is taller than 16, so the view
                    // becomes 20 high.
                    m_aImageView.SetFrameSize(new CGSize(m_aImageView.Frame.Width, Frame.Height));
                    m_aImageView.SetFrameOrigin(new CGPoint(0, 0));
                }
                else
                {
                    // Restores the padded layout, undoing any earlier full-height layout.
                    m_aImageView.SetFrameSize(new CGSize(m_aImageView.Frame.Width, Frame.Height - (2*m_nPadding.Int32Value)));
                    m_aImageView.SetFrameOrigin(new CGPoint(0, m_nPadding.Int32Value));
                }
            }
        }
    }

    public string Tooltip 
    {
        get { return m_aImageView.ToolTip; }
        set { m_aImageView.ToolTip = value ?? string.Empty; }
    }

    #endregion

    #region Private Methods

    private NSImageView CreateImageView(CGSize nSize)
    {
        // The image keeps its native size, top-aligned, while the view resizes with its parent.
        return new NSImageView(new CGRect(0, 0, nSize.Width, nSize.Height))
        {
            ImageScaling = NSImageScale.None, 
            ImageAlignment = NSImageAlignment.Top,
            AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
        };
    }

    #endregion
}
