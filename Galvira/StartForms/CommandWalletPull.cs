/*
 * Pull command with a cloud-pull icon, acting on the wallet passed as context. The manager's
 * CanPullWallet drives its enabled state, and Execute sends the wallet to CloudPullWallet.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to pull wallet.
	public sealed class CommandWalletPull : Command
	{
		public const string COMMANDID = nameof(CommandWalletPull);


		public CommandWalletPull(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			IconName = "CloudPull";
			CaptionAccessText = Txt.Get("CommandWalletPull_Caption");
			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			SetEnabled(m_aSwatManager.CanPullWallet((WalletInfo) aContext));
		}


		public override void Execute(object aContext)
		{
			WalletInfo aWalletInfo = (WalletInfo) aContext;
			// With no wallet in the context, Execute returns without contacting the manager.
			if (aWalletInfo != null)
			{
				m_aSwatManager.CloudPullWallet(aWalletInfo);
			}
		}


		private StartWalletManager m_aSwatManager;
	}
}
