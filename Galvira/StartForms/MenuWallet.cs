/*
 * Wallet menu strips in four forms, built only through the static builders because the constructor
 * is private. BuildMainMenu places the main and context commands around a divider, and
 * BuildNewMenu holds only the main commands. The two context builders use the standard or the OEM
 * context set and mark the menu as a context menu. A context menu renames itself after the
 * selected wallet each time its enabled state is refreshed.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Menu for wallet commands.
	public class MenuWallet : CommandStrip
	{
		public const string COMMANDSTRIPID = nameof(MenuWallet);

		private MenuWallet(IFormHost aFormHost)
			: base(COMMANDSTRIPID, aFormHost)
		{
		}


		public override void RefreshEnabledState(object aContext)
		{
			// Only context menus take the wallet's name as their caption; with a null context the
			// previous name stays.
			if (m_fIsContextMenu)
			{
				WalletInfo aWalletInfo = (WalletInfo) aContext;
				if (aWalletInfo != null)
				{
					Name = aWalletInfo.WalletName;
				}
			}

			// The base refresh runs after the rename and receives the same context.
			base.RefreshEnabledState(aContext);
		}


		public static MenuWallet BuildMainMenu(CommandCollection vCommands,
			StartWalletManager aSwatManager)
		{
			MenuWallet vMenu = new MenuWallet(aSwatManager.FormHost)
			{
				Name = Txt.Get("MenuWallet_MainMenuCaption"),
				Description = Txt.Get("MenuWallet_MainMenuDescription")
			};

			CommandWalletFactory.AddMainCommands(vMenu, vCommands, aSwatManager);
			vMenu.AddDivider();
			CommandWalletFactory.AddContextCommands(vMenu, vCommands, aSwatManager);
			return vMenu;
		}


		public static MenuWallet BuildNewMenu(CommandCollection vCommands,
			StartWalletManager aSwatManager)
		{
			MenuWallet vMenu = new MenuWallet(aSwatManager.FormHost)
			{
				IconName = "FormAdd",
				Name = Txt.Get("MenuWallet_NewMenuCaption"),
				Description = Txt.Get("MenuWallet_NewMenuDescription")
			};

			CommandWalletFactory.AddMainCommands(vMenu, vCommands, aSwatManager);
			return vMenu;
		}


		public static MenuWallet BuildContextMenu(CommandCollection vCommands,
			StartWalletManager aSwatManager)
		{
			MenuWallet vMenu = new MenuWallet(aSwatManager.FormHost)
			{
				IconName = "AccessoryMenu",
				Name = Txt.Get("MenuWallet_ContextMenuCaption"),
				Description = Txt.Get("MenuWallet_ContextMenuDescription")
			};

			CommandWalletFactory.AddContextCommands(vMenu, vCommands, aSwatManager);
			// This is set after the strip is filled, since AddContextCommands does not read it; it
			// makes RefreshEnabledState show the wallet name.
			vMenu.m_fIsContextMenu = true;
			return vMenu;
		}


		public static MenuWallet BuildOEMContextMenu(CommandCollection vCommands,
			StartWalletManager aSwatManager)
		{
			MenuWallet vMenu = new MenuWallet(aSwatManager.FormHost)
			{
				IconName = "AccessoryMenu",
				Name = Txt.Get("MenuWallet_ContextMenuCaption"),
				Description = Txt.Get("MenuWallet_ContextMenuDescription")
			};

			CommandWalletFactory.AddOEMContextCommands(vMenu, vCommands, aSwatManager);
			vMenu.m_fIsContextMenu = true;
			return vMenu;
		}


		/// <summary>
		/// Defaults to false, so the main and new menus keep their fixed captions.
		/// </summary>
		private bool m_fIsContextMenu;
	}
}
