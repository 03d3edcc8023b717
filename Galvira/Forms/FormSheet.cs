/*
 * Builds a small alert sheet by hand: a window 500 wide with one or two icons, a title line,
 * wrapped info text, and OK/Cancel buttons along the bottom. The static Show methods construct a
 * sheet and pass it to Run. Run attaches it to the parent and blocks in a modal loop until OK,
 * Cancel or closing the window calls StopModal. The button that stopped the loop records whether
 * the sheet was cancelled, and only ShowConfirmation keeps Cancel visible and returns that answer.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Forms.Elements;
using System;

namespace Galvira.Forms
{
	public class FormSheet : NSWindowController
	{
		/// <summary>
		/// Records whether the handler that stopped the modal loop was Cancel or window close
		/// (true) or OK (false).
		/// </summary>
		bool fcancelled;
		
		NSTextField aLabelTitle;
		NSTextField aLabelReason;
		NSButton m_aOKButton;
		NSButton m_aCancelButton;
		
		const float fButtonWidth = 100;
		const float fButtonHeight = 40;
		const float fPadding = 8f;
		const float fPaddingTop = 16;
		
		const float fBigIcon = 60;
		const float fSmallIcon = 30;
		
		const float fheightTitle = 21;
		const float fWidthPanel = 500;

		public FormSheet(string sTitle, string sInfoText, NSWindow aParentWindowss, NSImage aAdditionalIcon )
		{
			NSImageView aSecondaryIcon = null;
			NSImageView aIcon = null;
			
			// The text is 500 − 60 − 16 = 424 wide. The window height is the text height + 3·8 +
			// 40 + 16 + 21. For example, text 34 high gives a window 135 high.
			var fwidthText = fWidthPanel - fBigIcon - 2 * fPadding;
			nfloat aHeightText = TextView.HeightOfText(sInfoText, fwidthText, null);
			// The icons' bottom edge is at text height + 9, so a 60-high icon reaches up into the
			// title band.
			nfloat top = fButtonHeight + fPadding + aHeightText + fheightTitle - fBigIcon;
			
			
			nfloat elementTop = aHeightText + 3 * fPadding + fButtonHeight + fPaddingTop + fheightTitle;
			Window = new NSWindow(new CGRect(0, 0, fWidthPanel, elementTop),NSWindowStyle.DocModal,NSBackingStore.Buffered,false);
			
			// With an extra icon, that icon is drawn large. The app icon is drawn at 30 pt over
			// its lower-right corner, because it is added last and shares the same x-end and
			// bottom edge.
			if (aAdditionalIcon != null)
			{
				var aBaseIcon = NSImage.ImageNamed(NSImageName.ApplicationIcon);
				aSecondaryIcon = new NSImageView(new CGRect(fPadding + fBigIcon - fSmallIcon, top,fSmallIcon,fSmallIcon)) {Image = aBaseIcon, ImageScaling = NSImageScale.ProportionallyUpOrDown};
				aIcon = new NSImageView(new CGRect(fPadding, top,fBigIcon,fBigIcon)) {Image = aAdditionalIcon, ImageScaling = NSImageScale.ProportionallyUpOrDown};
			}
			else
			{
				var aApplicationIcon = NSImage.ImageNamed(NSImageName.ApplicationIcon);
				aSecondaryIcon = new NSImageView(new CGRect(fPadding, top,fBigIcon,fBigIcon)) {Image=aApplicationIcon, ImageScaling = NSImageScale.ProportionallyUpOrDown};
			}
			
			// Closing the window counts as cancelling.
			Window.WillClose += OnCancel;			
			aLabelTitle = new NSTextField(new CGRect (fPadding + fBigIcon, aHeightText + fButtonHeight + fPadding, fwidthText, fheightTitle)) {
				Selectable = false,
				Bordered = false,
				Font = AppTheme.Singleton.GetFont(AppThemeFonts.GROUPHEADER),
				BackgroundColor=NSColor.Clear,
				Alignment=NSTextAlignment.Left,
				StringValue = sTitle??string.Empty
			};
			Window.ContentView.AddSubview(aLabelTitle);
			
			aLabelReason = new NSTextField(new CGRect (fPadding + fBigIcon, fButtonHeight + fPadding, fwidthText, aHeightText)) {
				Selectable = false,
				Bordered = false,
				BackgroundColor=NSColor.Clear,
				Alignment = NSTextAlignment.Left,
				StringValue = sInfoText??string.Empty
			};
			Window.ContentView.AddSubview(aLabelReason);
			
			// OK sits flush right at 500 − 100 − 8 = 392, and Cancel sits directly to its left at
			// 292.
			var aOKButtonLeft = Window.Frame.Width - fButtonWidth - fPadding;
			m_aOKButton = CreateButton(Txt.Get("OK"));
			m_aOKButton.Activated += OnOk;
			m_aOKButton.SetFrameOrigin(new CGPoint(aOKButtonLeft, 0));
			Window.ContentView.AddSubview(m_aOKButton);
			
			m_aCancelButton = CreateButton(Txt.Get("Cancel"));
			m_aCancelButton.Activated += OnCancel;
			m_aCancelButton.SetFrameOrigin(new CGPoint(m_aOKButton.Frame.Left-m_aCancelButton.Frame.Width, 0));
			Window.ContentView.AddSubview(m_aCancelButton);
			
			if (aIcon != null)
			{
				Window.ContentView.AddSubview(aIcon);
			}
				Window.ContentView.AddSubview(aSecondaryIcon);
		}
		
		static NSButton CreateButton(string sLabel)
		{
			NSButton aButton = new NSButton() {
				BezelStyle = NSBezelStyle.Rounded,
				Title = sLabel
			};
			aButton.SetFrameSize(new CGSize(fButtonWidth, fButtonHeight));
			aButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
			return aButton;
		}
		
		bool ShowCancelButton
		{
			get {
				return !m_aCancelButton.Hidden;
			}
			set {
				m_aCancelButton.Hidden = !value;
			}
		}
		
		/// <summary>
		/// Measures height by sizing a field of the given width to fit the text.
		/// </summary>
		static nfloat HeightOfText(string sText, float fWidth)
		{
			NSTextField aTextField= new NSTextField(new CGRect( 0, 0, fWidth, 0));
			aTextField.StringValue = sText;
			aTextField.SizeToFit();
			return aTextField.Frame.Height;
		}
		
		/// <summary>
		/// Blocks until StopModal, then ends the sheet and hides its window.
		/// </summary>
		static void Run(FormSheet aSheet, NSWindow aParentWindows)
		{
			NSApplication aApplication= NSApplication.SharedApplication;
			aApplication.BeginSheet(aSheet.Window, aParentWindows);
			aApplication.RunModalForWindow(aSheet.Window);
			
			aApplication.EndSheet(aSheet.Window);
			aSheet.Window.OrderOut(aSheet);		
		}
		
		public static void ShowError(string sInfoText, NSWindow aParentWindow)
		{
			var aSheet = new FormSheet(string.Empty, sInfoText, aParentWindow, NSImage.ImageNamed(NSImageName.Caution)) {ShowCancelButton = false};
        	Run(aSheet, aParentWindow);
		}

	    public static void ShowInfo(string sText, NSWindow aParentWindow)
        {
            var aSheet = new FormSheet(string.Empty, sText, aParentWindow, null) {ShowCancelButton = false};   		
        	Run(aSheet, aParentWindow);
        }

        /// <summary>
        /// Returns true only when OK stopped the loop. Cancel or closing the window gives false.
        /// </summary>
        public static bool ShowConfirmation(string sText, NSWindow aParentWindow)
        {	
        	var aSheet = new FormSheet(string.Empty, sText, aParentWindow, NSImage.ImageNamed("Info"));
        	Run(aSheet, aParentWindow);
            return !aSheet.Cancelled;
        }
        		
		
		/// <summary>
		/// StopModal makes the RunModalForWindow call in Run return.
		/// </summary>
		void OnCancel(object obj, EventArgs args)
		{
			NSApplication.SharedApplication.StopModal();
			fcancelled = true;
		}

        void OnOk(object obj, EventArgs args)
        {
            NSApplication.SharedApplication.StopModal();
            fcancelled = false;
        }

        internal bool Cancelled
        {
            get
            {
                return fcancelled;
            }
        }
		
	}
}
