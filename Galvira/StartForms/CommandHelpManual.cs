/*
 * Help command that opens the manifest's manual link in a web page. The static IsAvailable check
 * lets the menu omit the entry when no link is configured.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    class CommandHelpManual : CommandMain
    {
        public const string COMMANDID = "CommandHelpManual";


        public CommandHelpManual(IFormHost aFormHost)
            : base("CommandHelpManual", aFormHost)
        {
            IconName = StartFormImages.HELPMANUAL;
            Name = Txt.Get("CommandHelpManual_Name");
        }


        public override void Execute()
        {
            App.Singleton.LaunchWebPage(_GetLink());
        }


        public static bool IsAvailable
        {
            // Reads the same manifest property as Execute, through _GetLink, so the two cannot
            // disagree.
            get { return !String.IsNullOrEmpty(_GetLink()); }
        }


        private static string _GetLink()
        {
            return App.Singleton.Manifest.AppManualLink;
        }
    }
}
