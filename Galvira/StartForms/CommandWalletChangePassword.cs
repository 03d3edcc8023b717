/*
 * Change-password command that acts on the wallet passed in as context. The manager's
 * CanChangePassword on that WalletInfo sets the enabled state, and executing it passes the same
 * wallet to ChangePassword, with OpensDialog set.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to change wallet password.
	public sealed class CommandWalletChangePassword : Command
	{
		public const string COMMANDID = nameof(CommandWalletChangePassword);


		public CommandWalletChangePassword(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			CaptionAccessText = Txt.Get("CommandWalletChangePassword_Caption");
			OpensDialog = true;

			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			// A null context casts to a null WalletInfo, so the manager decides the case where no
			// wallet is selected.
			SetEnabled(m_aSwatManager.CanChangePassword((WalletInfo) aContext));
		}


		public override void Execute(object aContext)
		{
			m_aSwatManager.ChangePassword((WalletInfo) aContext);
		}


		private StartWalletManager m_aSwatManager;
	}
}
