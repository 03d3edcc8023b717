/*
 * Help command that opens the manifest's FAQ link as a web page. Menu building skips it through
 * IsAvailable when the link is null or empty.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    class CommandHelpFAQ : CommandMain
    {
        public const string COMMANDID = "CommandHelpFAQ";


        public CommandHelpFAQ(IFormHost aFormHost)
            : base("CommandHelpFAQ", aFormHost)
        {
            IconName = StartFormImages.HELPHELP;
            Name = Txt.Get("CommandHelpFAQ_Name");
        }


        public override void Execute()
        {
            App.Singleton.LaunchWebPage(_GetLink());
        }


        public static bool IsAvailable
        {
            // This shares _GetLink with Execute, so the check and the launch always read the same
            // manifest property.
            get { return !String.IsNullOrEmpty(_GetLink()); }
        }


        private static string _GetLink()
        {
            return App.Singleton.Manifest.AppFAQLink;
        }
    }
}
