/*
 * Provides a bezeled text field whose custom cell draws an optional image at its left edge. The
 * cell shifts the text, editing and selection rectangles right by the image width plus padding.
 * TextFieldImage only installs the cell and forwards LeftImage to it, so all drawing and geometry
 * live in TextFieldImageCell. Drawing, the title rectangle and the editor frames all go through
 * __AddPadding, so the text starts where the image ends.
 */
using System;
using System.Runtime.InteropServices;
using CoreGraphics;
using AppKit;
using Foundation;

using Galvira.Mac;

namespace Galvira.Forms
{
    public class TextFieldImage : NSTextField   // Control, NSControl
    {
        public TextFieldImage()
        {
            // The cell is created with placeholder text, which StringValue clears below, and its
            // Rounded bezel default is overridden with Square.
            this.Cell = new TextFieldImageCell("str");  // Default Orientation: Horizontal
            this.Cell.BezelStyle = NSTextFieldBezelStyle.Square;  // line border

            this.Cell.Bezeled = true;
            this.StringValue = string.Empty;
        }
        
        public NSImage LeftImage
        {
            get
            {                
                // The cast assumes the cell set in the constructor is still in place.
                return ((TextFieldImageCell)this.Cell).LeftImage;
            }

            set
            {
                ((TextFieldImageCell)this.Cell).LeftImage = value;
            }
        }
    }

    public class TextFieldImageCell : NSTextFieldCell
    {
        private const int IMGPADDINGLEFT = 2;

        /// <summary>
        /// Null means no image and no text offset.
        /// </summary>
        private NSImage m_aLeftImage;

        public TextFieldImageCell() : base()    // Default Orientation: Horizontal
        {
            this.BezelStyle = NSTextFieldBezelStyle.Rounded;
        }

        public TextFieldImageCell(string s) : base(s)
        {            
            this.BezelStyle = NSTextFieldBezelStyle.Rounded;
        }

        public NSImage LeftImage
        {
            get
            {
                return m_aLeftImage;
            }

            set
            {
                m_aLeftImage = value;
            }
        }

        // Text Field Programming Guide https://developer.apple.com/library/archive/documentation/Cocoa/Conceptual/CocoaViewsGuide/Controls/Controls.html
        public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
        {
            if(m_aLeftImage != null)
            {
                // Graphics state is saved and restored around the image so its drawing settings
                // don't carry into the text drawing.
                NSGraphicsContext aGraphicsContext = NSGraphicsContext.CurrentContext;
                aGraphicsContext.SaveGraphicsState();

                // The image sits 2 points in from the left and is centered on the cell height: a
                // 16-point image in a 22-point cell is drawn at y = 3.
                m_aLeftImage.Draw(new CGRect(cellFrame.X + IMGPADDINGLEFT,
                                             (cellFrame.Height / 2) - (m_aLeftImage.Size.Height / 2),
                                             m_aLeftImage.Size.Width,
                                             m_aLeftImage.Size.Height),
                                             new CGRect(0, 0, m_aLeftImage.Size.Width, m_aLeftImage.Size.Height),
                                             NSCompositingOperation.Copy,
                                             1,
                                             true,
                                             null);

                aGraphicsContext.RestoreGraphicsState();
            }

            CGRect aRect = this.__AddPadding(cellFrame);

            // Base draws the text in the rectangle narrowed by __AddPadding.
            base.DrawInteriorWithFrame(aRect, inView);
        }

        public override CGSize CellSize
        {
            get
            {
                // https://developer.apple.com/library/archive/documentation/Cocoa/Conceptual/CocoaViewsGuide/AdjustingControlLayout/AdjustingControlLayout.html#//apple_ref/doc/uid/20000936-BAJHHGDE

                CGSize aCellSize = base.CellSize;

                if (m_aLeftImage != null)
                {
                    // Take the taller of the two heights (in terms of the height of the view we’re in)
                    if (aCellSize.Height < m_aLeftImage.Size.Height)
                    {
                        aCellSize = new CGSize(aCellSize.Width, m_aLeftImage.Size.Height);
                    }
                }

                // Whatever the image, the cell never reports less than MINHEIGHTITEM in height;
                // the width stays as base computes it.
                if(aCellSize.Height < FormListBoxTableView.MINHEIGHTITEM)
                {
                    aCellSize = new CGSize(aCellSize.Width, FormListBoxTableView.MINHEIGHTITEM);
                }

                return aCellSize;
            }
        }

        public override CGRect TitleRectForBounds(CGRect theRect)
        {
            CGRect aRect = base.TitleRectForBounds(theRect);
            // Padding the title rectangle keeps AppKit's text placement clear of the image.
            aRect = this.__AddPadding(aRect);

            return aRect;
        }

        // Locks text field
        public override void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, NSEvent theEvent)
        {
            // Below Big Sur the base call is skipped, so editing never starts through this path.
            if(MacVersion.IsBigSurOrHigher())
            {
                CGRect aARect = this.__AddPadding(aRect);
                base.EditWithFrame(aARect, inView, editor, delegateObject, theEvent);
            }
        }

        public override void SelectWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, nint selStart, nint selLength)
        {
            // Selection uses the same padded frame so the field editor covers only the text area.
            CGRect aARect = this.__AddPadding(aRect);
            base.SelectWithFrame(aARect, inView, editor, delegateObject, selStart, selLength);
        }

        private CGRect __AddPadding(CGRect theRect)
        {
            NFloat fAddWidth = 0;
            if ((m_aLeftImage != null))
            {
                // The offset is the left inset, the image width and a 4-point gap. A 16-point
                // image shifts the text 22 points right and narrows it by 22, and with no image
                // the rectangle is unchanged.
                fAddWidth = IMGPADDINGLEFT + m_aLeftImage.Size.Width + 4;
            }

            return new CGRect(theRect.Location.X + fAddWidth, theRect.Location.Y, theRect.Width - fAddWidth, theRect.Height);
        }
    }
}
