/*
 * Help command that opens the manifest's privacy link in a web page. The static IsAvailable check
 * lets the menu omit the entry when no link is configured.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    class CommandHelpPrivacy : CommandMain
    {
        public const string COMMANDID = "CommandHelpPrivacy";


        public CommandHelpPrivacy(IFormHost aFormHost)
            : base("CommandHelpPrivacy", aFormHost)
        {
            IconName = StartFormImages.HELPPRIVACY;
            Name = Txt.Get("CommandHelpPrivacy_Name");
        }


        public override void Execute()
        {
            App.Singleton.LaunchWebPage(_GetLink());
        }


        public static bool IsAvailable
        {
            // Null and empty links both count as unavailable, so the entry is only shown with a
            // usable link.
            get { return !String.IsNullOrEmpty(_GetLink()); }
        }


        private static string _GetLink()
        {
            return App.Singleton.Manifest.AppPrivacyLink;
        }
    }
}
