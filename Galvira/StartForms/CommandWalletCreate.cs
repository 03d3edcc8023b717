/*
 * Create-wallet command with a Ctrl+N shortcut that is enabled in every context. Executing it
 * first cancels cloud activity on the wallet manager and then asks the start manager to create a
 * wallet.
 */
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to create wallet.
	public sealed class CommandWalletCreate : Command
	{
		public const string COMMANDID = nameof(CommandWalletCreate);


		public CommandWalletCreate(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			IconName = "FormAdd";
			CaptionAccessText = Txt.Get("CommandWalletCreate_Caption");
			Description = Txt.Get("CommandWalletCreate_Description");
			ShortcutKeys = CommandShortcutKey.Control | CommandShortcutKey.N;
			OpensDialog = true;

			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			// The context is ignored, so creation stays available even when no wallet is selected.
			SetEnabled(true);
		}


		public override void Execute(object aContext)
		{
			m_aSwatManager.WalletManager.CloudCancel();
			m_aSwatManager.CreateWallet();
		}


		private StartWalletManager m_aSwatManager;
	}
}
