/*
 * Command that disconnects by calling the manager's CloudConnect with null; it is enabled only
 * while the manager reports a cloud as available.
 */
using Galvira.Forms;


namespace Galvira.StartForms
{
	//! Command to disconnect from cloud.
	public sealed class CommandCloudDisconnect : Command
	{
		public const string COMMANDID = nameof(CommandCloudDisconnect);


		public CommandCloudDisconnect(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			CaptionAccessText = Txt.Get("CommandCloudDisconnect_Caption");
			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			SetEnabled(m_aSwatManager.CloudAvailable);
		}


		public override void Execute(object aContext)
		{
			// A null cloud name is passed in place of a real one, in contrast to the connect
			// commands.
			m_aSwatManager.CloudConnect(null);
		}


		private StartWalletManager m_aSwatManager;
	}
}
