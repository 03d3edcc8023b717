/*
 * Defrag command for the wallet passed as context. The manager's CanDefragWallet sets its enabled
 * state, and Execute passes the wallet to DefragWallet.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to defrag wallet.
	public sealed class CommandWalletDefrag : Command
	{
		public const string COMMANDID = nameof(CommandWalletDefrag);


		public CommandWalletDefrag(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			CaptionAccessText = Txt.Get("CommandWalletDefrag_Caption");
			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			SetEnabled(m_aSwatManager.CanDefragWallet((WalletInfo) aContext));
		}


		public override void Execute(object aContext)
		{
			WalletInfo aWalletInfo = (WalletInfo) aContext;
			// A null context, meaning no wallet, makes Execute return without calling the manager.
			if (aWalletInfo != null)
			{
				m_aSwatManager.DefragWallet(aWalletInfo);
			}
		}


		private StartWalletManager m_aSwatManager;
	}
}
