/*
 * Help command that builds a support email through AppEmail and hands it to the owning host, which
 * must implement IFormSendMailHost. When sending reports failure, the user sees a message naming
 * the support address.
 */
using System;
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
    public class CommandHelpSupportMail : CommandMain
    {
        public const string COMMANDID = "CommandHelpSupportMail";


        /// <summary>
        /// AddHelpCommands only requests this command for hosts that implement IFormSendMailHost,
        /// which Execute relies on when it casts OwnerFormHost back.
        /// </summary>
        public CommandHelpSupportMail(IFormSendMailHost aSendMailHost)
            : base("CommandHelpSupportMail", (IFormHost)aSendMailHost)
        {
            Name = Txt.Get("CommandHelpSupportMail_Name");
            IconName = StartFormImages.HELPEMAIL;
        }


        public override void Execute()
        {
            IFormSendMailHost aSendMailHost = (IFormSendMailHost)OwnerFormHost;
            AppEmail aSupportEmail = AppEmail.CreateSupportEmail(Txt.Get("CommandHelpSupportMail_BodyText"), true);

            // A null email skips sending, and nothing is shown.
            if (aSupportEmail != null && !aSendMailHost.SendEMail(aSupportEmail))
            {
                string sMessage = Txt.Format("CommandHelpSupportMail_SendEMailFailed", App.Singleton.Manifest.AppSupportEMail);
                OwnerFormHost.ShowInfo(App.Singleton.Manifest.AppFullName, sMessage, null);
            }
        }


        public static bool IsAvailable
        {
            get { return !String.IsNullOrEmpty(App.Singleton.Manifest.AppSupportEMail); }
        }
    }
}
