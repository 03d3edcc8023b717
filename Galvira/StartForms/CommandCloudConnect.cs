/*
 * One connect command exists per cloud service name, each with an ID built from that name. It
 * shows as checked while the wallet manager's current cloud has the same name, and executing it
 * asks the manager to connect to that cloud.
 */
using Galvira.Forms;


namespace Galvira.StartForms
{
	//! Command to connect to a cloud.
	public sealed class CommandCloudConnect : Command
	{
		private const string BASECOMMANDID = nameof(CommandCloudConnect);

		/// <summary>
		/// For example, a cloud named "Foo" yields "CommandCloudConnect_Foo", so each cloud gets
		/// its own ID in the command collection.
		/// </summary>
		internal static string BuildCommandID(string sCloudName)
		{
			return BASECOMMANDID + "_" + sCloudName;
		}


		public CommandCloudConnect(StartWalletManager aSwatManager,
			string sCloudName)
			: base(BuildCommandID(sCloudName), aSwatManager.FormHost)
		{
			Name = sCloudName;
			OpensDialog = true;

			m_aSwatManager = aSwatManager;
			m_sCloudName = sCloudName;
		}


		public override void RefreshEnabledState(object aContext)
		{
			// The null-conditional chain yields null when there is no wallet manager or cloud,
			// which leaves a command with a non-null name unchecked.
			string sConnectedCloudName = m_aSwatManager.WalletManager?.Cloud?.Name;
			bool fChecked = (sConnectedCloudName == m_sCloudName);
			SetChecked(fChecked);
		}


		public override void Execute(object aContext)
		{
			m_aSwatManager.CloudConnect(m_sCloudName);
		}


		private StartWalletManager m_aSwatManager;
		private string m_sCloudName;
	}
}
