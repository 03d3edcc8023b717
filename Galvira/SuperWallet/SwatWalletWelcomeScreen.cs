/*
 * Empty-state view for the wallet table. It has a backdrop image filling the view, a wrapping
 * welcome title that includes the app's full name, and a multiline description. Layout sizes both
 * labels to the view width minus two 48-point margins and stacks the description 16 points below
 * the title.
 */
using System;
using System.Drawing;
using CoreGraphics;
using AppKit;
using Foundation;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;

using Galvira.Utilities;

namespace Galvira.SuperWallet
{
	/// \addtogroup SuperWallet
	/// @{
	
	/// <summary>
	/// This is the empty screen when there are no wallets in our table view.
	/// </summary>
    public class SwatWalletWelcomeScreen : NSView
    {
        private NSTextField m_aAddTitle;
        private NSTextField m_aDescTitle;

        private NSImageView m_aBackDropImage;

        private const float PADDING = 16.0f;
        private const float MARGIN = 48.0f;

        public SwatWalletWelcomeScreen(CGSize aSize) : base(new CGRect(CGPoint.Empty, aSize)) {

            nfloat fWidth = Frame.Width - 96.0f;

            // Back drop image
            m_aBackDropImage = new NSImageView(new CGRect(CGPoint.Empty, aSize));
            m_aBackDropImage.Image = SwatImages.BackDrop;
            m_aBackDropImage.ImageAlignment = NSImageAlignment.Center;
            // Autoresizing keeps the centered backdrop filling the view as it resizes.
            m_aBackDropImage.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            AddSubview(m_aBackDropImage);

            m_aAddTitle = ElementFactory.CreateLabel(Txt.Format("SwatMainWindow_Welcome",
                     App.Singleton.Manifest.AppFullName), false);
			m_aAddTitle.Alignment = NSTextAlignment.Left;
			m_aAddTitle.Font = SuperWalletTheme.SwatWalletTableWelcomeHeaderFont;
			m_aAddTitle.TextColor = AppThemeNS.Singleton.ShinyColorTextPrimary;
            m_aAddTitle.Cell.Wraps = true;
            AddSubview(m_aAddTitle);

            m_aDescTitle = ElementFactory.CreateLabel(Txt.Get("SwatMainWindow_WelcomeDesc"), false);
            ElementFactory.SetMultiline(m_aDescTitle);
            m_aDescTitle.Alignment = NSTextAlignment.Left;
            m_aDescTitle.TextColor = AppThemeNS.Singleton.ShinyColorTextSecondary;
            m_aDescTitle.Font = SuperWalletTheme.SwatWalletTableWelcomeDescFont;
            AddSubview(m_aDescTitle);
        }

        /// <summary>
        /// Flipped coordinates put the origin at the top-left, so the y values in Layout measure
        /// down from the top edge.
        /// </summary>
        public override bool IsFlipped { get { return true; } }

        public override void Layout()
        {
            base.Layout();

            // Recomputed on each layout pass: a 600-point-wide view gives 600 - 96 = 504-point
            // labels.
            nfloat fWidth = Frame.Width - 96.0f;

            m_aAddTitle.SetFrameSize(new CGSize(fWidth, m_aAddTitle.FittingSize.Height));
            m_aAddTitle.SetFrameOrigin(new CGPoint(MARGIN, MARGIN));

            // The description starts 16 points under the title; with a 30-point title, y = 48 + 30
            // + 16 = 94. This reads the title frame set just above, so the title must be laid out
            // first.
            m_aDescTitle.SetFrameOrigin(new CGPoint(46.0f, (nfloat)MARGIN + m_aAddTitle.Frame.Height + (nfloat)PADDING));
            m_aDescTitle.SetFrameSize(new CGSize(fWidth, Frame.Height - (nfloat)MARGIN + m_aAddTitle.Frame.Height + (nfloat)PADDING - (nfloat)MARGIN));
        }
    }
}
