/*
 * Open-wallet command that is enabled in every context; executing it calls the manager's
 * OpenWallet, and OpensDialog is set.
 */
using Galvira.Forms;


namespace Galvira.StartForms
{
	//! Command to open wallet
	public sealed class CommandWalletOpen : Command
	{
		public const string COMMANDID = nameof(CommandWalletOpen);


		public CommandWalletOpen(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			CaptionAccessText = Txt.Get("CommandWalletOpen_Caption");
			OpensDialog = true;

			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			// No selected wallet is required, so the context argument is ignored.
			SetEnabled(true);
		}


		public override void Execute(object aContext)
		{
			m_aSwatManager.OpenWallet();
		}


		private StartWalletManager m_aSwatManager;
	}
}
