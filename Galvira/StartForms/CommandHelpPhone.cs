/*
 * Help command for the manifest's hotline number. It tries the platform phone dialer, and when
 * that launch reports failure it shows the number in an info message so the user can still read
 * it.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;


namespace Galvira.StartForms
{
    class CommandHelpPhone : CommandMain
    {
        public const string COMMANDID = "CommandHelpPhone";


        public CommandHelpPhone(IFormHost aFormHost)
            : base("CommandHelpPhone", aFormHost)
        {
            IconName = StartFormImages.HELPHOTLINE;
            Name = Txt.Get("CommandHelpPhone_Name");
        }


        public override void Execute()
        {
            string sPhoneNumber = _GetNumber();
            if (!App.Singleton.LaunchPhoneDialer(sPhoneNumber))
            {
                // The number itself becomes the info title, with no message body.
                OwnerFormHost.ShowInfo(sPhoneNumber, null, null);
            }
        }


        public static bool IsAvailable
        {
            // Hidden when the manifest has no number.
            get { return !String.IsNullOrEmpty(_GetNumber()); }
        }


        private static string _GetNumber()
        {
            return App.Singleton.Manifest.AppHotlinePhoneNumber;
        }
    }
}
