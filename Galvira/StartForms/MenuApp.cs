using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
	//! Main app menu.
	/*!	We need to be able to list only a subset of the app's commands
	 *	for the context menu.
	 */
	public class MenuApp : CommandStrip
	{
		public const string COMMANDSTRIPID = nameof(MenuApp);

		public MenuApp(IFormHost aFormHost)
			: base(COMMANDSTRIPID, aFormHost)
		{
			AppManifest vManifest = App.Singleton.Manifest;
			// A missing or empty manifest title falls back to the app's full name.
			string sTitle = vManifest.GetValue("OEM_AppMenuTitle");
			if (string.IsNullOrEmpty(sTitle))
			{
				sTitle = vManifest.AppFullName;
			}

			CaptionAccessText = sTitle;
		}


		public static MenuApp Build(CommandCollection vCommands,
			IFormHost aFormHost)
		{
			// The commands come from vCommands and are registered there, so other strips can share
			// them.
			MenuApp vMenu = new MenuApp(aFormHost);
			CommandAppFactory.AddCommands(vMenu, vCommands, aFormHost);
			return vMenu;
		}
	}
}
