/*
 * Push command with a cloud-push icon, acting on the wallet passed as context. The manager's
 * CanPushWallet drives its enabled state, and Execute sends the wallet to CloudPushWallet.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to push wallet.
	public sealed class CommandWalletPush : Command
	{
		public const string COMMANDID = nameof(CommandWalletPush);


		public CommandWalletPush(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			IconName = "CloudPush";
			CaptionAccessText = Txt.Get("CommandWalletPush_Caption");
			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			SetEnabled(m_aSwatManager.CanPushWallet((WalletInfo) aContext));
		}


		public override void Execute(object aContext)
		{
			WalletInfo aWalletInfo = (WalletInfo) aContext;
			// A null context skips the push, so CloudPushWallet never receives null from here.
			if (aWalletInfo != null)
			{
				m_aSwatManager.CloudPushWallet(aWalletInfo);
			}
		}


		private StartWalletManager m_aSwatManager;
	}
}
