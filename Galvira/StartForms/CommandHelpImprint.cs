/*
 * Help command that opens the manifest's imprint link in a web page. The static IsAvailable check
 * lets the menu omit the entry when no link is configured.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    class CommandHelpImprint : CommandMain
    {
        public const string COMMANDID = "CommandHelpImprint";


        public CommandHelpImprint(IFormHost aFormHost)
            : base("CommandHelpImprint", aFormHost)
        {
            IconName = StartFormImages.HELPIMPRINT;
            Name = Txt.Get("CommandHelpImprint_Name");
        }


        public override void Execute()
        {
            App.Singleton.LaunchWebPage(_GetLink());
        }


        public static bool IsAvailable
        {
            // Null and empty links both count as unavailable, so Execute is only offered with a
            // non-empty link.
            get { return !String.IsNullOrEmpty(_GetLink()); }
        }


        private static string _GetLink()
        {
            return App.Singleton.Manifest.AppImprintLink;
        }
    }
}
