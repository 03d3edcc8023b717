/*
 * Builds the welcome screen, which has three parts. A branded band at the top holds the title
 * header and, when a caption image exists, an app icon. A toolbar offers buttons to create an
 * account, a financial contact and, optionally, an EBICS contact. A read-only text view shows the
 * about text. The frame constructor creates all of these, and _Layout runs on each layout pass and
 * after a live resize. It sizes the band to its contents, then fits the text view and hangs it
 * just below the band. Button clicks are forwarded to the shared main window controller.
 */
using System;
using System.Runtime.InteropServices;
using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.Mac;
using Galvira.FinModel;
using Galvira.SuperWallet;
using ShinyTheme = Galvira.AppBase.AppTheme;

namespace Galvira.MacBackingShared
{
	public class ViewWelcome : NSView
	{
		private AppKit.NSTextView m_aWelcomeTextView;

		private const float HEIGHTHEADER = 24f;
		private const float MARGIN = 24.0f;
		private const float HMARGIN = 24.0f;
		private const float VMARGIN = 16.0f;
		private const float ICONSIZE = 24.0f;
		private const float CONTENTMARGIN = 48.0f;

		private Galvira.Mac.View m_aBackgroundView;
		private ShinyToolbar m_aButtonToolBar;
		private AppKit.NSView m_aTitleHeader;
		private AppKit.NSImageView m_aAppIconImageView;

		/// <summary>
		/// Used when the runtime wraps an existing native view; it creates no subviews.
		/// </summary>
		public ViewWelcome(NativeHandle handle) : base(handle)
		{
		}

		public ViewWelcome(CGRect aFrame) : base(aFrame)
		{
			// The view is made layer-backed so the theme background colour can be set on its
			// layer.
			WantsLayer = true;
			Layer.BackgroundColor = ((ShinyTheme)ShinyTheme.Singleton).ShinyColorBackground.CGColor;
			AutoresizesSubviews = true;
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			
			m_aBackgroundView = new Galvira.Mac.View();
			m_aBackgroundView.BackgroundColor = ((ShinyTheme)ShinyTheme.Singleton).ShinyColorBranding;
			AddSubview(m_aBackgroundView);

			m_aTitleHeader = CreateHeader();
			// CreateHeader already added the header to this view. Adding it to the band moves it
			// there, since an AppKit view has only one superview.
			m_aBackgroundView.AddSubview(m_aTitleHeader);

			// The icon view exists only when a caption image is available, and _Layout branches on
			// that null check.
			NSImage oCaptionIcon = SwatImages.CaptionImage;
			if (oCaptionIcon != null)
			{
				m_aAppIconImageView = new NSImageView();
				m_aAppIconImageView.Image = oCaptionIcon;
				m_aAppIconImageView.ImageScaling = NSImageScale.ProportionallyUpOrDown;
				m_aAppIconImageView.ImageAlignment = NSImageAlignment.Left;
				m_aBackgroundView.AddSubview(m_aAppIconImageView);
			}


			AddToolBar();

			nfloat lWidth = Frame.Width - MARGIN * 4;
			string sAboutMessage = string.Empty;
			// The welcome sentence with the app's full name is prepended only when no OEM name is
			// set; the about text always follows.
			if (ModelOEM.OEMName == null)
			{
				sAboutMessage += Txt.Format("ViewWelcome_BodyText", new object[] { App.Singleton.Manifest.AppFullName }) + "\r\n\r\n";
			}
			sAboutMessage += App.Singleton.Manifest.AppAbout;

			m_aWelcomeTextView = CreateTextView(sAboutMessage, 
				ShinyTheme.Singleton.GetFont(AppThemeFonts.NormalSize),
				((ShinyTheme)ShinyTheme.Singleton).ShinyColorTextSecondary, lWidth);

			AddSubview(m_aWelcomeTextView);
		}

		public override void Layout()
		{
			base.Layout();

			_Layout();
		}

		public override void ViewDidEndLiveResize()
		{
			base.ViewDidEndLiveResize();

			_Layout();
		}

