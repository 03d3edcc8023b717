/*
 * Help command that opens a new about panel in its owning form host. Its label is formatted with
 * the manifest's full app name.
 */
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
    public class CommandHelpAbout : CommandMain
    {
        public const string COMMANDID = "CommandHelpAbout";


        public CommandHelpAbout(IFormHost aFormHost)
            : base("CommandHelpAbout", aFormHost)
        {
            Name = Txt.Format("CommandHelpAbout_Name", App.Singleton.Manifest.AppFullName);
        }


        public override void Execute()
        {
            StartAboutPanel aPanel = new StartAboutPanel();
            // A new panel is built on each run.
            OwnerFormHost.ShowForm(aPanel, App.Singleton, FormMode.New);
        }
    }
}
