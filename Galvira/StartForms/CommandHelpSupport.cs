/*
 * Help command that opens the manifest's support link in a web page and binds F1 as its shortcut.
 * The static IsAvailable check lets the menu omit it when no link is configured.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    class CommandHelpSupport : CommandMain
    {
        public const string COMMANDID = "CommandHelpSupport";


        public CommandHelpSupport(IFormHost aFormHost)
            : base("CommandHelpSupport", aFormHost)
        {
            Name = Txt.Get("CommandHelpSupport_Name");
            IconName = StartFormImages.HELPHELP;
            // F1 is tied to this command, so the key exists only where this command is created.
            ShortcutKeys = CommandShortcutKey.F1;
        }


        public override void Execute()
        {
            App.Singleton.LaunchWebPage(_GetLink());
        }


        public static bool IsAvailable
        {
            get { return !String.IsNullOrEmpty(_GetLink()); }
        }


        private static string _GetLink()
        {
            return App.Singleton.Manifest.AppSupportLink;
        }
    }
}