		private void _Layout()
		{
			nfloat lHeaderHeight = 0;

			nfloat lWidth = Frame.Width - MARGIN * 4;

			if (m_aAppIconImageView == null)
			{
				lHeaderHeight = VMARGIN + m_aTitleHeader.Frame.Height + VMARGIN; // title floats to bottom
			}
			else
			{
				// The icon is capped at CONTENTMARGIN high. With VMARGIN 16 and a 24-point title,
				// the band is 16+24+16 = 56 without an icon. With a 60-point image capped to 48,
				// it is 16+24+16+16+48+16 = 136.
				nfloat lIconHeight = (nfloat)Math.Min(CONTENTMARGIN, m_aAppIconImageView.Image.Size.Height);
				lHeaderHeight = VMARGIN + m_aTitleHeader.Frame.Height + VMARGIN + VMARGIN + lIconHeight + VMARGIN;
				m_aAppIconImageView.Frame = new CGRect(CONTENTMARGIN, VMARGIN, m_aAppIconImageView.Image.Size.Width, lIconHeight);
			}

			// The band's origin sits its own height below the top. Its full-frame height extends
			// past the top edge.
			m_aBackgroundView.Frame = new CGRect(0, Frame.Height - lHeaderHeight, Frame.Width, Frame.Height);

			m_aTitleHeader.Frame = new CGRect(HMARGIN, lHeaderHeight - m_aTitleHeader.Frame.Height - VMARGIN, Frame.Width, m_aTitleHeader.Frame.Height);
			// This first pass gives the text view all the space between the toolbar and the band,
			// less VMARGIN, so SizeToFit measures its height at that width.
			m_aWelcomeTextView.Frame = new CGRect(CONTENTMARGIN, m_aButtonToolBar.Frame.Height, lWidth, Frame.Height - lHeaderHeight - m_aButtonToolBar.Frame.Height - VMARGIN);

			m_aWelcomeTextView.SizeToFit();

			// The text is then moved so its top sits VMARGIN below the band. With frame height
			// 600, band 56, toolbar 40 and text 100, the space is 488 and y is 40 + 488 − 100 =
			// 428, putting its top at 528.
			m_aWelcomeTextView.Frame = new CGRect(CONTENTMARGIN, m_aButtonToolBar.Frame.Height + (Frame.Height - lHeaderHeight - m_aButtonToolBar.Frame.Height - VMARGIN) - m_aWelcomeTextView.Frame.Height, m_aWelcomeTextView.Frame.Width, m_aWelcomeTextView.Frame.Height);
		}

		protected void AddToolBar()
		{
			m_aButtonToolBar = new ShinyToolbar();
			// The toolbar width comes from the frame at construction time; the width-sizable mask
			// keeps it following the view afterwards.
			m_aButtonToolBar.Width = this.Frame.Width;
			m_aButtonToolBar.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			AddSubview(m_aButtonToolBar);
			OnAddToolBar(m_aButtonToolBar);
		}

		private void OnAddToolBar(ShinyToolbar aButtonToolBar)
		{
			aButtonToolBar.AddLeftTextToolBarButton(Txt.Get("ViewWelcome_NewAcctButton"), new EventHandler(ButtonNewAcct_Clicked));
			aButtonToolBar.AddLeftTextToolBarButton(Txt.Get("ViewWelcome_NewFinContactButton"), new EventHandler(ButtonNewFinContact_Clicked));

			// The EBICS button is left out when the OEM setting NoEBICS is true.
			if (!ModelOEM.NoEBICS)
			{
				aButtonToolBar.AddLeftTextToolBarButton(Txt.Get("ViewWelcome_NewEbicsContactButton"), new EventHandler(ButtonNewEBICSContact_Clicked));
			}
		}

		private AppKit.NSTextView CreateTextView(string sValue, NSFont aFont, NSColor aColor, nfloat fWidth)
		{
			AppKit.NSTextView aView = new AppKit.NSTextView();
			aView.Value = sValue;
			aView.Editable = false;
			aView.Font = aFont;
			aView.TextColor = aColor;
			aView.SetFrameSize(new CGSize(fWidth, 24));
			aView.BackgroundColor = NSColor.Clear;

			if (MacVersion.IsVersion(12, 0, 0))
			{
				_ = aView.LayoutManager.TextContainers; //! Need this to trigger layout on MacOS 12
			}

			return aView;
		}

		private void ButtonNewAcct_Clicked(object sender, EventArgs args)
		{
			BankingMainWindowController.Shared.NewAccount();
		}

		private void ButtonNewFinContact_Clicked(object sender, EventArgs args)
		{
			BankingMainWindowController.Shared.NewFinContact(false);
		}

		private void ButtonNewEBICSContact_Clicked(object sender, EventArgs args)
		{
			BankingMainWindowController.Shared.NewEBICSContact();
		}

		private NSView CreateHeader()
		{
			MainViewHeader aHeader = new MainViewHeader(
				FinModelImages.GetViewImage(FormIconsSourceCollection.Singleton, ViewID.WelcomeView, ((ShinyTheme)ShinyTheme.Singleton).ShinyColorBrandingText),
				Txt.Get("WelcomeView_Header"), 
				String.Empty, Frame.Width, HEIGHTHEADER);

			// Placed MARGIN in from the left and top of this view; the constructor and _Layout
			// then move it into the band.
			aHeader.SetFrameOrigin(new CGPoint(MARGIN, Frame.Height - MARGIN - aHeader.Frame.Height));
			aHeader.TextColor = ((ShinyTheme)ShinyTheme.Singleton).ShinyColorBrandingText;
			AddSubview(aHeader);
			return aHeader;
		}
	}
}
