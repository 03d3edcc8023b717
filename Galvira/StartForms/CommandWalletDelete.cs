/*
 * Delete command with a delete icon, acting on the wallet given as context. Its enabled state
 * comes from the manager's CanDeleteWallet, and Execute hands the wallet to DeleteWallet.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to delete wallet.
	public sealed class CommandWalletDelete : Command
	{
		public const string COMMANDID = nameof(CommandWalletDelete);


		public CommandWalletDelete(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			IconName = "FormDelete";
			CaptionAccessText = Txt.Get("CommandWalletDelete_Caption");
			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			// The cast lets null through, so with no selection the manager decides with a null
			// wallet.
			SetEnabled(m_aSwatManager.CanDeleteWallet((WalletInfo) aContext));
		}


		public override void Execute(object aContext)
		{
			m_aSwatManager.DeleteWallet((WalletInfo) aContext);
		}


		private StartWalletManager m_aSwatManager;
	}
}
