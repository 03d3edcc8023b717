/*
 * Runs the macOS application lifecycle around one main window controller. DidFinishLaunching
 * creates the controller, builds the menu bar and shows the window; later callbacks for file
 * opening, sleep, power-off, termination and URL events are forwarded to that controller or the
 * app. Mouse and key events restart the controller's inactivity timeout unless StopTimeOut was
 * told to block restarts. The menu bar is built from shared menu models wrapped in MacCommandStrip
 * objects, and each strip revalidates its items against whether the main window is ready. Several
 * methods dereference the controller or strips without checks, so they assume launch has finished.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;

using Galvira.AppBase;
using Galvira.Cloud;
using Galvira.Printing;
using Galvira.SubFileSystem;
using Galvira.Biometric;
using Galvira.Forms;
using Galvira.StartForms;
using Galvira.Utilities;
using Galvira.Swat;

namespace Galvira.SuperWallet
{
	/// \addtogroup SuperWallet
	/// @{

    public class SwatAppDelegate
    {
        /// <summary>
        /// Set to the most recently constructed instance; nothing here clears it.
        /// </summary>
        public static SwatAppDelegate Singleton;

        // New-style wallet manager
        WalletManager m_aWalletManager;

        SwatMainWindowController m_aSwatMainWindowController;
        /// <summary>
        /// Path received through OpenFile before launch finished, imported at the end of
        /// DidFinishLaunching; only the latest such path is kept.
        /// </summary>
        string m_fFileToImport = string.Empty;
        bool m_fFinishedLaunching;
        /// <summary>
        /// While true, KeepAlive returns early; StopTimeOut(true) sets it and KeepAlive(true)
        /// clears it.
        /// </summary>
        bool m_fPreventFromRestartingTimeOut = false;

        public delegate void OpenWalletDelegate(NSWindow aHost, WalletInfo aInfo, Action<NSWindowController> aOnCompletion);
        public OpenWalletDelegate OpenWalletHandler;

        public SwatAppDelegate()
        {
            Singleton = this;
        }

        public void AwakeFromNib()
        {
        }

        public void DidFinishLaunching(NSNotification aNotification)
        {
            // Order matters: SetUpMenu needs the controller's command collection and window, and
            // the launch flag is raised before the pending import so a later OpenFile imports
            // directly.
            m_aWalletManager = WalletManager.Singleton;

            m_aSwatMainWindowController = new SwatMainWindowController();

            SetUpMenu();

            m_aSwatMainWindowController.Window.MakeKeyAndOrderFront(m_aSwatMainWindowController);

            m_fFinishedLaunching = true;

            if (string.IsNullOrEmpty(m_fFileToImport) == false)
            {
                m_aSwatMainWindowController.ImportFile(m_fFileToImport);
            }

            SwatWallet.ShowMigrationHelpToiCloudDrive(m_aWalletManager);
        }

        /// <summary>
        /// Called when the app is about to terminate.
        /// </summary>
        /// <param name="notification"></param>
        public void WillTerminate(NSNotification notification)
        {
            // The controller is still null if termination comes before launching finished.
            if (m_aSwatMainWindowController != null)
            {
                m_aSwatMainWindowController.WillTerminate();
            }
        }

        /// <summary>
        /// Called when the computer is about to go to sleep.
        /// </summary>
        /// <param name="note"></param>
        public void ReceiveSleepNotifation(object sender, NSNotificationEventArgs note)
        {
            // Closes any open wallet before sleep; the controller is dereferenced directly, so
            // this assumes launch has finished.
            m_aSwatMainWindowController.CloseOpenWallet();
        }

        /// <summary>
        /// Called when the user is going to logout or the computer will otherwise shut down.
        /// </summary>
        /// <param name="note"></param>
        public void ReceivePowerOffNotifation(object sender, NSNotificationEventArgs note)
        {
            // Same handling as sleep: the open wallet is closed before logout or shutdown.
            m_aSwatMainWindowController.CloseOpenWallet();
        }

        /// <summary>
        /// Check URL for Dropbox and other cloud providers
        /// </summary>
        public void HandleGetURLEvent(string sUrl)
        {
            // Only absolute, well-formed URIs are stored; a relative or malformed string leaves
            // UrlRequest unchanged.
            if (System.Uri.IsWellFormedUriString(sUrl, UriKind.Absolute))
            {
                App.Singleton.UrlRequest = new Uri(sUrl);
            }
        }

        /// <summary>
        /// Attempt to keep-alive based on the NSEvent type.
        /// </summary>
        public void TryKeepAlive(NSEvent aEvent)
        {
            // Exceptions are swallowed so a failure while restarting the timeout never reaches the
            // event source.
            try
            {
                // Only the button, move, drag, enter/exit and key events listed count as activity;
                // scroll-wheel, other-button and all other event types leave the timeout running
                // down.
                switch (aEvent.Type)
                {
                    case NSEventType.LeftMouseDown:
                    case NSEventType.LeftMouseUp:
                    case NSEventType.RightMouseDown:
                    case NSEventType.RightMouseUp:
                    case NSEventType.MouseMoved:
                    case NSEventType.LeftMouseDragged:
                    case NSEventType.RightMouseDragged:
                    case NSEventType.MouseEntered:
                    case NSEventType.MouseExited:
                    case NSEventType.KeyDown:
                    case NSEventType.KeyUp:
                        KeepAlive();
                        break;
                }
            }
            catch (Exception)
            {
                // intentionally squelch
            }
        }

        /// <summary>
        /// Example: after StopTimeOut(true), every TryKeepAlive call returns early and the timer
        /// stays stopped until KeepAlive(true) clears the block and restarts it.
        /// </summary>
        public void KeepAlive(bool fOverridePrevention = false)
        {
            if (fOverridePrevention)
            {
                // this is used to help the user by no letting them loose state in the viewer while lightboxes are open
                m_fPreventFromRestartingTimeOut = false;
            }

            if (m_fPreventFromRestartingTimeOut)
            {
                return;
            }

            // Null until DidFinishLaunching, so activity before launch is ignored.
            if (m_aSwatMainWindowController != null)
            {
                m_aSwatMainWindowController.StartTimeout();
            }
        }

        /// <summary>
        /// Without true, the next mouse or key event restarts the timeout; with true, only
        /// KeepAlive(true) can restart it.
        /// </summary>
        public void StopTimeOut(bool fPreventFromRestartingTimeOut = false)
        {
            if (fPreventFromRestartingTimeOut)
            {
                // this is used to help the user by no letting them loose state in the viewer while lightboxes are open
                m_fPreventFromRestartingTimeOut = true;
            }

            if (m_aSwatMainWindowController != null)
            {
                m_aSwatMainWindowController.StopTimeout();
            }
        }

        /// <summary>
        /// Files opened before launch finishes are deferred because the controller does not exist
        /// yet; success is reported either way.
        /// </summary>
        public bool OpenFile(NSApplication sender, string filename)
        {
            if (m_fFinishedLaunching)
            {
                m_aSwatMainWindowController.ImportFile(filename);
            } else
            {
                m_fFileToImport = filename;
            }
            return true;
        }

        //
        // SETUP MENUS
        //

        public NSMenuItem EditMenu;
        NSMenuItem MenuItemWindow;
        NSMenuItem MenuItemWindowBringToFront;
        NSMenuItem MenuItemWindowPlaceInDock;
        NSMenuItem MenuItemWindowZoom;
        /// <summary>
        /// Wrappers around the shared App, Wallet, Cloud and Help menu models; their MenuItem
        /// properties are what goes into the menu bar.
        /// </summary>
        MacCommandStrip m_aMenuAppMac;
        MacCommandStrip m_aMenuWalletMac;
        MacCommandStrip m_aMenuCloudMac;
        MacCommandStrip m_aMenuHelpMac;

        public void SetUpMenu()
        {
            // Passed as the context source of the wallet, cloud and help strips, so the selected
            // wallet is read when a strip asks for it rather than fixed at setup.
            WalletInfo __GetSelectedWallet()
            {
                return m_aSwatMainWindowController.Window.SelectedWallet;
            }

            //
            // Main menus
            // 
            MenuApp aMenuApp = MenuApp.Build(m_aSwatMainWindowController.CommandCollection, m_aSwatMainWindowController);
            // Hide and Quit are appended below a divider after the shared app items.
            aMenuApp.AddDivider();
            aMenuApp.Add(new CommandAppHide(m_aSwatMainWindowController));
            aMenuApp.Add(new CommandAppQuit(m_aSwatMainWindowController));
            m_aMenuAppMac = new MacCommandStrip(aMenuApp, false, null);

            // Each strip's Revalidate event refreshes all of its items with the result of
            // IsWindowReady.
            m_aMenuAppMac.Menu.Revalidate += _RevalidateMenuApp;

            //
            // WALLET MENUS
            //
            MenuWallet aMenuWallet = MenuWallet.BuildMainMenu(m_aSwatMainWindowController.CommandCollection, m_aSwatMainWindowController.StartWalletManager);
            aMenuWallet.AddDivider();
            // CommandShowInFinder expects the selected wallet as its context, which this strip
            // supplies through __GetSelectedWallet.
            aMenuWallet.Add(new CommandShowInFinder(m_aSwatMainWindowController));
            m_aMenuWalletMac = new MacCommandStrip(aMenuWallet, false, __GetSelectedWallet);

            m_aMenuWalletMac.Menu.Revalidate += _RevalidateMenuWallet;

            //
            // CLOUD MENUS
            //
            MenuCloud aMenuCloud = MenuCloud.Build(m_aSwatMainWindowController.CommandCollection, m_aSwatMainWindowController.StartWalletManager);
            m_aMenuCloudMac = new MacCommandStrip(aMenuCloud, false, __GetSelectedWallet);

            m_aMenuCloudMac.Menu.Revalidate += _RevalidateMenuCloud;

            //
            // HELP MENUS
            //
            MenuHelp aMenuHelp = MenuHelp.Build(m_aSwatMainWindowController.CommandCollection, m_aSwatMainWindowController);
            m_aMenuHelpMac = new MacCommandStrip(aMenuHelp, false, __GetSelectedWallet);

            m_aMenuHelpMac.Menu.Revalidate += _RevalidateMenuHelp;

            //
            // WINDOW MENU
            //
            MenuItemWindow = new NSMenuItem(Txt.Get("SwatMainMenu_MenuItemWindow")) {
                Submenu = new NSMenu(Txt.Get("SwatMainMenu_MenuItemWindow"))
            };
            MenuItemWindowPlaceInDock = new NSMenuItem(Txt.Get("SwatMainMenu_MenuItemWindowPlaceInDock"), delegate {
                NSApplication.SharedApplication.MiniaturizeAll(NSApplication.SharedApplication);
            });
            // The Zoom item toggles full screen on the main window.
            MenuItemWindowZoom = new NSMenuItem(Txt.Get("SwatMainMenu_MenuItemWindowZoom"), delegate {
                m_aSwatMainWindowController.Window.ToggleFullScreen(NSApplication.SharedApplication);
            });
            MenuItemWindowBringToFront = new NSMenuItem(Txt.Get("SwatMainMenu_MenuItemWindowBringToFront"), delegate {
                m_aSwatMainWindowController.Window.OrderFrontRegardless();
            });
            MenuItemWindow.Submenu.AddItem(MenuItemWindowPlaceInDock);
            MenuItemWindow.Submenu.AddItem(MenuItemWindowZoom);
            MenuItemWindow.Submenu.AddItem(MenuItemWindowBringToFront);

            // Installed only after every strip and the Window menu exist, since
            // RestoreSwatWindowMenuItems adds all of them.
            RestoreSwatWindowMenuItems();
        }

        /// <summary>
        /// Replaces the whole menu bar with the given items; RestoreSwatWindowMenuItems puts the
        /// standard set back. The bar is hidden while items are swapped and shown once all are
        /// added.
        /// </summary>
        public void AddCustomWindowMenuItems(NSMenuItem[] vItems)
        {
            NSMenu.MenuBarVisible = false;
            NSApplication.SharedApplication.Menu.RemoveAllItems();
            foreach (NSMenuItem aItem in vItems)
            {
                NSApplication.SharedApplication.Menu.AddItem(aItem);
            }
            NSMenu.MenuBarVisible = true;
        }

        public void RestoreSwatWindowMenuItems()
        {
            NSMenu.MenuBarVisible = false;
            // With auto-enabling off, AppKit leaves each item's enabled state to the Revalidate
            // handlers instead of validating it itself.
            NSApplication.SharedApplication.Menu.AutoEnablesItems = false;

            NSApplication.SharedApplication.Menu.RemoveAllItems();
            // Items appear left to right in this order, and the first acts as the application
            // menu. EditMenu is not assigned in this class, so it must be set before this runs.
            NSApplication.SharedApplication.Menu.AddItem(m_aMenuAppMac.MenuItem);
            NSApplication.SharedApplication.Menu.AddItem(EditMenu);
            NSApplication.SharedApplication.Menu.AddItem(m_aMenuWalletMac.MenuItem);
            NSApplication.SharedApplication.Menu.AddItem(m_aMenuCloudMac.MenuItem);
            NSApplication.SharedApplication.Menu.AddItem(m_aMenuHelpMac.MenuItem);
            m_aMenuHelpMac.Menu.AutoEnablesItems = false;

            NSApplication.SharedApplication.Menu.AddItem(MenuItemWindow);

            NSMenu.MenuBarVisible = true;
        }

        //
        // END OF MENUS
        //

        public NSMenuItem GetEditMenuItem()
        {
            return EditMenu;
        }

        /// <summary>
        /// The four revalidate handlers differ only in the strip they refresh; each passes
        /// IsWindowReady so items are disabled while the main window can't take commands.
        /// </summary>
        void _RevalidateMenuApp()
        {
            bool fEnabled = IsWindowReady();
            m_aMenuAppMac.RefreshAll(fEnabled);
        }

        void _RevalidateMenuWallet()
        {
            bool fEnabled = IsWindowReady();
            m_aMenuWalletMac.RefreshAll(fEnabled);
        }

        void _RevalidateMenuCloud()
        {
            bool fEnabled = IsWindowReady();
            m_aMenuCloudMac.RefreshAll(fEnabled);
        }

        void _RevalidateMenuHelp()
        {
            bool fEnabled = IsWindowReady();
            m_aMenuHelpMac.RefreshAll(fEnabled);
        }

        /// <summary>
        /// Ready only if the main window exists, is key, has no attached sheet and is not
        /// minimized; for example, while a sheet is open every strip refreshes with false.
        /// </summary>
        bool IsWindowReady() {
            NSWindow aActiveWindow = m_aSwatMainWindowController.Window;
            if (aActiveWindow == null) { return false; }
            if (!aActiveWindow.IsKeyWindow) { return false; }
            if (aActiveWindow.AttachedSheet != null) { return false; }
            if (aActiveWindow.IsMiniaturized) { return false; }

            return true;
        }
	}
	/// @}
}
