/*
 * Command that opens an update panel: executing it uses the owning form host as the update source
 * and shows a new StartUpdatePanel in that host.
 */
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to show the window to show data about updates
	internal class CommandAppUpdates : CommandMain
	{
		public const string COMMANDID = nameof(CommandAppUpdates);

		public CommandAppUpdates(IFormHost aFormHost)
			: base(COMMANDID, aFormHost)
		{
			IconName = "ToolUpdate";
			Name = Txt.Get("CommandAppUpdates_Caption");
		}

		public override void Execute()
		{
			// The host must implement IStartUpdate, or this explicit cast throws.
			IStartUpdate vStartUpdate = (IStartUpdate) OwnerFormHost;
			FormPanel vPanel = new StartUpdatePanel(vStartUpdate);
			OwnerFormHost.ShowForm(vPanel,
				null, FormMode.Done);
		}
	}

}
