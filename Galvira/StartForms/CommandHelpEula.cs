/*
 * Help command that opens the manifest's EULA link as a web page. Its static IsAvailable check
 * lets the menu builder hide the command when that link is null or empty.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    class CommandHelpEula : CommandMain
    {
        public const string COMMANDID = "CommandHelpEula";


        public CommandHelpEula(IFormHost aFormHost)
            : base("CommandHelpEula", aFormHost)
        {
            IconName = StartFormImages.HELPLEGAL;
            Name = Txt.Get("CommandHelpEula_Name");
        }


        public override void Execute()
        {
            App.Singleton.LaunchWebPage(_GetLink());
        }


        public static bool IsAvailable
        {
            // Reads the manifest on every call, so the result follows the link's current value.
            get { return !String.IsNullOrEmpty(_GetLink()); }
        }


        private static string _GetLink()
        {
            return App.Singleton.Manifest.AppEulaLink;
        }
    }
}
