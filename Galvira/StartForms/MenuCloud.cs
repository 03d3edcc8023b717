/*
 * Cloud menu strip with an icon and a localized caption and description. Build creates it on the
 * manager's form host and fills it through CommandCloudFactory.AddCommands, using the shared
 * command collection.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Menu for cloud commands.
	public class MenuCloud : CommandStrip
	{
		public const string COMMANDSTRIPID = nameof(MenuCloud);

		public MenuCloud(IFormHost aFormHost)
			: base(COMMANDSTRIPID, aFormHost)
		{
			IconName = "CloudMenu";
			CaptionAccessText = Txt.Get("MenuCloud_CaptionAccessText");
			Description = Txt.Get("MenuCloud_Description");
		}


		public static MenuCloud Build(CommandCollection vCommands,
			StartWalletManager aSwatManager)
		{
			MenuCloud vMenu = new MenuCloud(aSwatManager.FormHost);
			CommandCloudFactory.AddCommands(vMenu, vCommands, aSwatManager);
			return vMenu;
		}
	}
}
