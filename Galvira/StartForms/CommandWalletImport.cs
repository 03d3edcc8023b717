/*
 * Import command, enabled whatever the context, which asks the manager to import a wallet by
 * calling ImportWallet with false; OpensDialog is set.
 */
using Galvira.Forms;


namespace Galvira.StartForms
{
	//! Command to import wallet.
	public sealed class CommandWalletImport : Command
	{
		public const string COMMANDID = nameof(CommandWalletImport);


		public CommandWalletImport(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			CaptionAccessText = Txt.Get("CommandWalletImport_Caption");
			OpensDialog = true;

			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			// The context is unused, because import does not need a selected wallet.
			SetEnabled(true);
		}


		public override void Execute(object aContext)
		{
			m_aSwatManager.ImportWallet(false);
		}


		private StartWalletManager m_aSwatManager;
	}
}
