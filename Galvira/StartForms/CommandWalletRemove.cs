/*
 * Remove command for the context wallet. CanRemoveWallet sets whether it is enabled, and Execute
 * calls RemoveWallet with the same wallet. The wallet factory leaves it out of sandboxed and OEM
 * menus.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to remove wallet.
	public sealed class CommandWalletRemove : Command
	{
		public const string COMMANDID = nameof(CommandWalletRemove);


		public CommandWalletRemove(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			CaptionAccessText = Txt.Get("CommandWalletRemove_Caption");
			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			SetEnabled(m_aSwatManager.CanRemoveWallet((WalletInfo) aContext));
		}


		public override void Execute(object aContext)
		{
			m_aSwatManager.RemoveWallet((WalletInfo) aContext);
		}


		private StartWalletManager m_aSwatManager;
	}
}
