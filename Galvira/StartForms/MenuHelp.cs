/*
 * Builds the help command strip: Build creates the strip, then CommandHelpFactory appends
 * whichever help commands are available, sharing command instances through the passed collection.
 */
using Galvira.Forms;


namespace Galvira.StartForms
{
    /// <summary>
    /// Help popup menu.
    /// </summary>
    public class MenuHelp : CommandStrip
    {
        public const string COMMANDSTRIPID = "MenuHelp";


        public MenuHelp(IFormHost aFormHost)
            : base("MenuHelp", aFormHost)
        {
            IconName = StartFormImages.HELPHELP;
            CaptionAccessText = Txt.Get("MenuHelp_CaptionAccessText");
            Description = Txt.Get("MenuHelp_Description");
        }


        public static MenuHelp Build(CommandCollection vCommands, IFormHost aFormHost)
        {
            MenuHelp aMenu = new MenuHelp(aFormHost);

            // Which entries and dividers appear depends on the manifest and the platform at the
            // time of the build.
            CommandHelpFactory.AddHelpCommands(aMenu, vCommands, aFormHost);

            return aMenu;
        }
    }
}
