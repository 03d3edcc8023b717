/*
 * Starts the macOS banking app in one of two modes and acts as its AppKit application delegate.
 * Main sets up the app and license singletons, then either runs a console model command when the
 * -Cmd option is given, or creates the shared SwatAppDelegate and enters the AppKit run loop. In
 * UI mode AppKit then calls AwakeFromNib and DidFinishLaunching on this delegate. These localize
 * the Edit menu, choose partner or built-in model services, register image sources and hook URL,
 * sleep and power-off events. Most other delegate callbacks pass straight to SwatApp, so it must
 * exist before the run loop starts.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Foundation;
using AppKit;
using ObjCRuntime;
using Galvira;
using Galvira.Mac;
using Galvira.AppBase;
using Galvira.AppBase.Apple;
using Galvira.AppBase.Forms;
using Galvira.FinTS;
using Galvira.Forms;
using Galvira.Biometric;
using Galvira.Cloud;
using Galvira.FinModel;
using Galvira.FinModelClient;
using Galvira.Swat;
using Galvira.SuperWallet;
using System.Threading.Channels;
using System.Reflection;
using System.IO.Pipes;
using Galvira.BankingForms;
using Galvira.MacBackingShared;
using Galvira.AppBase.RemoteCalls;
namespace Galvira.BankingZV
{
	[Register("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate, ITryKeepAlive
	{
        [Outlet]
        AppKit.NSMenuItem AppMenu { get; set; }
        [Outlet]
        AppKit.NSMenuItem EditMenu { get; set; }
        [Outlet]
        AppKit.NSMenuItem MenuItemCopy { get; set; }
        [Outlet]
        AppKit.NSMenuItem MenuItemCut { get; set; }
        [Outlet]
        AppKit.NSMenuItem MenuItemDelete { get; set; }
        [Outlet]
        AppKit.NSMenuItem MenuItemHelp { get; set; }
        [Outlet]
        AppKit.NSMenuItem MenuItemPaste { get; set; }
        [Outlet]
        AppKit.NSMenuItem MenuItemRedo { get; set; }
        [Outlet]
        AppKit.NSMenuItem MenuItemSelectAll { get; set; }
        [Outlet]
        AppKit.NSMenuItem MenuItemUndo { get; set; }
        /// <summary>
        /// Disposes each menu outlet and clears its property; the null checks let it run more than
        /// once without touching an already released item.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (AppMenu != null) {
                AppMenu.Dispose ();
                AppMenu = null;
            }
            if (EditMenu != null) {
                EditMenu.Dispose ();
                EditMenu = null;
            }
            if (MenuItemCopy != null) {
                MenuItemCopy.Dispose ();
                MenuItemCopy = null;
            }
            if (MenuItemCut != null) {
                MenuItemCut.Dispose ();
                MenuItemCut = null;
            }
            if (MenuItemDelete != null) {
                MenuItemDelete.Dispose ();
                MenuItemDelete = null;
            }
            if (MenuItemHelp != null) {
                MenuItemHelp.Dispose ();
                MenuItemHelp = null;
            }
            if (MenuItemPaste != null) {
                MenuItemPaste.Dispose ();
                MenuItemPaste = null;
            }
            if (MenuItemRedo != null) {
                MenuItemRedo.Dispose ();
                MenuItemRedo = null;
            }
            if (MenuItemSelectAll != null) {
                MenuItemSelectAll.Dispose ();
                MenuItemSelectAll = null;
            }
            if (MenuItemUndo != null) {
                MenuItemUndo.Dispose ();
                MenuItemUndo = null;
            }
        }

        /// <summary>
        /// Set to the live delegate in AwakeFromNib, so it stays null in command mode, where the
        /// run loop never starts.
        /// </summary>
        public static AppDelegate Singleton;
        /// <summary>
        /// Created in _RunUIApp before NSApplication.Main, so the forwarding methods below can rely
        /// on it in UI mode; it is null in command mode.
        /// </summary>
        public static SwatAppDelegate SwatApp;

        /// <summary>
        /// Settings key recording that the one-time PIN copy in _MigratePins has already run.
        /// </summary>
        const string BANKING4XMIGRATION = "BANKING4XMIGRATION";

		static void Main (string[] args)
		{
            try {
                // AppKit is initialized first so that native objects can be created by the setup
                // below.
                NSApplication.Init();

                // GetEntryAssembly may return null; the calling assembly is then passed instead.
                Assembly vEntryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
                App.SetAppSingleton(new AppImpl(), vEntryAssembly);
                ModelLicense.Singleton = new ModelLicenseImpl();

                // cmd mode
                if( App.Singleton.Args.GetBoolOption("-Cmd")) {
                    // The console result becomes the process exit code; UI mode leaves the exit
                    // code at its default.
                    Environment.ExitCode = _RunAsCmd();
                }

                // UI mode
                else {
                    _RunUIApp(args);
                }
            }
            catch (Exception ex) {
                // Any startup failure ends with exit code 1 and is logged together with the macOS
                // version string. This includes one thrown out of the command task.
                Environment.ExitCode = 1;
                App.Singleton.Logging.Exception(ex, nameof(Main));
                App.Singleton.Logging.Message("OSX:" + NSProcessInfo.ProcessInfo.OperatingSystemVersionString );
            }
		}

        static void _RunUIApp(string[] args)
        {

            SwatApp = new SwatAppDelegate();
            // SwatApp calls this hook when a wallet is to be opened; it hands the host, info and
            // completion callback to MainController.Create.
            SwatApp.OpenWalletHandler = (aHost, aInfo, aOnCompletion) =>
            {
                MainController.Create(aHost, aInfo, aOnCompletion);
            };
            // Blocks in the AppKit run loop until the app terminates; the class registered as
            // AppDelegate receives its callbacks from here on.
            NSApplication.Main(args);
        }

        static int _RunAsCmd()
        {
            AppArgs vArgs = App.Singleton.Args;
            int nRC = 20000;

            using (ModelConsole aModelConsole = new ModelConsole())
            {
                // The console work runs on a thread-pool thread while this thread waits. Execute
                // runs only when OpenOrCreate returned 0; otherwise that nonzero code is returned.
                // An exception in either step makes Wait throw an AggregateException, which Main
                // turns into exit code 1.
                Task aTask = Task.Run(() => {
                    nRC = aModelConsole.OpenOrCreate(vArgs);
                    if( nRC == 0 ) {
                        nRC = aModelConsole.Execute(vArgs);
                    }
                });
                // Waiting inside the using block keeps the console alive until the task finishes,
                // because disposal only follows the wait.
                aTask.Wait();
            }
            return nRC;
        }

        /// <summary>
        /// The ITryKeepAlive members only forward to SwatApp.
        /// </summary>
        public void KeepAlive(bool fbool)
        {
            SwatApp.KeepAlive(fbool);
        }
       
        public void StopTimeOut(bool fbool)
        {
            SwatApp.StopTimeOut(fbool);
        }

        public void TryKeepAlive(NSEvent aEvent)
        {
            SwatApp.TryKeepAlive(aEvent);
        }

        public override void AwakeFromNib ()
        {
            // Titles come from localized resources; Txt.Get falls back to the key itself when a
            // text is missing.
            EditMenu.Title = Txt.Get("AppDelegate_MenuItemEdit");
            EditMenu.Submenu.Title = Txt.Get("AppDelegate_MenuItemEdit");
            MenuItemUndo.Title = Txt.Get("AppDelegate_MenuItemEditUndo");
            MenuItemRedo.Title = Txt.Get("AppDelegate_MenuItemEditRedo");
            MenuItemCut.Title = Txt.Get("AppDelegate_MenuItemEditCut");
            MenuItemCopy.Title = Txt.Get("AppDelegate_MenuItemEditCopy");
            MenuItemPaste.Title = Txt.Get("AppDelegate_MenuItemEditPaste");
            MenuItemDelete.Title = Txt.Get("AppDelegate_MenuItemEditDelete");
            MenuItemSelectAll.Title = Txt.Get("AppDelegate_MenuItemEditSelectAll");

            WalletListFolderSecurityScoped.GrantAccess("WalletListFolderBookMark"); 
            WalletListFolderSecurityScoped.GrantAccess("BackupFolderBookMark");
            // Singleton is assigned before the base call and before SwatApp starts, so it is
            // already set while those calls run.
            Singleton = this;
            base.AwakeFromNib ();
            
            // The Edit menu is handed over before SwatApp's own AwakeFromNib runs.
            SwatApp.EditMenu = EditMenu;
            SwatApp.AwakeFromNib();

            _MigratePins();

            // get an online model for some partner applications
            if (ModelOEM.OEMName == "SELNEVEX")
            {
                // For either of the two partner OEM names, the partner assembly is loaded by name
                // and its OEM class is created through reflection as OEMProxy. No built-in model
                // service is installed in that case.
                Assembly vAssembly = Assembly.Load(new AssemblyName("Galvira.Selnevex.Mac"));
                ModelOEM.OEMProxy = vAssembly.CreateInstance("Galvira.Selnevex.OEMSelnevex");
            }
            else if (ModelOEM.OEMName == "ALRELOR")
            {
                Assembly vAssembly = Assembly.Load(new AssemblyName("Galvira.Alrelor"));
                ModelOEM.OEMProxy = vAssembly.CreateInstance("Galvira.Alrelor.OEMAlrelor");
            }
            else
            {
                // Register the FinModel application service
                FimService.Install(false);
                // Only builds without a partner OEM name reach here; the accounting service is
                // added only when the OEM flag allows it.
                FimPingAcctsService.Install();
                if (ModelOEM.SupportsAccountingService) {
                    FimAccountingService.Install();
                }
            }

            // Add more source of images to the singleton images collection
            FormIconsSourceCollection aImageSources = FormIconsSourceCollection.Singleton;
            aImageSources.AddSource("StartFormImages.bin", true);
            aImageSources.AddSource("BankingToolImages.bin", true);
            aImageSources.AddSource("BankingCategoryImages.bin", true);
            aImageSources.AddSource("CountryImages.bin", false);
            aImageSources.AddSource("BankingCardImages.bin", false);
            aImageSources.AddSource(FormsIconsSourceLocal.ID, new FormsIconsSourceLocal());
            aImageSources.AddSource(FlagIconSource.ID, new FlagIconSource());

            // This runs after the OEM branch above, so only a proxy loaded there can be added, and
            // only if it implements IOnlineScriptCallback. The is test alone would also reject
            // null.
            if( ModelOEM.OEMProxy != null && ModelOEM.OEMProxy is IOnlineScriptCallback )
            {
                Galvira.FinModel.OnlineScript.Callbacks.Add(ModelOEM.OEMProxy as IOnlineScriptCallback);
            }

            // Command-line option; the flag is only set here and never cleared.
            if( App.Singleton.Args.GetBoolOption("-IgnoreSSLErrors")) {
                FinCommServiceHttp.IgnoreSSLErrors = true;
            }

        }

        public override void DidFinishLaunching (NSNotification notification)
		{
            // The Touch key implementation is installed before SwatApp's launch handling runs.
            TouchKey.SetTouchKeyImpl( new TouchKeyImpl() );
            // SwatApp finishes its launch handling first. Then this object becomes the Apple event
            // handler for get-URL events, and that selector must match the Export name on
            // HandleGetURLEvent.
            SwatApp.DidFinishLaunching(notification);

			// Register our delegate for handling the Get URL events.
			NSAppleEventManager.SharedAppleEventManager.SetEventHandler (this, new Selector ("handleGetURLEvent:withReplyEvent:"), AEEventClass.Internet, AEEventID.GetUrl);
			_SubscribteToShutdownNotifications();
        }

		public override bool OpenFile (NSApplication sender, string filename)
		{
            return SwatApp.OpenFile(sender, filename);
        }

		/// <summary>
		/// Receives URLs sent to the app. The direct-object keyword is a four-character code packed
		/// big-endian into 32 bits: each '-' is 0x2D, giving 0x2D2D2D2D. Its string value is
		/// forwarded to SwatApp, and an open main window then refreshes its model notifications.
		/// </summary>
		[Export ("handleGetURLEvent:withReplyEvent:")]
		void HandleGetURLEvent (NSAppleEventDescriptor aDescriptor, NSAppleEventDescriptor aReplyEvent)
		{
            string sKeyDirectObject = "----";
            uint uDirectObject = ((uint)sKeyDirectObject[0] << 24 | (uint)sKeyDirectObject[1] << 16 | (uint)sKeyDirectObject[2] << 8 | (uint)sKeyDirectObject[3]);
			var returnedVal = aDescriptor.ParamDescriptorForKeyword(uDirectObject).StringValue; 

            SwatApp.HandleGetURLEvent(returnedVal);

            if ( BankingMainWindowController.Shared != null )
            {
                BankingMainWindowController.Shared.RefreshModelNotifications();
            }
        }

        public void AddCustomWindowMenuItems(NSMenuItem[] vItems)
        {
            SwatApp.AddCustomWindowMenuItems(vItems);
        }

        public void RestoreSwatWindowMenuItems()
        {
            SwatApp.RestoreSwatWindowMenuItems();
        }

        /// <summary>
        /// Returning true quits the app once its last window closes.
        /// </summary>
        public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication aApplication)
        {
            return true;
        }

        public override void WillTerminate(NSNotification notification)
        {
            SwatApp.WillTerminate(notification);
        }

        void _SubscribteToShutdownNotifications()
        {
            // Each observer forwards its notification unchanged to SwatApp through the private
            // handlers below.
            NSWorkspace.Notifications.ObserveWillSleep((sender, note) =>
            {
                _ReceiveSleepNotifation(sender, note);
            });

            NSWorkspace.Notifications.ObserveWillPowerOff((sender, note) =>
            {
                _ReceivePowerOffNotifation(sender, note);
            });
        }

        private void _ReceiveSleepNotifation(object sender, NSNotificationEventArgs note)
        {
            SwatApp.ReceiveSleepNotifation(sender, note);
        }

        private void _ReceivePowerOffNotifation(object sender, NSNotificationEventArgs note)
        {
            SwatApp.ReceivePowerOffNotifation(sender, note);
        }

        /// <summary>
        /// Copies PIN entries from the group container settings file into the app settings once.
        /// The done flag is written before any work, so a missing file or a failure is never
        /// retried.
        /// </summary>
        static void _MigratePins()
        {
            if( App.Singleton.Settings.GetBoolValue(BANKING4XMIGRATION, false) ) {
                return;
            }
            App.Singleton.Settings.SetBoolValue(BANKING4XMIGRATION, true);

            string sSettingsPath = MacGroupContainer.SettingsPath;
            // Nothing to copy when the old settings file does not exist; the flag is already set,
            // so this check will not run again.
            if (!File.Exists(sSettingsPath)) {
                return;
            }

            try
            {
                // Any error while reading or copying ends the loop silently; entries copied before
                // it remain.
                NSDictionary aDictionary = new NSDictionary(sSettingsPath);
                foreach(NSObject nsObj in aDictionary.Keys)
                {
                    string sKey = nsObj.ToString();
                    string sPin = null;
                    // Only keys with the ordinal prefix _Pin_ are copied, and only when the app
                    // settings hold no non-empty value for that key, so existing PINs are never
                    // overwritten.
                    if (sKey.StartsWith("_Pin_", StringComparison.Ordinal)) {
                        NSObject aObjValue = null;
                        if (aDictionary.TryGetValue(new NSString(sKey), out aObjValue))
                        {
                            if (aObjValue != null)
                            {
                                sPin = aObjValue.ToString();
                                if (string.IsNullOrEmpty(App.Singleton.Settings.GetValue(sKey)))
                                {
                                    App.Singleton.Settings.SetValue(sKey, sPin);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

    }
}
