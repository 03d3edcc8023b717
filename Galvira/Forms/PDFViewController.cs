using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using PdfKit;
using Galvira.Mac;

namespace Galvira.Forms
{
	/// <summary>
	/// PDF view controller
	/// </summary>
	public class PDFViewController:NSViewController
	{
		// Members
		private PdfView m_aPDFView;
		private PdfDocument m_aDocument;
		private ShinyToolbar m_aButtonToolBar;

		// Events
		public event EventHandler DidClose;

		/// <summary>
		/// Constructor
		/// </summary>
		public PDFViewController ()
		{
			this.View = new NSView ();
			this.View.AutoresizesSubviews = true;
			this.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			m_aPDFView = new PdfView ();
			// On Mojave or higher the appearance follows the theme. The check after this one
			// applies the dark appearance on any version.
			if(MacVersion.IsMojaveOrHigher())
				m_aPDFView.Appearance = AppTheme.Singleton.IsLightTheme?
					NSAppearance.GetAppearance(NSAppearance.NameAqua):
				    NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);

			if(!AppTheme.Singleton.IsLightTheme) 
				m_aPDFView.Appearance = NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
			m_aPDFView.BackgroundColor = AppTheme.Singleton.ShinyColorBackground;
			m_aPDFView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			this.View.AddSubview(m_aPDFView);

			// We need to set the represented object to our PDF view and so we can reference
			//    it from our toolbar delegate.
			this.RepresentedObject = m_aPDFView;
						
		}

		public override void RemoveFromParentViewController ()
		{
			base.RemoveFromParentViewController ();
		}

		/// <summary>
		/// Set up the view so that it has a toolbar with a close button
		/// </summary>
		public void AddCloseButton()
		{
			// Show calls this only when it presents the panel as a sheet. It ends with _Layout so
			// the PDF view gives up the toolbar's height.
			m_aButtonToolBar = new ShinyToolbar();
			m_aButtonToolBar.Width = this.View.Frame.Width;
			m_aButtonToolBar.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
			this.View.AddSubview(m_aButtonToolBar);
			m_aButtonToolBar.AddRightTextToolBarButton(Txt.Get("Close"),CloseButtonToolBar_Click);
			_Layout();
		}

		/// <summary>
		/// Close the Window
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CloseButtonToolBar_Click(object? sender,EventArgs e)
		{
			// Closing the window fires WillClose, which stops the modal loop that Show is waiting
			// in.
			View.Window.Close();
		}

		/// <summary>
		/// Called when the view controller will layout the subviews
		/// </summary>
		public override void ViewWillLayout ()
		{
			base.ViewWillLayout ();
			_Layout();
		}

		/// <summary>
		/// Layout the view
		/// </summary>
		private void _Layout()
		{
			// The toolbar sits at y 0, the bottom in the view's unflipped coordinates, and the PDF
			// view takes the rest. With a 500-point view and a 40-point toolbar, the PDF view
			// starts at 40 and is 460 tall.
			if (m_aButtonToolBar != null)
			{
				m_aButtonToolBar.Frame = new CGRect (0, 0, View.Frame.Width, m_aButtonToolBar.Frame.Height);
				m_aPDFView.Frame = new CGRect (
					0, 
					m_aButtonToolBar.Frame.Height, 
					View.Frame.Width,
					View.Frame.Height - m_aButtonToolBar.Frame.Height);
			}
			else
			{
				m_aPDFView.Frame = View.Frame;
			}
		}


		/// <summary>
		/// Loads the PDF document from the URL into the PDF view.
		/// </summary>
		/// <param name="aUrl">URL</param>
		public void SetPDF(NSUrl aUrl)
		{
			// Any exception is turned into an error message and is not passed on to the caller.
			try
			{
				m_aDocument = new PdfDocument(aUrl);
				m_aPDFView.Document = m_aDocument;
			}
			catch
			{
				MsgBox.ShowError(Txt.Get("PDFViewController_Currupt"));
			}
		}

		/// <summary>
		/// The view controller has laid out its NSView
		/// </summary>
		public override void ViewDidLayout ()
		{
			base.ViewDidLayout ();
		}

		/// <summary>
		/// Show the PDF in a modal panel
		/// </summary>
		public void Show()
		{
			// Blocks until the panel closes, then raises DidClose on both paths.
			NSPanel aPanel = new Panel();
			aPanel.AutorecalculatesKeyViewLoop = true;
			aPanel.Title = string.Empty;
			aPanel.MinSize = new CGSize(650, 500);
			aPanel.StyleMask |= NSWindowStyle.Closable | NSWindowStyle.Resizable;
			aPanel.SetContentSize(new CGSize(650, 500));
			aPanel.ContentViewController = this;
			// The time suffix gives panels opened at different times distinct toolbar identifiers.
			aPanel.Toolbar = new NSToolbar("TOOLBAR" + DateTime.Now.ToLongTimeString());
			aPanel.Toolbar.DisplayMode = NSToolbarDisplayMode.Icon;
			aPanel.Toolbar.InsertItem(NSToolbar.NSToolbarPrintItemIdentifier, 0);

			// When a modal window is visible, the panel becomes a sheet on it and gets a Close
			// button.
			if (NSApplication.SharedApplication.ModalWindow != null && NSApplication.SharedApplication.ModalWindow.IsVisible)
			{
				// Show as sheet on top of the current modal window
				NSWindow aParentWindow = NSApplication.SharedApplication.ModalWindow;
				// Without this handler, RunModalForWindow would never return.
				aPanel.WillClose += (sender, e) => NSApplication.SharedApplication.StopModalWithCode(0);
				AddCloseButton();
				NSApplication aApplication = NSApplication.SharedApplication;
				aApplication.BeginSheet(aPanel, aParentWindow);
				aApplication.RunModalForWindow(aPanel);
				NSApplication.SharedApplication.EndSheet(aPanel);
				aPanel.OrderOut(aPanel);
				OnClose();
				return;
			}

			aPanel.WillClose += (sender, e) => NSApplication.SharedApplication.StopModalWithCode(0);
			NSApplication.SharedApplication.RunModalForWindow(aPanel);
			// The panel is closed here only when it has no sheet attached.
			if (aPanel.AttachedSheet == null)
				aPanel.Close();
			OnClose();
		}

		/// <summary>
		/// Fire the DidClose event
		/// </summary>
		private void OnClose()
		{
			if (DidClose != null)
				DidClose(this, EventArgs.Empty);
		}
	}
}
