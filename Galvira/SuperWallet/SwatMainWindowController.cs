/*
 * Drives the wallet list window: it restores its saved frame, applies the theme and loads the
 * wallet list, then opens, creates or imports wallets. While a wallet has its own window, the list
 * window is hidden. Every way of opening a wallet, whether by password, Touch ID or after creating
 * one, goes through _ShowWallet. _ShowWallet records the wallet and hands it to the app delegate.
 * The delegate's completion callback returns the wallet window's controller, which is kept until
 * that window's WillClose closes the wallet and brings the list back. An optional inactivity
 * timer, armed by StartTimeout, closes the wallet window on the main thread, and the form, message
 * box, share and update interfaces mostly forward to FormHostHelper or App with this window as
 * parent.
 */
using System;
using System.IO;
using System.Timers;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Galvira.SubFileSystem;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Printing;
using Galvira.Swat;
using Galvira.Mac;
using Galvira.StartForms;


namespace Galvira.SuperWallet
{
	/// <summary>
	/// Main Window Controller.
	/// Used to control the Main Window, containing the list of wallets (one per row).
	/// This is used to initialize the list, open one of them in its own window,
	/// create new wallets, or import wallets from other locations.
	/// </summary>
	[Register ("SwatMainWindowController")]
	public class SwatMainWindowController : NSWindowController, IFormHost, IFormMessageBox, IFormSendMailHost, IStartUpdate, IFormShareFileHost
	{	
		private WalletManager m_aWalletManager;
		/// <summary>
		/// Controller of the wallet window now shown. It is set by the delegate's completion
		/// callback and cleared when that window closes, so null means no wallet window is up.
		/// </summary>
		NSWindowController m_aMainController;
		/// <summary>
		/// Wallet being shown; it is closed and cleared in MainWindow_WillClose.
		/// </summary>
		WalletInfo m_aWalletInfo;
		/// <summary>
		/// Inactivity timer, created disabled in WindowDidLoad, so it is null until the window has
		/// loaded.
		/// </summary>
		System.Timers.Timer m_aTimer;
		CommandCollection m_aCommandCollection;
		StartWalletManager m_aStartWalletManager;
		/// <summary>
		/// Set by WillTerminate so that closing a wallet during shutdown skips the cloud refresh.
		/// </summary>
		bool m_fIsTerminating;
		
		private const string g_sTempDir = ".GalviraTempDir";

		/// <summary>
		/// True from _ShowWallet until the wallet window closes; read through IsWalletOpen.
		/// </summary>
		bool m_fWalletOpened;

		[Outlet]
		private NSImageView m_aCloudConnectionImageView { get; set; }

		[Outlet]
		private NSTextField m_aCloudConnectionLabel { get; set; }

