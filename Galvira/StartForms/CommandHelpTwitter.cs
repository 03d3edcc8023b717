/*
 * Help command that opens the manifest's Twitter link. Unlike the other link commands, it reads
 * the manifest property directly in both Execute and IsAvailable instead of going through a
 * private helper.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    class CommandHelpTwitter : CommandMain
    {
        public const string COMMANDID = "CommandHelpTwitter";

        
        public CommandHelpTwitter(IFormHost aFormHost)
            : base("CommandHelpTwitter", aFormHost)
        {
            IconName = StartFormImages.HELPTWITTER;
            Name = Txt.Get("CommandHelpTwitter_Caption");
        }


        public override void Execute()
        {
            App.Singleton.LaunchWebPage(App.Singleton.Manifest.AppTwitterLink);
        }


        public static bool IsAvailable
        {
            get { return !String.IsNullOrEmpty(App.Singleton.Manifest.AppTwitterLink); }
        }
    }
}
