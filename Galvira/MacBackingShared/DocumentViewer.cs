/*
 * Shows a PDF or plain-text file in a window that is centered over a parent window and attached to
 * it as a child, with print, export and information toolbar buttons. DocumentViewer loads its
 * window from the "DocumentViewWindow" nib and builds either a PdfView or a scrolling read-only
 * NSTextView for the URL. It then subscribes to the window's Export, PrintHandler,
 * InformationRequested and WindowClosing fields. DocumentViewWindow turns its toolbar button
 * clicks and its own WillClose notification into calls on those fields. When a viewer fails to
 * load, print and export are disabled. Closing a window that holds a loaded PDF document deletes
 * the file it came from.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;
using PdfKit;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.Forms;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	/// <summary>
	/// Window controller that owns one viewer. Instances come from its protected constructor,
	/// either through ShowPDFModal or through a derived class.
	/// </summary>
	public class DocumentViewer : NSWindowController
	{
		/// <summary>
		/// Selects the viewer built in the constructor; any value other than PDF falls through to
		/// the text viewer.
		/// </summary>
		public enum DocumentType { PDF, Text }

		#region · Consructor ·

		/// <summary>
		/// The base constructor loads the nib named DocumentViewWindow, so Window and its frame
		/// exist before centering and before any viewer is added.
		/// </summary>
		protected DocumentViewer(string sWindowTitle, NSUrl aUrl, NSWindow aParentWindow, DocumentType nType, bool fInformation = false)
			: base("DocumentViewWindow")
		{
			// Centers the new window over the parent. For a parent at X 100 that is 800 wide and a
			// window 400 wide, X = 100 + 400 - 200 = 300; Y is worked out the same way from the
			// heights.
			CGPoint origin = new CGPoint(aParentWindow.Frame.X + (aParentWindow.Frame.Width / 2) - (Window.Frame.Width / 2),
				aParentWindow.Frame.Y + (aParentWindow.Frame.Height / 2) - (Window.Frame.Height / 2));
			this.Window.SetFrameOrigin(origin);
			this.Window.Title = sWindowTitle;

			m_aFilePath = aUrl;

			switch (nType)
			{
				case DocumentType.PDF:
					_AddPDFViewer(m_aFilePath);
					break;
				case DocumentType.Text:
				default:
					_AddTextViewer(m_aFilePath);
					break;
			}

			// The content view stretches with the window, and both viewers also autoresize, so the
			// viewer follows window resizing.
			Window.ContentView.AutoresizingMask = AppKit.NSViewResizingMask.WidthSizable | AppKit.NSViewResizingMask.HeightSizable;
			Window.ContentView.AutoresizesSubviews = true;
			Window.MakeFirstResponder(m_aPDFView);

			// Subscribe to window closing event
			Window.WindowClosing += this.OnClose;
			// The window raises these from its toolbar buttons and its WillClose notification; the
			// handlers below act on whichever viewer field was set.
			Window.Export += OnExport_Clicked;
			Window.InformationRequested += OnInformation_Clicked;
			Window.PrintHandler += OnPrint_Clicked;

			// On Mojave or later the appearance follows the theme either way; on older systems
			// only the dark theme sets an appearance, and the light theme keeps the default.
			if (MacVersion.IsMojaveOrHigher())
			{
				Window.Appearance = AppTheme.Singleton.IsLightTheme ? NSAppearance.GetAppearance(NSAppearance.NameAqua) : NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
			}
			else if (!AppTheme.Singleton.IsLightTheme)
			{
				Window.Appearance = NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
			}

			// Recomputes the window shadow after the appearance change.
			Window.InvalidateShadow();

            Window.ContentView.WantsLayer = true;
            Window.BackgroundColor = AppTheme.Singleton.ShinyColorBackground;

            // As a child window the viewer stays above the parent and moves with it.
            aParentWindow.AddChildWindow(Window, NSWindowOrderingMode.Above);
			Window.MakeKeyAndOrderFront(this);
        }

        /// <summary>
        /// Opens a PDF in a viewer with an empty title. Returns without showing anything when the
        /// file does not start with the PDF signature.
        /// </summary>
        public static void ShowPDFModal(string sFilePath, NSWindow aParentWindow)
        {
            if(!IsPDF(sFilePath))
            {
                return;
            }

            NSUrl aUrl = NSUrl.FromFilename(sFilePath);
            DocumentViewer dViewer = new DocumentViewer(string.Empty, aUrl, aParentWindow, DocumentType.PDF);
            aParentWindow.AddChildWindow(dViewer.Window, NSWindowOrderingMode.Above);
        }

        /// <summary>
        /// Returns true only when the first four characters read are exactly "%PDF". Any exception,
        /// such as a missing or unreadable file, leaves the string empty and gives false. A
        /// two-character file leaves two '\0' characters in the buffer, so it also fails the match.
        /// </summary>
        public static bool IsPDF(string sFullFilename)
        {
            string sMagicNumer = string.Empty;
            try
            {
                char[] vBuffer = new char[4];

                using (StreamReader sr = new StreamReader(File.OpenRead(sFullFilename)))
                {
                    sr.ReadBlock(vBuffer, 0, 4);
                }
                sMagicNumer = new string(vBuffer);
            }
            catch
            {
                
            }

            return sMagicNumer == "%PDF";
        }

        #endregion

        #region · Methods ·

        /// <summary>
        /// Loads the PDF into a PdfView that fills the content view and is themed to match the
        /// window. Any exception while loading or building is logged, a corrupt-file message is
        /// shown, and the print and export items are disabled.
        /// </summary>
        void _AddPDFViewer(NSUrl aUrl)
		{
			try
			{
				//Load the document
				m_aDocument = new PdfDocument(aUrl);
				m_aPDFView = new PdfView();

				if (MacVersion.IsMojaveOrHigher())
				{
					m_aPDFView.Appearance = AppTheme.Singleton.IsLightTheme ? NSAppearance.GetAppearance(NSAppearance.NameAqua) : NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
				}
				
				// Runs on every system version. With the dark theme it repeats the Mojave branch;
				// on older systems it is the only appearance set.
				if (!AppTheme.Singleton.IsLightTheme)
				{
					m_aPDFView.Appearance = NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
				}

                m_aPDFView.BackgroundColor = AppTheme.Singleton.ShinyColorBackground;

                m_aPDFView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
				m_aPDFView.Frame = Window.ContentView.Frame;
				m_aPDFView.Document = m_aDocument;
				Window.ContentView.AddSubview(m_aPDFView);

				// The PdfView's first subview is treated as its scroll view. Without subviews, the
				// scroller styling is skipped.
				if (m_aPDFView.Subviews == null || m_aPDFView.Subviews.Length < 1)
				{
					return;
				}

				// Styling applies only when that subview is an NSScrollView: its scrollers get
				// layers filled with the theme background and hide when they are not needed.
				if (m_aPDFView.Subviews[0] is NSScrollView aScrollView)
				{
					aScrollView.HasHorizontalScroller = true;
					aScrollView.HorizontalScroller.WantsLayer = true;
					aScrollView.HorizontalScroller.Layer.BackgroundColor = AppTheme.Singleton.ShinyColorBackground.CGColor;

					aScrollView.HasVerticalScroller = true;
					aScrollView.VerticalScroller.WantsLayer = true;
					aScrollView.VerticalScroller.Layer.BackgroundColor = AppTheme.Singleton.ShinyColorBackground.CGColor;
					aScrollView.AutohidesScrollers = true;
				}
			}
			catch (Exception aException)
			{
				App.Singleton.Logging.Exception (aException, "BasePDFViewer_AddPDFViewer");

				MsgBox.ShowError (Txt.Get ("BasePDFViewer_Currupt"));
				Window.ExportItem.Enabled = false;
				Window.PrintItem.Enabled = false;
			}
		}

		/// <summary>
		/// Builds a borderless scroll view with a read-only text view as its document, then fills
		/// it with the file's text. Failures are handled as in _AddPDFViewer.
		/// </summary>
		void _AddTextViewer(NSUrl aUrl)
		{
			try
			{
				m_aRightScrollView = new ScrollView (Window.ContentView.Frame);
				m_aRightScrollView.AutoresizingMask = AppKit.NSViewResizingMask.WidthSizable | AppKit.NSViewResizingMask.HeightSizable;
				m_aRightScrollView.AutoresizesSubviews = true;
				m_aRightScrollView.BackgroundColor = AppTheme.Singleton.ShinyColorBackground;
				m_aRightScrollView.BorderType = NSBorderType.NoBorder;
				m_aRightScrollView.HasHorizontalScroller = true;
				m_aRightScrollView.HasVerticalScroller = true;
				m_aRightScrollView.AutohidesScrollers = true;

				// The text view starts at origin zero with the scroll view's size; its contents
				// are set afterwards from _LoadText.
				m_aTextView = _CreateTextView (new CGRect (CGPoint.Empty, m_aRightScrollView.Frame.Size), string.Empty);

				m_aRightScrollView.DocumentView = m_aTextView;
				Window.ContentView.AddSubview (m_aRightScrollView);

				// _LoadText logs its own read failures and returns null instead of throwing, so
				// this catch does not run for them.
				m_aTextView.Value = _LoadText (aUrl);
			}
			catch (Exception aException)
			{
				App.Singleton.Logging.Exception (aException, "BasePDFViewer_AddTextViewer");

				MsgBox.ShowError(Txt.Get ("BasePDFViewer_Currupt"));
				Window.ExportItem.Enabled = false;
				Window.PrintItem.Enabled = false;
			}
		}

		/// <summary>
		/// Reads the whole file at the URL's path with StreamReader's default UTF-8 decoding and
		/// byte-order-mark detection. Returns null after logging when the file cannot be opened or
		/// read.
		/// </summary>
		string _LoadText(NSUrl aUrl)
		{
			string sInFile = aUrl.Path;
			string sText = null;
			try
			{
				using (StreamReader sr = new StreamReader(File.OpenRead(sInFile)))
				{
					sText = sr.ReadToEnd();
					sr.Close();
				}
			}
			catch (Exception aException)
			{
                App.Singleton.Logging.Exception(aException, "BasePDFViewer_LoadText");
			}

			return sText;
		}

		/// <summary>
		/// Creates a non-editable text view that can grow in both directions with its content.
		/// MinSize keeps it from shrinking below the given rectangle, so it fills at least the
		/// scroll view's initial visible area.
		/// </summary>
		static NSTextView _CreateTextView(CGRect rectangleF, string sValue)
		{
			NSTextView aTextView = new NSTextView ();
			aTextView.Editable = false;
			aTextView.VerticallyResizable = true;
			aTextView.HorizontallyResizable = true;
			aTextView.AutoresizingMask = AppKit.NSViewResizingMask.WidthSizable | AppKit.NSViewResizingMask.HeightSizable;
			aTextView.AutoresizesSubviews = true;
			aTextView.MinSize = rectangleF.Size;
			aTextView.Frame = new CGRect (CGPoint.Empty, rectangleF.Size);
			aTextView.Value = sValue;

			//For Monterey Fix: Init Method is missing.
			if (MacVersion.IsVersion (12, 0, 0))
			{
				NSTextContainer[] vTextContainers = aTextView.LayoutManager.TextContainers;
			}

			return aTextView;
		}

        #endregion

        #region · Window ·

        /// <summary>
        /// Hides the base property to return the window typed as DocumentViewWindow; the cast
        /// throws if the nib's window is of another class.
        /// </summary>
        public new DocumentViewWindow Window
        {
            get => (DocumentViewWindow)base.Window;
            set => base.Window = value;
        }

        /// <summary>
        /// Runs when the window will close and deletes the file the PDF document was loaded from,
        /// if a document is held. The finally block clears the reference even when the delete
        /// throws.
        /// </summary>
        void OnClose(Object obj, EventArgs args)
        {
            try
            {
                if (m_aDocument != null)
                {
                    File.Delete(m_aDocument.DocumentUrl.Path);
                }
            }
            finally
            {
                m_aDocument = null;
            }
        }

        /// <summary>
        /// Prints whichever viewer exists, checking the PDF view first; PDF pages are scaled down
        /// to fit, without auto-rotation. With neither viewer, nothing happens.
        /// </summary>
        void OnPrint_Clicked(Object obj, EventArgs args)
        {
            if (m_aPDFView != null)
            {
                m_aPDFView.Print(NSPrintInfo.SharedPrintInfo, false, PdfPrintScalingMode.DownToFit);
                return;
            }

            if (m_aTextView != null)
            {
                m_aTextView.Print(Window.WindowController);
                return;
            }
        }

        /// <summary>
        /// Offers a save panel prefilled with the source file's name, then copies the source to the
        /// chosen place, overwriting any existing file.
        /// </summary>
        void OnExport_Clicked(Object obj, EventArgs args)
        {
            string sSourcePath = m_aFilePath.Path;

            NSSavePanel aSavePanel = NSSavePanel.SavePanel;
            aSavePanel.CanCreateDirectories = true;
            aSavePanel.NameFieldStringValue = Path.GetFileName(sSourcePath);

            // The OK response is positive; Cancel returns zero and copies nothing.
            if (aSavePanel.RunModal() > 0)
            {
                NSUrl aDeskURL = aSavePanel.Url;
                string sDeskURL = aDeskURL.IsFileUrl ? aDeskURL.Path : string.Empty;
                // A chosen URL that is not a file URL becomes an empty path and copies nothing.
                if (string.IsNullOrWhiteSpace(sDeskURL))
                {
                    return;
                }

                File.Copy(sSourcePath, sDeskURL, true);
            }
        }

        /// <summary>
        /// Empty hook for the information toolbar button; derived viewers override it to respond.
        /// </summary>
        protected virtual void OnInformation_Clicked(Object obj, EventArgs args)
        {
        }

        #endregion

        #region · Member·

        /// <summary>
        /// Set only by _AddPDFViewer and null for text documents, which is how printing picks a
        /// viewer.
        /// </summary>
        PdfView m_aPDFView;
		/// <summary>
		/// Its URL is the path deleted on close, where it is also cleared.
		/// </summary>
		PdfDocument m_aDocument;
		NSScrollView m_aRightScrollView;
		NSTextView m_aTextView;

		/// <summary>
		/// The URL given to the constructor; export copies from its path.
		/// </summary>
		NSUrl m_aFilePath;

        #endregion
    }

    #region · Subclass·

    /// <summary>
    /// Registered under this Objective-C name so the nib can create it. Both constructors hook
    /// WillClose so that closing raises WindowClosing.
    /// </summary>
    [Foundation.Register("DocumentViewWindow")]
    public class DocumentViewWindow : NSWindow
	{
		#region · Constructor ·

		/// <summary>
		/// Width in points given to each toolbar button view; the height stays as the view has it.
		/// </summary>
		const float TOOLBARBUTTONWIDTH = 50.0f;

		public DocumentViewWindow(ObjCRuntime.NativeHandle handle) : base (handle)
		{
			this.Initialize();
		}

		[Export("initWithCoder:")]
		public DocumentViewWindow(NSCoder coder) : base(coder)
		{
			this.Initialize();
		}

        void Initialize()
		{
			WillClose += OnWindowClose;
		}

		/// <summary>
		/// Builds a three-item toolbar when the nib set no print outlet. Then it labels each item,
		/// sets its image and wires its button to the matching handler that raises an event.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			if (PrintButton == null) {
				// a nib without the toolbar (the stand-in's nib reader makes none): its three items, a button each
				Toolbar = new NSToolbar ("DocumentViewToolbar");
				for (int i = 0; i < 3; i++) {
					Toolbar.InsertItem ("DocumentViewItem" + i, i);
					Toolbar.Items[i].View = new NSButton ();
				}
				(PrintButton, ExportButton, InformationButton) = (Toolbar.Items[0], Toolbar.Items[1], Toolbar.Items[2]);
			}

			_FormatToolbarButton (PrintButton, Txt.Get ("PDFViewWindow_PrintButton"), string.Empty, 
				FormIconsSourceCollection.Singleton.GetImage ("FormImages.bin", "FormPrint"), OnPrintButton_Clicked);
			_FormatToolbarButton (ExportButton, Txt.Get ("PDFViewWindow_ExportButton"), string.Empty, 
				FinModelImages.GetToolTemplate (FormIconsSourceCollection.Singleton, "ToolSave"), OnExportItem_Clicked);
			_FormatToolbarButton (InformationButton, Txt.Get ("PDFViewWindow_ShowInformationButton"), string.Empty, 
				FormIconsSourceCollection.Singleton.GetImage (FormAccessory.Info), OnInformationItem_Clicked);
		}

		#endregion

		#region · Properties ·

		/// <summary>
		/// Read-only access that DocumentViewer uses to disable export and print after a load
		/// failure.
		/// </summary>
		public NSToolbarItem ExportItem
		{
			get { return ExportButton; }
		}

		public NSToolbarItem PrintItem
		{
			get { return PrintButton; }
		}

		public NSToolbarItem InformationItem
		{
			get { return InformationButton; }
		}

		#endregion

		#region · Overrides ·

		/// <summary>
		/// Passes every event to the application delegate's TryKeepAlive before normal dispatch;
		/// the delegate must implement ITryKeepAlive, or the cast throws.
		/// </summary>
		public override void SendEvent(NSEvent aEvent)
		{
			((ITryKeepAlive)NSApplication.SharedApplication.Delegate).TryKeepAlive (aEvent);
			base.SendEvent(aEvent);
		}

		#endregion

		#region · Events ·

		/// <summary>
		/// These are public delegate fields rather than events, and DocumentViewer adds its
		/// handlers with +=. Each click or close handler calls its field only when something is
		/// attached.
		/// </summary>
		public EventHandler Export;

		void OnExportItem_Clicked (Object obj, EventArgs args)
		{
			if (Export != null)
			{
				Export (obj, args);
			}
		}

		public EventHandler InformationRequested;

		void OnInformationItem_Clicked (Object obj, EventArgs args)
		{
			if (InformationRequested != null)
			{
				InformationRequested (obj, args);
			}
		}

		public EventHandler WindowClosing;

		void OnWindowClose (Object obj, EventArgs args)
		{
			if (WindowClosing != null)
			{
				WindowClosing (obj, args);
			}
		}

		public EventHandler PrintHandler;

		/// <summary>
		/// Unlike the other handlers, this one passes the window itself and EventArgs.Empty instead
		/// of forwarding the button's sender and arguments.
		/// </summary>
		void OnPrintButton_Clicked(object sender, EventArgs e)
		{
			if (PrintHandler != null)
			{
				PrintHandler.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion

		#region · Methods ·

		/// <summary>
		/// Requires the item's View to be an NSButton, or the cast throws. The button shows only
		/// the image and uses the label as its title. The item's MaxSize is pinned to the
		/// 50-point-wide frame, and a null tooltip becomes empty.
		/// </summary>
		void _FormatToolbarButton(NSToolbarItem aToolbarItem, string sLabel, string sToolTip, NSImage aImage, EventHandler handler)
		{
			aToolbarItem.Label = sLabel;
			aToolbarItem.PaletteLabel = sLabel;
			aToolbarItem.ToolTip = sToolTip ?? String.Empty;

			NSButton aButton = (NSButton)aToolbarItem.View;
			aButton.BezelStyle = NSBezelStyle.TexturedRounded;
			aButton.SetButtonType(NSButtonType.MomentaryChange);
			aButton.ImagePosition = NSCellImagePosition.ImageOnly;
			aButton.Image = aImage;
			aButton.Title = sLabel;
			aButton.Activated += handler;

			aToolbarItem.View.SetFrameSize(new CGSize(TOOLBARBUTTONWIDTH, aToolbarItem.View.Frame.Height));
			aToolbarItem.MaxSize = aToolbarItem.View.Frame.Size;
		}

		#endregion

		#region · Members ·

		[Outlet]
		NSToolbarItem InformationButton { get; set; }

		[Outlet]
		NSToolbarItem ExportButton { get; set; }

		[Outlet]
		NSToolbarItem PrintButton { get; set; }

		[Outlet]
		NSToolbarItem m_aExportItem { get; set; }

		[Outlet]
		NSToolbarItem m_aInformationItem { get; set; }

        [Outlet]
        NSToolbarItem m_aPrintItem { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears it.
        /// </summary>
        void ReleaseDesignerOutlets()
		{
			if (InformationButton != null)
			{
				InformationButton.Dispose ();
				InformationButton = null;
			}

			if (ExportButton != null)
			{
				ExportButton.Dispose();
				ExportButton = null;
			}

			if (PrintButton != null)
			{
				PrintButton.Dispose ();
				PrintButton = null;
			}

			if (m_aExportItem != null)
			{
				m_aExportItem.Dispose();
				m_aExportItem = null;
			}

			if (m_aInformationItem != null)
			{
				m_aInformationItem.Dispose ();
				m_aInformationItem = null;
			}

			if (m_aPrintItem != null)
			{
				m_aPrintItem.Dispose ();
				m_aPrintItem = null;
			}
		}

		#endregion
	}

	#endregion
}