		/// <summary>
		/// Disposes the designer-bound cloud status views and nulls them so later null checks treat
		/// them as gone.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (m_aCloudConnectionImageView != null) {
				m_aCloudConnectionImageView.Dispose ();
				m_aCloudConnectionImageView = null;
			}
			if (m_aCloudConnectionLabel != null) {
				m_aCloudConnectionLabel.Dispose ();
				m_aCloudConnectionLabel = null;
			}
		}
		
        //-----------------------------------------------------------------
        #region  Controller and Properties 
        //-----------------------------------------------------------------

		#region Constructors

		// Called when created from unmanaged code
		public SwatMainWindowController (NativeHandle handle) : base (handle)
		{
			_Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SwatMainWindowController (NSCoder coder) : base (coder)
		{
			_Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public SwatMainWindowController () : base ("SwatMainWindow")
		{
			_Initialize ();
		}
		
		// Shared initialization code
		void _Initialize ()
		{
			// Every constructor binds the shared WalletManager instance here.
			m_aWalletManager = WalletManager.Singleton;
		}
		
		#endregion
		
		//strongly typed window accessor
		public new SwatMainWindow Window {
			get {
				return (SwatMainWindow)base.Window;
			}
		}


		public CommandCollection CommandCollection {
			get {
				// Created on first access and then reused.
				if (m_aCommandCollection==null) {
					m_aCommandCollection = new CommandCollection ();
				}
				return m_aCommandCollection;
			}
		}
		
		public StartWalletManager StartWalletManager {
			get {
				// Created on first access, passing this controller to the Mac implementation.
				if (m_aStartWalletManager==null) {
					m_aStartWalletManager = new StartWalletManagerMac (this);
				}
				return m_aStartWalletManager;
			}
		}

		public bool IsWalletOpen {
			get { return m_fWalletOpened; }
		}


		#region NSWindowController

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			
			// Adjust window to saved frame position/size 
			Window.SetFrameFrom (Window.StringWithSavedFrame());
			
			//find where to put new windows when opened.
			ShouldCascadeWindows = false;
				
			// The timer starts disabled; StartTimeout sets its interval and enables it.
			m_aTimer = new System.Timers.Timer ();
			m_aTimer.Enabled = false;
			m_aTimer.Elapsed += Timer_Elapsed;
			
			ReloadTheme ();

			RefreshWalletList ();
		}
		
		#endregion
		


		

		internal void OpenWallet (WalletInfo aWalletInfo, string sPassword)
		{
 			// Open returns a status. On anything but OK no window opens, and the wallet's message
 			// for that status is shown, or nothing if the message is empty.
 			SubFileResult nResult = aWalletInfo.Open (sPassword);
			if (nResult==SubFileResult.OK) {
				_ShowWallet (aWalletInfo);
			} else {
				string sMessage = aWalletInfo.GetErrorMessage (nResult);
				if (!string.IsNullOrEmpty (sMessage)) {
					MsgBox.ShowError (sMessage);
				}
			}
		}

		
		internal void OpenWalletFingerPrint (WalletInfo aSelectedWallet)
		{
			// Touch ID opening reports back through callbacks: success continues into _ShowWallet
			// with the opened wallet, failure shows any non-empty error text.
			aSelectedWallet.OpenWithTouchID (
				(aWalletInfo) => {
					_ShowWallet (aWalletInfo);
				},
				(sErrorText) => {
					if (!string.IsNullOrEmpty (sErrorText)) {
						MsgBox.ShowError (sErrorText);							
					}
				}
			);
		}


		void _ShowWallet (WalletInfo aWalletInfo)
		{
			// State is recorded before the delegate opens the window: the wallet becomes the last
			// wallet and the auto-push wallet, and IsWalletOpen turns true before the completion
			// callback runs.
			m_aWalletInfo = aWalletInfo;
			m_aWalletManager.SetLastWallet (aWalletInfo);
			StartWalletManager.SetAutoPushWallet (aWalletInfo);

			m_fWalletOpened = true;

			SwatAppDelegate aAppDelegate = SwatAppDelegate.Singleton;
			aAppDelegate.OpenWalletHandler (
			Window, 
			aWalletInfo, 
			_ShowWalletCompletion
			);
		}
		
		void _ShowWalletCompletion (NSWindowController aController)
		{
			// Keeps the wallet window's controller so _CloseOpenWallet can close it, brings that
			// window forward, subscribes to its closing and hides the list window until then.
			m_aMainController = aController;
			NSWindow aMainWindow = m_aMainController.Window;
			aMainWindow.MakeKeyAndOrderFront (this);
			aMainWindow.WillClose += MainWindow_WillClose;
			Window.OrderOut (this);
		}

		private void MainWindow_WillClose (object sender, EventArgs e)
		{
			((sender as NSNotification).Object as NSWindow).WillClose -= MainWindow_WillClose;
			StopTimeout ();
			if (m_aWalletInfo!=null) {
				// The modification time is read before Close; if closing changed it, the wallet
				// was written, and other file versions of it are removed.
				DateTime aModfiedDate = m_aWalletInfo.ModifiedTime;
				m_aWalletInfo.Close ();
				if (m_aWalletInfo.ModifiedTime.CompareTo (aModfiedDate) != 0) {
					_RemoveOtherConflictedVersions (m_aWalletInfo);
				}
				m_aWalletInfo = null;
			}
			
			m_aMainController = null;
			// The list window returns and becomes main when allowed, then the cloud refresh runs
			// unless the app is terminating.
			Window.MakeKeyAndOrderFront (this);
			if (Window.CanBecomeMainWindow) {
				Window.MakeMainWindow ();
			}
			m_fWalletOpened = false;
			if (!m_fIsTerminating) {
				StartWalletManager.CloudStartRefresh();
			}
		}

		void _RemoveOtherConflictedVersions (WalletInfo aWallet)
		{
			NSUrl aUrl = NSUrl.FromFilename (aWallet.FilePath);
			// Only a file with a current NSFileVersion has other versions removed; a removal error
			// is logged as an exception with its localized description appended, not shown to the
			// user.
			if (NSFileVersion.GetCurrentVersion (aUrl)!=null) {
				NSError nseError = null;
				NSFileVersion.RemoveOtherVersions (aUrl, out nseError);
				if (nseError!=null) {
					string sMessage = "NSFileVersion Failed to remove other versions";
					if ((nseError!=null) &&(!string.IsNullOrEmpty (nseError.LocalizedDescription))) {
						sMessage += nseError.LocalizedDescription;
					}
					App.Singleton.Logging.Exception (new Exception (sMessage),string.Empty);
				}
			}
		}
				

		void _OpenExistingItem ()
		{		
			NSOpenPanel aNSOpenPanel = NSOpenPanel.OpenPanel;
			// RunModal returns 1 when the user confirms; a cancel (0) returns here without
			// importing.
			nint nResultValue = aNSOpenPanel.RunModal ();
			if (nResultValue < 1)
				return;
				
			string sFilePath = string.Empty;
			try {
				// Any exception while reading the chosen path leaves it empty, and ImportFile
				// ignores empty paths.
				sFilePath = aNSOpenPanel.Url.Path??string.Empty;
			} catch (Exception) {
			}
			
			ImportFile (sFilePath);
		}

		void _NewDocument ()
		{
			// NewWallet gives null unless the setup wizard ends with OK, in which case nothing
			// opens.
			WalletInfo aWallet = SwatWallet.NewWallet (m_aWalletManager);
			if (aWallet!=null) {
				_ShowWallet (aWallet);
			}
		}

		public void RefreshWalletList (bool fTryCloud = true)
		{
			StartWalletManager.WalletManager.RefreshWalletList ();
			// With cloud available the cloud refresh runs; otherwise, or when fTryCloud is false,
			// the window's initial-launch handling runs instead.
			if ((fTryCloud) && (m_aWalletManager.CloudAvailable)) {
				StartWalletManager.CloudStartRefresh ();				
			} else {
				Window.IntialLaunch ();
			}
		}
		
		internal void OpenExistingItem() {
			_OpenExistingItem();
		}
		
		internal void NewDocumentMenuItemClicked() {
			_NewDocument();
		}

		internal void ReloadTheme()
		{
			string sThemeAssetName = AppThemeFactoryImplBase.Singleton.GetSuggestedThemeAssetName ();
			// The theme is reloaded only when the suggested asset name differs from the loaded
			// one, so repeated calls without a change do nothing.
			if (AppThemeImplBase<NSColor>.Singleton.AssetName != sThemeAssetName) {
				AppThemeImplBase<NSColor>.Singleton = AppThemeFactoryImplBase.Singleton.LoadTheme (sThemeAssetName);
				Window.ReloadTheme ();
			}
		}

		public void ImportFile (string sFilePath)
		{
			// Null, empty or whitespace-only paths are ignored.
			if (string.IsNullOrWhiteSpace (sFilePath)) {
				return;
			}
			
			// Any open wallet window is closed before the file is adopted.
			_CloseOpenWallet ();

			WalletInfo aImportedWallet = null;
			// A sandboxed app goes through SwatWallet.Import, which also returns null for a
			// missing file; otherwise the manager adopts the path directly.
			if (App.Singleton.AppSandboxed) {
				aImportedWallet = SwatWallet.Import (sFilePath, m_aWalletManager);
			} else {
				aImportedWallet = m_aWalletManager.AdoptFile (sFilePath);
			}
			if (aImportedWallet!=null) {
				RefreshWalletList ();
				// After a successful import the list is refreshed, the source path is registered
				// under the wallet's file name and the new wallet is selected.
				WalletListFolderSecurityScoped.RegisterUrl(sFilePath, aImportedWallet.FileName);
				Window.SelectWallet (aImportedWallet, false);
			}
		}
		
		public void WillTerminate ()
		{
			// Read by MainWindow_WillClose to skip the cloud refresh during shutdown.
			m_fIsTerminating = true;
		}
		#endregion
		
	
		public void CloseOpenWallet ()
		{
			// Disabling the timer first keeps it from firing again for the wallet being closed.
			m_aTimer.Enabled = false;
			_CloseOpenWallet ();
		}
		
		private void _CloseOpenWallet ()
		{
			// Does nothing when no wallet window is shown.
			if (m_aMainController==null) {
				return;
			}
			// The timer calls this from a thread-pool thread, so closing is marshalled to the main
			// thread; AbortModal also ends any modal session that is running.
			InvokeOnMainThread (() => {
				m_aMainController.Close ();
				NSApplication.SharedApplication.AbortModal ();
			});
						
		}

		private void Timer_Elapsed (object sender, ElapsedEventArgs e)
		{
			// System.Timers.Timer repeats by default, so it is disabled here to make the timeout
			// fire once.
			m_aTimer.Enabled = false;
			_CloseOpenWallet ();
		}

		public void StartTimeout ()
		{
			if (m_aTimer!=null) {
				m_aTimer.Enabled = false;
				// The timeout is in milliseconds, and int.MaxValue or anything under 1000 means no
				// automatic closing. For example, 300000 closes the wallet after five minutes, and
				// each call restarts the countdown.
				int nTimeoutMilliseconds  = App.Singleton.Settings.Timeout;
				if ((nTimeoutMilliseconds == int.MaxValue) || (nTimeoutMilliseconds < 1000)) {
					return;
				}
				m_aTimer.Interval = nTimeoutMilliseconds;
				m_aTimer.Enabled = true;
			}
		}
		
		public void StopTimeout ()
		{
			if (m_aTimer!=null) {
				m_aTimer.Enabled = false;
			}
		}
 
	#region IFormHost Methods
 	
 		/// <summary>
 		/// Single prompt alert shared by both ShowPrompt overloads and HidePrompt, passed by
 		/// reference so the helper can replace or clear it.
 		/// </summary>
 		NSAlert m_aPromptAlert;
		public void ShowPrompt (string sCaption, string sDescription)
		{
			FormHostHelper.ShowPrompt (Window,
				ref m_aPromptAlert,
				sCaption, 
				sDescription);
		}
		
		public void ShowPrompt (string sCaption, string sDescription, string sCancel, Action aOnCancel)
		{
			FormHostHelper.ShowPrompt (Window,
				ref m_aPromptAlert,
				sCaption, 
				sDescription,
				sCancel, 
				aOnCancel);
		}


		public void SaveFileAs (object aObjectToSave, string sCaption, string sFileTypeName, string sDefaultFileName, string sDefaultFileExtension, string sDefaultDestinationDirectory, Action<System.IO.Stream, object, string> fnSaveFileToStream, Action fnCancel)
		{
			FormHostHelper.SaveFileAs (
				aObjectToSave,
				sCaption,
				sFileTypeName,
				sDefaultFileName,
				sDefaultFileExtension,
				sDefaultDestinationDirectory,
				fnSaveFileToStream,
				fnCancel
			);
		}
				
		public void HidePrompt ()
		{
			FormHostHelper.HidePrompt (ref m_aPromptAlert);
		}

		public void ShowForm(FormPanel aFormPanel, object aFormObject, FormMode nFormMode)
		{
			// Easy mode opens the panel in a 600 by 600 window with this window as parent; other
			// modes go to the shared helper.
			if (nFormMode==FormMode.Easy) {
				FormController.ShowWindow(Window, nFormMode, (FormPanelImpl)aFormPanel, new CGRect (CGPoint.Empty, new CGSize(600, 600)), aFormObject, null);
			} else {
				FormHostHelper.ShowForm(aFormPanel, aFormObject, nFormMode);
			}
		}
		
		public void ShowForm(FormPanel aFormPanel, object[] vFormObjects, int nStartIndex, FormMode nFormMode)
		{
			FormHostHelper.ShowForm(aFormPanel, vFormObjects, nStartIndex, nFormMode);
		}
		
		public void ShowWizard (FormWizard aWizard)
		{
			FormHostHelper.ShowWizard (aWizard);
		}

		public void ShowSettings(FormPanel[] vPanels, string sCaption, object aSettingsObject, FormMode nFormMode)
		{
			FormHostHelper.ShowSettings(vPanels, sCaption, aSettingsObject, nFormMode);
		}

		public void InvokeUI(Action fnAction)
		{
			FormHostHelper.InvokeUI(fnAction);
		}


		public void SelectFile(string sFilePath, string sCaption, string sFileTypeName, string[] vsAllowedFileTypes, string[] vsExcludeFileTypes, Action<string> fnFileSelected, Action fnCancel)
		{
			FormHostHelper.SelectFile(sFilePath, sCaption, sFileTypeName, vsAllowedFileTypes, vsExcludeFileTypes, fnFileSelected, fnCancel);
		}
		
		public void PrintReport (ReportDocument aReport, ReportPageFormat aPageFormat)
		{
			FormHostHelper.PrintReport(this, aReport, aPageFormat);
		}
		
	#endregion
		
	#region FormMessageBox

		public void ShowAlert (string sTitle, string sMessage, Action fnOK = null)
		{
			FormHostHelper.ShowAlert (Window, sTitle, sMessage, fnOK);					
		}

		public void ShowInfo (string sTitle, string sMessage, Action fnOK = null)
		{
			FormHostHelper.ShowInfo (Window, sTitle, sMessage, fnOK);					
		}

		public void ShowPDF (string sFileName)
		{
			FormHostHelper.ShowPDF (sFileName, Window);					
		}

		public void ShowConfirm (string sTitle, string sMessage, Action fnOK, Action fnCancel = null)
		{
			FormHostHelper.ShowConfirm (Window, sTitle, sMessage, fnOK, fnCancel);					
		}

	#endregion

	#region IFormSendMailHost

		public bool SendEMail (AppEmail aEmail)
		{
			// A null email returns false without launching anything.
			return (aEmail==null)? false : App.Singleton.LaunchEMail (aEmail);
		}

	#endregion
	
	#region IStartUpdate
	
		public void UpdateNow (string sUpdateURL)
		{
			(App.Singleton.Update as AppUpdateImpl).Update (Window, sUpdateURL);
		}

		#endregion

	#region IFormShareFileHost
	
		public bool ShareFile(string sUrl)
		{
			return FormHostHelper.ShareFile(sUrl);
		}

		#endregion



	}
}
