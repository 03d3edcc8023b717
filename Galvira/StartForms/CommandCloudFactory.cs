/*
 * Fills the cloud menu strip and creates cloud commands on demand, reusing any command already
 * stored in the owner collection so that each ID is built once. AddCommands adds one connect
 * command per supported cloud name, then a divider, then disconnect and refresh commands through
 * ProduceCommand.
 */
using Galvira.Cloud;
using Galvira.Forms;


namespace Galvira.StartForms
{
	//! Class to produce cloud Commands and CommandStrips.
	public static class CommandCloudFactory
	{
		public static void AddCommands(CommandStrip aCommandStrip,
			CommandCollection vOwnerCollection,
			StartWalletManager aSwatManager)
		{
			// Local helper that resolves an ID through ProduceCommand and appends the result to
			// this strip.
			void __AddCommand(string sCommandId)
			{
				CommandInfo vCommand = ProduceCommand(vOwnerCollection,
					aSwatManager, sCommandId);
				aCommandStrip.Add(vCommand);
			}

			string[] aCloudNames = CloudFactory.GetSupportedCloudServiceNames();
			for (int i = 0; i < aCloudNames.Length; i++)
			{
				string sCloudName = aCloudNames[i];
				string sCommandId = CommandCloudConnect.BuildCommandID(sCloudName);
				// Connect IDs depend on the cloud name, so ProduceCommand's fixed switch cannot
				// build them; they are looked up and created here instead.
				CommandInfo vCommand = vOwnerCollection.Get(sCommandId);
				if (vCommand == null)
				{
					vCommand = new CommandCloudConnect(aSwatManager, sCloudName);
					vOwnerCollection.Add(vCommand);
				}

				aCommandStrip.Add(vCommand);
			}

			aCommandStrip.AddDivider();
			__AddCommand(CommandCloudDisconnect.COMMANDID);
			__AddCommand(CommandCloudRefresh.COMMANDID);
		}


		public static CommandInfo ProduceCommand(CommandCollection vOwnerCollection,
			StartWalletManager aSwatManager,
			string sCommandId)
		{
			CommandInfo vCommand = vOwnerCollection.Get(sCommandId);
			if (vCommand != null)
				return vCommand;

			// Only the disconnect and refresh IDs are known here. Any other ID not already in the
			// collection leaves vCommand null, so nothing is registered and null is returned.
			switch (sCommandId)
			{
			case CommandCloudDisconnect.COMMANDID:
				vCommand = new CommandCloudDisconnect(aSwatManager);
				break;

			case CommandCloudRefresh.COMMANDID:
				vCommand = new CommandCloudRefresh(aSwatManager);
				break;
			}

			if (vCommand != null)
				vOwnerCollection.Add(vCommand);

			return vCommand;
		}
	}
}
