/*
 * Main banking window that applies the app theme when loaded from the nib and builds the app-wide
 * menu bar from named command strips. Those strips and window-menu items are handed to the shared
 * app delegate. It routes Command-key shortcuts to the window controller and passes every event to
 * the app delegate's keep-alive hook. On close, it records the full-screen state, restores the
 * delegate's menus, unhooks and disposes every menu object it created, and disposes the model
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AppKit;
using Foundation;
using ObjCRuntime;
using Galvira.BankingForms;
using Galvira.Forms;
using Galvira.Mac;
using Galvira.StartForms;
using Galvira.AppBase;
using Galvira.FinModel;
using Galvira.SuperWallet;

namespace Galvira.MacBackingShared
{
	[Register("BankingMainWindow")]
	public partial class BankingMainWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public BankingMainWindow(NativeHandle handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public BankingMainWindow(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Both constructors call this, so the close handler is attached however the window is
		/// created.
		/// </summary>
		void Initialize()
		{
			WillClose += OnWillClose;
		}
		#endregion

		#region Properties

		public new BankingMainWindowController WindowController
		{
			get { return (BankingMainWindowController)base.WindowController; }
			set { base.WindowController = value; }
		}
		#endregion

		#region Messages
		public override void AwakeFromNib()
		{
			// On Mojave and later the appearance is always set explicitly, light or dark. On older
			// systems only the dark theme changes it, and the themed background colour is set
			// instead.
			if (MacVersion.IsMojaveOrHigher())
			{
				if (AppTheme.Singleton.IsLightTheme)
					Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
				else
					Appearance = NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);

				InvalidateShadow();
			}

			else if (!AppTheme.Singleton.IsLightTheme)
			{
				Appearance = NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);

				InvalidateShadow();
			}

			if (!MacVersion.IsMojaveOrHigher())
			{
				BackgroundColor = AppTheme.Singleton.ShinyColorBackground;
			}

			base.AwakeFromNib();

			// Runs after base.AwakeFromNib so that WindowController, which supplies the command
			// strips, is available.
			_CreateMenu();
		}

		public override void BecomeKeyWindow()
		{
			base.BecomeKeyWindow();
			WindowController.DidBecomeKeyWindow();
		}

		/// <summary>
		/// Any exception from the keep-alive call is ignored, so the event still reaches
		/// base.SendEvent.
		/// </summary>
		public override void SendEvent(NSEvent aEvent)
		{
			try
			{
				NSEventType eEvent = aEvent.Type;
				(NSApplication.SharedApplication.Delegate as ITryKeepAlive).TryKeepAlive(aEvent);
			}
			catch (Exception)
			{
			}

			base.SendEvent(aEvent);
		}

		public void SaveWindowSizes()
		{
			// Only the full-screen flag is persisted here; the frame itself is not written by this
			// method.
			BankSettings.FullScreenMode = (StyleMask & NSWindowStyle.FullScreenWindow) != 0;
		}

		public void SetWindowSizes()
		{
			SetFrameFrom(StringWithSavedFrame());

			// ToggleFullScreen flips the current state, so this enters full screen only when the
			// window is not already in it.
			if (BankSettings.FullScreenMode == true)
			{
				ToggleFullScreen(this);
			}
		}

		public override bool PerformKeyEquivalent(NSEvent theEvent)
		{
			if (theEvent.Type == NSEventType.KeyDown)
			{
				if (theEvent.ModifierFlags.HasFlag(NSEventModifierMask.CommandKeyMask))
				{
					// These are macOS virtual key codes, not characters. Any other Command key,
					// and all non-KeyDown events, fall through to the base handling.
					switch (theEvent.KeyCode)
					{
						case 3: // F
							WindowController.FocusSearch();
							return true;
						case 5: // G
							WindowController.OfflineNewPaymt(false);
							return true;
						case 6: // Z
							WindowController.OfflineNewPaymt(true);
							return true;
					}
				}
			}

			return base.PerformKeyEquivalent(theEvent);
		}
		#endregion

		#region Events
		void OnWillClose(object sender, EventArgs e)
		{
			SaveWindowSizes();

			SwatAppDelegate.Singleton.RestoreSwatWindowMenuItems();

			// Each strip is unhooked from revalidation before being disposed, so a later menu
			// validation cannot call into a disposed strip.
			foreach (MacCommandStrip tMCS in m_vModelMenus)
			{
				tMCS.Menu.Revalidate -= _RevalidateCommandExtra;
				tMCS.Dispose();
			}
			
			m_vModelMenus.Clear();

			m_aMenuWindow_ZoomItem.Dispose();
			m_aMenuWindow_CloseForMostWindowItem.Dispose();

			if (m_aMenuHelp != null)
			{
				if (m_aMenuHelp.Submenu != null)
				{
					foreach (NSMenuItem aMenu in m_aMenuHelp.Submenu.Items)
						aMenu.Dispose();

					m_aMenuHelp.Submenu.Dispose();
				}

				m_aMenuHelp.Dispose();
			}

			// Content is removed before the model session is disposed.
			WindowController.RemoveContent();

			if (ModelSession.Singleton != null)
				ModelSession.Singleton.Dispose();
		}
		#endregion

		#region Implementation
		NSMenuItem m_aMenuHelp;
		MenuHelp m_aHelpMenuModel;
		NSMenuItem m_aMenuWindow_ZoomItem;
		NSMenuItem m_aMenuWindow_CloseForMostWindowItem;
		List<MacCommandStrip> m_vModelMenus = new List<MacCommandStrip>();

		/// <summary>
		/// Menus are added in bar order: application, the delegate's Edit menu, the fixed strips,
		/// Window, an optional OEM menu, then Help. Every strip is kept in m_vModelMenus for
		/// revalidation and for teardown in OnWillClose.
		/// </summary>
		void _CreateMenu()
		{
			List<NSMenuItem> vItems = new List<NSMenuItem>();

			// Merges the given strips into one MacCommandStrip and hooks it to
			// _RevalidateCommandExtra. For example, the application menu combines "MenuApp" and
			// "MenuAppMac" into a single top-level item.
			void BuildMenu(Galvira.Forms.CommandStrip[] aCommands)
			{
				MacCommandStrip tMacCommands = new MacCommandStrip(aCommands);
				tMacCommands.Menu.Revalidate += _RevalidateCommandExtra;
				m_vModelMenus.Add(tMacCommands);
				vItems.Add(tMacCommands.MenuItem);
			}

			BuildMenu(new Galvira.Forms.CommandStrip[] { WindowController.GetCommandStrip("MenuApp"), WindowController.GetCommandStrip("MenuAppMac") });
			vItems.Add(SwatAppDelegate.Singleton.GetEditMenuItem());

			BuildMenu(new Galvira.Forms.CommandStrip[] { WindowController.GetCommandStrip("MenuAcct") });
			BuildMenu(new Galvira.Forms.CommandStrip[] { WindowController.GetCommandStrip("MenuRemittTools") });
			BuildMenu(new Galvira.Forms.CommandStrip[] { WindowController.GetCommandStrip("MenuView") });
			BuildMenu(new Galvira.Forms.CommandStrip[] { WindowController.GetCommandStrip("MenuTools") });
			BuildMenu(new Galvira.Forms.CommandStrip[] { WindowController.GetCommandStrip("MenuExtras") });

			Galvira.Mac.Menu aMenuWindow = new Galvira.Mac.Menu(Txt.Get("BankingMainWindow_MenuItemWindow"));
			aMenuWindow.Revalidate = _RevalidateMenu;
			m_aMenuWindow_ZoomItem = new NSMenuItem(Txt.Get("BankingMainWindow_MenuItemWindowZoom"), (sender, e) => PerformZoom(this));
			m_aMenuWindow_CloseForMostWindowItem = new NSMenuItem(Txt.Get("BankingMainWindow_MenuItemWindowClose"), "w", (sender, e) => _CloseForMostWindow(this));
			NSMenuItem aMenuWindowItem = new NSMenuItem();
			aMenuWindowItem.Submenu = aMenuWindow;
			// Auto-enabling is off so that the Enabled values set in _RevalidateMenu are not
			// overridden by responder-chain validation.
			aMenuWindowItem.Submenu.AutoEnablesItems = false;
			aMenuWindowItem.Submenu.AddItem(m_aMenuWindow_CloseForMostWindowItem);
			aMenuWindowItem.Submenu.AddItem(m_aMenuWindow_ZoomItem);
			vItems.Add(aMenuWindowItem);

			// The OEM menu exists only when the OEM proxy implements IOEMForms.
			if (ModelOEM.OEMProxy is IOEMForms tOEM)
			{
				Galvira.Forms.CommandStrip tOemExtras = tOEM.CreateMenu(WindowController);
				BuildMenu(new Galvira.Forms.CommandStrip[] { tOemExtras });
			}

			m_aHelpMenuModel = MenuHelp.Build(WindowController.CommandCollection, WindowController);
			BuildMenu(new Galvira.Forms.CommandStrip[] { m_aHelpMenuModel });

			SwatAppDelegate.Singleton.AddCustomWindowMenuItems(vItems.ToArray());	
		}

		void _CloseForMostWindow(BankingMainWindow bankingMainWindow)
		{
			// Closes whichever window is key, which may be another window, and does nothing when
			// no window is key.
			if (NSApplication.SharedApplication.KeyWindow == null)
				return;

			if(NSApplication.SharedApplication.KeyWindow == this)
				PerformClose(this);
			else
				NSApplication.SharedApplication.KeyWindow.PerformClose(this);
		}

		void _RevalidateCommandExtra()
		{
			// Commands are active only while this window is key, has no sheet attached and is not
			// minimised. Any strip's revalidation refreshes every strip.
			bool bActive = IsKeyWindow && AttachedSheet == null && !IsMiniaturized;
			foreach (MacCommandStrip tMacMenuItem in m_vModelMenus)
			{
				tMacMenuItem.MenuItem.Enabled = bActive;
				tMacMenuItem.RefreshAll(true);
			}
		}

		void _RevalidateMenu()
		{
			bool bActive = IsKeyWindow && AttachedSheet == null && !IsMiniaturized;

			m_aMenuWindow_ZoomItem.Enabled = IsKeyWindow;
			// Close is enabled whenever some window is key and no modal window is running, even
			// when that key window is not this one.
			m_aMenuWindow_CloseForMostWindowItem.Enabled = NSApplication.SharedApplication.KeyWindow != null && NSApplication.SharedApplication.ModalWindow == null;

			if (m_aMenuHelp != null)
			{
				foreach (NSMenuItem aMenu in m_aMenuHelp.Submenu.Items)
					aMenu.Enabled = bActive;
			}
		}
		#endregion
	}
}
