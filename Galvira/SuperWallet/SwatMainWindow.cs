/*
 * Shows the shared wallet manager's wallets in a custom table, with a welcome view in their place
 * when the list is empty and a footer label and icon that report the cloud connection.
 * AwakeFromNib lays out the nib controls, builds the table and subscribes to manager events. Those
 * events move onto the main thread and call Refresh, which syncs the table source with the
 * manager, swaps between table and welcome view, and updates the cloud footer. The table creates
 * and disposes row cells through delegates set here, and each cell event is routed to selection,
 * opening or cloud actions on the window controller. The first cloud listing to complete triggers
 * IntialLaunch, which selects the default wallet once and may try a biometric login.
 */
using AppKit;
using ObjCRuntime;
using Foundation;
using CoreGraphics;
using System;
using System.Drawing;
using Galvira.Mac;
using Galvira.Forms;
using Galvira.StartForms;

namespace Galvira.SuperWallet
{
    /// <summary>
    /// Main wallet window
    /// </summary>
    [Register("SwatMainWindow")]
    public class SwatMainWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public SwatMainWindow(NativeHandle handle) : base(handle)
        {
            // Both constructors take the manager singleton before AwakeFromNib runs, because
            // AwakeFromNib subscribes to its events.
            _Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SwatMainWindow(NSCoder coder) : base(coder)
        {
            _Initialize();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Left and right inset for the header, add button, cloud icon, footer label and content
        /// rect.
        /// </summary>
        private nfloat HMARGIN = 24;
        /// <summary>
        /// Bottom inset for the add button and cloud icon.
        /// </summary>
        private nfloat VMARGIN = 16;

        private Swat.WalletManager m_aWalletManager;
        /// <summary>
        /// The wallet that most recently requested the shared context menu; the menu reads it
        /// through a delegate, so its commands act on that wallet.
        /// </summary>
        private Swat.WalletInfo m_aContextMenuWalletInfo;

        private NSView m_aWelcomeView;
        private NSView m_aBackgroundView;

        private SwatTableView m_aTableView;
        private SwatWalletCollection m_aTableViewSource;

        private NSImageView m_aCloudImageView;

        /// <summary>
        /// Built lazily on the first _GetMenu call and reused for every cell afterwards.
        /// </summary>
        private MacCommandStrip m_aMenuContextWalletMac;

        /// <summary>
        /// Set by the first Refresh that finds wallets, so security-scoped access for external
        /// wallets is granted only once per window.
        /// </summary>
        private bool m_fHaveGrantedAccess;
        /// <summary>
        /// Makes IntialLaunch select the default wallet only the first time it is called.
        /// </summary>
        private bool m_fLaunched;

        #endregion

        #region Initializations

        /// <summary>
        /// Common initialization code
        /// </summary>
        private void _Initialize()
        {
            // Initialize wallet manager
            m_aWalletManager = Swat.WalletManager.Singleton;
        }

        #endregion

        #region Properties

        /// <summary>
        /// MainWindowController for window
        /// </summary>
        public new SwatMainWindowController WindowController
        {
            // The explicit cast throws if the assigned controller is of another type.
            get { return (SwatMainWindowController)base.WindowController; }
            set { base.WindowController = value; }
        }

        #endregion

        #region Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            Title = AppBase.App.Singleton.Caption;

            // Runs before the other subviews are added here, so the background sits beneath the
            // nib's first subview.
            _SetBackgroundView();

            // From Mojave on, the appearance is always set to light or dark explicitly; on earlier
            // systems only the dark theme overrides the default appearance.
            if (MacVersion.IsMojaveOrHigher())
            {
                Appearance = AppBase.AppTheme.Singleton.IsLightTheme ? NSAppearance.GetAppearance(NSAppearance.NameAqua) : NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
            }
            else
            {
                if (!AppBase.AppTheme.Singleton.IsLightTheme)
                {
                    Appearance = NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
                }
            }

			BackgroundColor = AppBase.AppTheme.Singleton.GetColorByName("ShinyColorMacSwatBackground", AppBase.AppTheme.Singleton.ShinyColorBackgroundEmpty);

			m_aHeaderView.ImageAlignment = NSImageAlignment.Left;
			m_aHeaderView.ImageScaling = NSImageScale.ProportionallyDown;
			m_aHeaderView.Image = SwatImages.CaptionImage;
			// Keeps the header's nib height, width and vertical position but moves its left edge
			// to HMARGIN.
			m_aHeaderView.Frame = new CGRect(HMARGIN, m_aHeaderView.Frame.Y, m_aHeaderView.Frame.Width, m_aHeaderView.Frame.Height);

			m_aBanner.BackgroundColor = AppBase.AppTheme.Singleton.GetColorByName("ShinyColorMacSwatBanner", AppBase.AppTheme.Singleton.ShinyColorBranding);

			m_aAddButton.Image = SwatImages.TinyAddImage;
			// Sized exactly to its image and pinned at (HMARGIN, VMARGIN), so only the image
			// shows, as ImageOnly below also enforces.
			m_aAddButton.Frame = new CGRect(HMARGIN, VMARGIN, SwatImages.TinyAddImage.Size.Width, SwatImages.TinyAddImage.Size.Height);
			m_aAddButton.Title = Txt.Get("SwatMainForm_AddButton");
            m_aAddButton.ImagePosition = NSCellImagePosition.ImageOnly;
            m_aAddButton.ToolTip = Txt.Get("SwatMainForm_AddButton_Tooltip");
			m_aAddButton.IgnoresMultiClick = true;

			m_aCloudImageView = new NSImageView();
            m_aCloudImageView.Image = Galvira.Mac.Image.TintImage(SwatImages.Cloud, AppBase.AppTheme.Singleton.ShinyColorTextSecondary);
            // Right-aligned using the add image width, e.g. a 400-wide window and a 24-wide add
            // image give x = 352; the frame itself takes the cloud image size.
            m_aCloudImageView.Frame = new CGRect(Frame.Width - HMARGIN - SwatImages.TinyAddImage.Size.Width, VMARGIN, SwatImages.Cloud.Size.Width, SwatImages.Cloud.Size.Height);
			// Stays hidden until _RefreshCloudState finds a cloud service.
			m_aCloudImageView.Hidden = true;
			// MinXMargin and MaxYMargin keep the icon pinned to the bottom-right corner while the
			// window resizes.
			m_aCloudImageView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxYMargin;
			ContentView.AddSubview(m_aCloudImageView);

			_CreateWelcomeView();

			m_aCloudConnectionLabel.WantsLayer = true;
			m_aCloudConnectionLabel.TextColor = AppBase.AppTheme.Singleton.ShinyColorTextSecondary;
			// The label starts at HMARGIN + button width + HMARGIN (24 + w + 24), is centred
			// against the cloud icon height and shifted down 3 points, and fills to the right
			// margin; all values are floored to whole points. _RefreshCloudState recomputes it and
			// narrows it when the icon shows.
			m_aCloudConnectionLabel.Frame = new CGRect(Math.Floor(HMARGIN + m_aAddButton.Frame.Width + HMARGIN), Math.Floor(VMARGIN - 3 + (SwatImages.Cloud.Size.Height - m_aCloudConnectionLabel.Frame.Height) / 2), Math.Floor(Frame.Width - (HMARGIN + m_aAddButton.Frame.Width + HMARGIN) - HMARGIN), Math.Floor(m_aCloudConnectionLabel.Frame.Height));

            // Puts the window on screen before the table exists; the table fills with the first
            // Refresh.
            MakeKeyAndOrderFront(this);

            m_aTableViewSource = new SwatWalletCollection();
            // The table and welcome view share the same _ContentRect area, and Refresh shows only
            // one of them at a time.
            m_aTableView = new SwatTableView(_ContentRect());
            // The table calls these two delegates to create and dispose row cells, so all cell
            // event wiring lives in this window.
            m_aTableView.CreateView = GetViewForItem;
            m_aTableView.RemoveView = RemoveView;
            m_aTableView.Source = m_aTableViewSource;
            m_aTableView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            ContentView.AddSubview(m_aTableView);

            // Monitor wallet manager events
            m_aWalletManager.WalletListChanged += WalletManager_WalletListChanged;
            // This completion event drives the first full refresh and IntialLaunch.
            m_aWalletManager.CloudFindAllFilesCompleted += WalletManager_WalletFindAllFilesChanged;

            // Monitor window focus events
            DidBecomeKey += WindowDelegate_DidBecomeKeyEvent;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initalizes views only after file changes are done with FileSystemWatcher.
        /// </summary>
        internal void IntialLaunch()
        {
            // Later cloud listings still refresh the table but leave the selection alone.
            if (m_fLaunched)
            {
                return;
            }

            m_fLaunched = true;

            // Passes no argument, so the fingerprint login attempt stays enabled.
            _SelectDefaultWallet();
        }


        /// <summary>
        /// Reads and sets the table's selection directly; setting it never tries a login, unlike
        /// SelectWallet.
        /// </summary>
        public Galvira.Swat.WalletInfo SelectedWallet
        {
            get 
			{ 
				return m_aTableView.GetSelectedWallet(); 
			}

       		set 
			{
                m_aTableView.SelectView(value);
            }
        }
        
        /// <summary>
        /// Reloads the window theme colors
        /// </summary>
        internal void ReloadTheme()
        {
            // Unlike AwakeFromNib, this applies Aqua or vibrant dark regardless of the system
            // version.
            Appearance = AppBase.AppTheme.Singleton.IsLightTheme ? NSAppearance.GetAppearance(NSAppearance.NameAqua) : NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
			m_aBanner.BackgroundColor = AppBase.AppTheme.Singleton.GetColorByName("ShinyColorMacSwatBanner", AppBase.AppTheme.Singleton.ShinyColorBranding);
			// The background and welcome views are removed and rebuilt so they take up the new
			// theme colours.
			_SetBackgroundView();
            _CreateWelcomeView();
            // A full refresh swaps in a new source, so the rows are rebuilt for the new theme.
            Refresh(true);
            m_aAddButton.Image = SwatImages.TinyAddImage;
			m_aCloudConnectionLabel.TextColor = AppBase.AppTheme.Singleton.ShinyColorTextSecondary;
			BackgroundColor = AppBase.AppTheme.Singleton.ShinyColorBackgroundEmpty;
		}

        /// <summary>
        /// Selects a wallet and still uses fTryFingerPrintLogin to determine if login also occurs.
        /// Called by WindowController, first thing after opening window
        /// </summary>
        /// <param name="aSelectedWallet"></param>
        /// <param name="fTryFingerPrintLogin"></param>
        internal void SelectWallet(Swat.WalletInfo aSelectedWallet, bool fTryFingerPrintLogin)
        {
            Swat.WalletInfo aCurrentWallet = m_aTableView.GetSelectedWallet();
            // Compares by reference and reselects only when the wallet differs, so the current row
            // is not selected again.
            if (aSelectedWallet != aCurrentWallet)
            {
                m_aTableView.SelectView(aSelectedWallet);
            }

            // Any biometric type counts as available.
            bool fTouchIDAvailable = Biometric.TouchKey.BiometricType != Biometric.BiometricType.None;
            // With a null wallet every comparison is false; any sync state other than these three
            // never opens automatically.
            bool fTouchIDValidState = aSelectedWallet?.SyncState == Swat.WalletSyncState.Unknown ||
                                 aSelectedWallet?.SyncState == Swat.WalletSyncState.CloudNewer ||
                                 aSelectedWallet?.SyncState == Swat.WalletSyncState.LocalNewer;

            // All five conditions must hold; otherwise the wallet is only selected.
            if (aSelectedWallet != null && fTouchIDValidState && fTouchIDAvailable && aSelectedWallet.CanOpenTouchID() && fTryFingerPrintLogin)
            {
                // _OpenWallet also requires IsAvailable, and OnOpenWallet then takes the
                // fingerprint path because no password has been typed yet.
                _OpenWallet(aSelectedWallet);
            }
        }

        /// <summary>
        /// Refresh viewing area called from several locations to make data bound updates.
        /// </summary>
        /// <param name="fFullRefresh"></param>
        internal void Refresh(bool fFullRefresh = false)
        {
            // The flag is set only once the manager has wallets, so an empty manager makes every
            // later Refresh try again.
            if (!m_fHaveGrantedAccess)
            {
                if (m_aWalletManager.Count > 0)
                {
                    m_fHaveGrantedAccess = true;
                    foreach (Swat.WalletInfo aWalletInfo in m_aWalletManager)
                    {
                        // Only external wallets that are currently available get security-scoped
                        // access to their file.
                        if (aWalletInfo.IsExternal && aWalletInfo.IsAvailable)
                        {
                            WalletListFolderSecurityScoped.GrantAccess(aWalletInfo.FileName);
                        }
                    }
                }
            }

            if (fFullRefresh)
            {
                // A full refresh discards the old source; _RefreshTable then fills the new, empty
                // one from the manager.
                m_aTableViewSource = new SwatWalletCollection();
                m_aTableView.Source = m_aTableViewSource;
                m_aTableView.ReloadData(fFullRefresh);
            }

            _RefreshTable();
            _RefreshCloudState();

            // The table and welcome view are mutually exclusive: an empty table shows the welcome
            // screen.
            if (m_aTableView.RowCount <= 0)
            {
                m_aTableView.Hidden = true;
                m_aWelcomeView.Hidden = false;
            }
            else
            {
                m_aTableView.Hidden = false;
                m_aWelcomeView.Hidden = true;
            }
        }

        #endregion

        #region Private Methods

        private void _SetBackgroundView()
        {
            if (m_aBackgroundView != null)
            {
                m_aBackgroundView.RemoveFromSuperview();
                m_aBackgroundView = null;
            }
            m_aBackgroundView = new NSView();
            // Fills the content view from its origin, and autoresizing keeps it filling the
            // window.
            m_aBackgroundView.Frame = new CGRect(CGPoint.Empty, ContentView.Frame.Size);
            m_aBackgroundView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            m_aBackgroundView.AutoresizesSubviews = true;
            // Requires the content view to have at least one subview; the new view goes below the
            // first one so it draws behind the nib controls.
            ContentView.AddSubview(m_aBackgroundView, NSWindowOrderingMode.Below, ContentView.Subviews[0]);
        }

        void _CreateWelcomeView()
        {
            // Recomputed on every call, so a rebuilt welcome view matches the current window size.
            CGRect aRect = _ContentRect();

            if (m_aWelcomeView != null)
            {
                // The old view is detached before replacement, so only one welcome view stays in
                // the hierarchy.
                m_aWelcomeView.RemoveFromSuperview();
            }

            m_aWelcomeView = new SwatWalletWelcomeScreen(aRect.Size);
            m_aWelcomeView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            m_aWelcomeView.AutoresizesSubviews = true;
            m_aWelcomeView.SetFrameOrigin(aRect.Location);
            m_aWelcomeView.WantsLayer = true;
            ContentView.AddSubview(m_aWelcomeView);
        }

        /// <summary>
        /// Example: a 400×600 content view with a 60-high banner gives (24, 48, 352, 492).
        /// </summary>
        CGRect _ContentRect()
        {
            // x = 24; y = 48 from size of _aCaption View.
            return new CGRect(new CGPoint(HMARGIN, 48), new CGSize(ContentView.Frame.Width - 2 * HMARGIN, ContentView.Frame.Height - m_aBanner.ControlView.Frame.Height - 48));
        }

        /// <summary>
        /// Takes the password typed into the wallet's cell and clears it there, so a password can
        /// be read only once; returns null when the wallet has no cell.
        /// </summary>
        private string _GetPassword(Swat.WalletInfo aWalletInfo)
        {
            string sPassword = null;

            SwatWalletCell aWalletCell = m_aTableView.GetView(aWalletInfo);
            if (aWalletCell == null)
            {
                return sPassword;
            }
            sPassword = aWalletCell.Password;
            aWalletCell.ClearPassword();

            return sPassword;
        }

        private void _RefreshCloudState()
        {
            Cloud.ICloudService aCloudService = m_aWalletManager.Cloud;
            // The label is empty when there is no cloud service.
            m_aCloudConnectionLabel.StringValue = aCloudService == null ? string.Empty : Cloud.CloudFactory.GetCloudStatusText(aCloudService);

			m_aCloudImageView.Hidden = aCloudService == null;
			m_aCloudImageView.Frame = new CGRect(Frame.Width - HMARGIN - SwatImages.TinyAddImage.Size.Width, VMARGIN, SwatImages.Cloud.Size.Width, SwatImages.Cloud.Size.Height);

			// Move StringValue over if Cloud Image is shown:
			nfloat fCloudImageOffset = m_aCloudImageView.Hidden ? 0 : m_aCloudImageView.Frame.Width + 4;
			// When the icon shows, the label narrows by its width plus 4, e.g. 24 points for a
			// 20-wide icon.
			m_aCloudConnectionLabel.Frame = new CGRect(Math.Floor(HMARGIN + m_aAddButton.Frame.Width + HMARGIN), Math.Floor(VMARGIN - 3 + (SwatImages.Cloud.Size.Height - m_aCloudConnectionLabel.Frame.Height) / 2), Math.Floor(Frame.Width - (HMARGIN + m_aAddButton.Frame.Width + HMARGIN) - HMARGIN - fCloudImageOffset), Math.Floor(m_aCloudConnectionLabel.Frame.Height));
        }

        private void _RefreshTable()
        {
            if (m_aTableView == null)
            {
                return;
            }

            // First pass removes source wallets that the manager no longer holds.
            foreach (Swat.WalletInfo aWalletInfo in m_aTableViewSource.Wallets)
            {
                if (!m_aWalletManager.Contains(aWalletInfo))
                {
                    m_aTableViewSource.Remove(aWalletInfo);
                }
            }

            // Second pass adds manager wallets missing from the source; Sort then restores display
            // order.
            foreach (Swat.WalletInfo aWalletInfo in m_aWalletManager)
            {
                if (!m_aTableViewSource.Contains(aWalletInfo))
                {
                    m_aTableViewSource.Add(aWalletInfo);
                }
            }

            m_aTableViewSource.Sort();
            // fForceNewCells false lets the table keep existing cells.
            m_aTableView.ReloadData(fForceNewCells: false);
            // With nothing selected after the reload, the manager's default wallet is selected
            // without a login attempt.
            if (m_aTableView.SelectedRowCount == 0)
            {
                Swat.WalletInfo aSelectView = m_aWalletManager.GetDefaultWallet();
                if (aSelectView != null)
                {
                    m_aTableView.SelectView(aSelectView);
                }
            }
        }

        /// <summary>
        /// Selects previously selected wallet, default, or first one.
        /// </summary>
        private void _SelectDefaultWallet(bool fTryFingerPrint = true)
        {
            // Row 0 is used only when the manager reports no default, and selecting it does not go
            // through SelectWallet's login path.
            Swat.WalletInfo aDefaultWallet = m_aWalletManager.GetDefaultWallet();

            if (aDefaultWallet != null)
            {
                SelectWallet(aDefaultWallet, fTryFingerPrint);
            }
            else
            {
                // Otherwise, selected the top item available
                if (m_aTableView.RowCount > 0)
                {
                    m_aTableView.SelectRow(0, false);
                }
            }
        }

        /// <summary>
        /// The fingerprint path needs Touch ID support, no forced password, and an empty typed
        /// password; otherwise the controller opens with the typed password, which may be null or
        /// empty.
        /// </summary>
        private void OnOpenWallet(Swat.WalletInfo aWalletInfo, bool fForcePasswordLogin = false)
        {
            if (aWalletInfo != null)
            {
                // Read before the branch, so the cell's password is cleared even on the
                // fingerprint path.
                string sPassword = _GetPassword(aWalletInfo);
                if (aWalletInfo.CanOpenTouchID() && !fForcePasswordLogin && string.IsNullOrEmpty(sPassword))
                {
                    OnOpenByFingerprint(aWalletInfo);
                }
                else
                {
                    WindowController.OpenWallet(aWalletInfo, sPassword);
                }
            }
        }

        private void OnOpenByFingerprint(Swat.WalletInfo aSelectedWallet)
        {
            if (aSelectedWallet != null)
            {
                WindowController.OpenWalletFingerPrint(aSelectedWallet);
            }
        }

        /// <summary>
        /// Null or unavailable wallets are ignored without feedback.
        /// </summary>
        private void _OpenWallet(Swat.WalletInfo aWalletInfo, bool fForcePasswordLogin = false)
        {
            if (aWalletInfo != null)
            {
                if (aWalletInfo.IsAvailable)
                {
                    OnOpenWallet(aWalletInfo, fForcePasswordLogin);
                }
            }
        }

        /// <summary>
        /// Stores the context wallet before the null check, so a null call clears it and returns no
        /// menu. The menu is built on the first call even for null, and RefreshAll updates command
        /// states for the new wallet.
        /// </summary>
        private NSMenu _GetMenu(Swat.WalletInfo aWalletInfo)
        {
            m_aContextMenuWalletInfo = aWalletInfo;
            if (m_aMenuContextWalletMac == null)
            {
                MenuWallet aMenuContextWallet = StartForms.MenuWallet.BuildContextMenu(WindowController.CommandCollection, WindowController.StartWalletManager);
                aMenuContextWallet.AddDivider();
                aMenuContextWallet.Add(new CommandShowInFinder(WindowController));

                // The delegate reads the field each time it runs, so one strip serves every cell.
                m_aMenuContextWalletMac = new MacCommandStrip(aMenuContextWallet, false, delegate () { return m_aContextMenuWalletInfo; });
            }

            if (aWalletInfo == null)
            {
                return null;
            }
      
            m_aMenuContextWalletMac.RefreshAll();

            return m_aMenuContextWalletMac.Menu;
        }
 
        #endregion

        #region Event Handlers

        /// <summary>
        /// Wallet List Changed event from the wallet manager is received.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private void WalletManager_WalletListChanged(object obj, EventArgs args)
        {
            // Manager events are handled on the main thread; a refresh is skipped while the window
            // is hidden or a wallet is open.
            BeginInvokeOnMainThread(delegate
            {
                if (IsVisible && !WindowController.IsWalletOpen)
                {
                    Refresh(true);
                }
            });
        }

        /// <summary>
        /// Directory in Swats cloud files are received and possibly added into wallet manager.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private void WalletManager_WalletFindAllFilesChanged(object obj, EventArgs args)
        {
            BeginInvokeOnMainThread(delegate
            {
                // Refreshes before IntialLaunch so that default selection sees a populated table.
                Refresh(true);
                IntialLaunch();
            });
        }

        private void WindowDelegate_DidBecomeKeyEvent(object obj, EventArgs args)
        {
            // The theme is reloaded through the controller every time the window becomes key.
            WindowController.ReloadTheme();
        }

        #endregion

        #region SwatWalletCell Methods

        /// <summary>
        /// Used by SwatTableView via the CreateView delegate to create new rows.
        /// </summary>
        /// <param name="aWalletInfo"></param>
        /// <returns></returns>
        internal SwatWalletCell GetViewForItem(Swat.WalletInfo aWalletInfo)
        {
            // Each cell gets _GetMenu as its context menu provider.
            SwatWalletCell aSwatWalletCell = new SwatWalletCell(aWalletInfo, m_aWalletManager)
            {
                ContextMenuProvider = _GetMenu, // function pointer.
            };

            // Set listeners
            aSwatWalletCell.Tapped += WalletCell_Tapped;
            aSwatWalletCell.Login += WalletCell_Login;
            aSwatWalletCell.DownClicked += WalletCell_DownClicked;
            aSwatWalletCell.UpClicked += WalletCell_UpClicked;
            aSwatWalletCell.SyncClicked += WalletCell_SyncClicked;
            aSwatWalletCell.ManageTouchID += WalletCell_ManageTouchID;
            aSwatWalletCell.MenuClicked += WalletCell_MenuClicked;
            aSwatWalletCell.Upload += WalletCell_Upload;
            aSwatWalletCell.Download += WalletCell_Download;

            return aSwatWalletCell;
        }

        /// <summary>
        /// Used by SwatTableView via the RemoveView delegate to remove rows.
        /// </summary>
        /// <param name="aWalletCell"></param>
        internal void RemoveView(SwatWalletCell aWalletCell)
        {
            // Mirrors every hookup in GetViewForItem; any handler added there must also be removed
            // here before the cell is disposed.
            aWalletCell.ContextMenuProvider = null; // trash the function pointer.
            aWalletCell.Tapped -= WalletCell_Tapped;
            aWalletCell.Login -= WalletCell_Login;
            aWalletCell.DownClicked -= WalletCell_DownClicked;
            aWalletCell.UpClicked -= WalletCell_UpClicked;
            aWalletCell.SyncClicked -= WalletCell_SyncClicked;
            aWalletCell.ManageTouchID -= WalletCell_ManageTouchID;
            aWalletCell.MenuClicked -= WalletCell_MenuClicked;
            aWalletCell.Upload -= WalletCell_Upload;
            aWalletCell.Download -= WalletCell_Download;
            aWalletCell.Dispose();
        }

        void WalletCell_Tapped(Object sender, EventArgs e)
        {
            SwatWalletCell view = (SwatWalletCell)sender;
            // A tap selects the wallet and may start a biometric login under SelectWallet's
            // conditions.
            SelectWallet(view.WalletInfo, true);
        }

        void WalletCell_Login(Object sender, EventArgs e)
        {
            SwatWalletCell view = (SwatWalletCell)sender;
            Swat.WalletInfo aWalletInfo = view.WalletInfo;
            // Goes through _OpenWallet, which checks availability and then chooses password or
            // fingerprint.
            _OpenWallet(view.WalletInfo);
        }

        void WalletCell_Upload(Object sender, EventArgs e)
        {
            Swat.WalletInfo aWalletInfo = ((SwatWalletCell)sender).WalletInfo;
            // Pushes the wallet to the cloud through the controller's start wallet manager.
            WindowController.StartWalletManager.CloudPushWallet(aWalletInfo);
        }

        void WalletCell_Download(Object sender, EventArgs e)
        {
            Swat.WalletInfo aWalletInfo = ((SwatWalletCell)sender).WalletInfo;
            // Pulls the wallet from the cloud through the same manager.
            WindowController.StartWalletManager.CloudPullWallet(aWalletInfo);
        }

        void WalletCell_DownClicked(Object sender, EventArgs e)
        {
            _MoveSelectionDown();
        }

        void WalletCell_UpClicked(Object sender, EventArgs e)
        {
            _MoveSelectionUp();
        }

        void WalletCell_ManageTouchID(Object sender, EventArgs e)
        {
            SwatWalletCell view = (SwatWalletCell)sender;
            WindowController.StartWalletManager.ManageBiometry(view.WalletInfo);
        }

        void WalletCell_SyncClicked(Object sender, EventArgs e)
        {
            SwatWalletCell view = (SwatWalletCell)sender;
            WindowController.StartWalletManager.CloudSyncWallet(view.WalletInfo);
            // After starting the sync, the wallet is reselected with a login attempt, which
            // succeeds only for the sync states SelectWallet accepts.
            SelectWallet(view.WalletInfo, true);
        }

        void WalletCell_MenuClicked(Object sender, EventArgs e)
        {
            SwatWalletCell view = (SwatWalletCell)sender;
            NSMenu aNSMenu = _GetMenu(view.WalletInfo);

            if (aNSMenu != null)
            {
                // Pops up at (width, height) in the menu button's own coordinates, the button's
                // far corner.
                aNSMenu.PopUpMenu(null, new CGPoint(view.MenuButton.Frame.Width, view.MenuButton.Frame.Height), view.MenuButton);
            }
        }

        void _MoveSelectionUp()
        {
            m_aTableView.MoveSelectionUp();
        }

        void _MoveSelectionDown()
        {
            m_aTableView.MoveSelectionDown();
        }

		#endregion

		#region Designer generated code

		[Action("AddButtonClicked:")]
        void AddButtonClicked(NSObject aObject)
        {
            // The add button uses the controller's new-document path.
            WindowController.NewDocumentMenuItemClicked();
        }

        /// <summary>
        /// Each outlet is disposed and nulled, so a repeated call skips outlets that were already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (m_aAddButton != null)
            {
                m_aAddButton.Dispose();
                m_aAddButton = null;
            }
            if (m_aBanner != null)
            {
                m_aBanner.Dispose();
                m_aBanner = null;
            }
            if (m_aCaptionView != null)
            {
                m_aCaptionView.Dispose();
                m_aCaptionView = null;
            }
            if (m_aCloudConnectionLabel != null)
            {
                m_aCloudConnectionLabel.Dispose();
                m_aCloudConnectionLabel = null;
            }
            if (m_aHeaderView != null)
            {
                m_aHeaderView.Dispose();
                m_aHeaderView = null;
            }
            if (m_aIconView != null)
            {
                m_aIconView.Dispose();
                m_aIconView = null;
            }
        }

        [Outlet]
        AppKit.NSButton m_aAddButton { get; set; }

        [Outlet]
        AppKit.NSTextFieldCell m_aBanner { get; set; }

        [Outlet]
        AppKit.NSTextField m_aCaptionView { get; set; }

        [Outlet]
        AppKit.NSTextField m_aCloudConnectionLabel { get; set; }

        [Outlet]
        AppKit.NSImageView m_aHeaderView { get; set; }

        [Outlet]
        AppKit.NSImageView m_aIconView { get; set; }
        #endregion
    }
}
