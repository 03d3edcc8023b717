/*
 * Refresh command on F5, enabled only while the manager reports a cloud as available. Executing it
 * reloads the wallet list through the wallet manager and then asks the start manager to begin a
 * cloud refresh, in that order.
 */
using Galvira.Forms;


namespace Galvira.StartForms
{
	//! Command to refresh.
	public sealed class CommandCloudRefresh : Command
	{
		public const string COMMANDID = nameof(CommandCloudRefresh);


		public CommandCloudRefresh(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			CaptionAccessText = Txt.Get("CommandCloudRefresh_Caption");
			ShortcutKeys = CommandShortcutKey.F5;

			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			SetEnabled(m_aSwatManager.CloudAvailable);
		}


		public override void Execute(object aContext)
		{
			m_aSwatManager.WalletManager.RefreshWalletList();
			m_aSwatManager.CloudStartRefresh();
		}


		private StartWalletManager m_aSwatManager;
	}
}
