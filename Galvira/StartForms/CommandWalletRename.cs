/*
 * Rename command on F2 that acts on the wallet supplied as context. The manager's CanRenameWallet
 * enables it, and RenameWallet performs the rename, with OpensDialog set.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to rename wallet.
	public sealed class CommandWalletRename : Command
	{
		public const string COMMANDID = nameof(CommandWalletRename);


		public CommandWalletRename(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			CaptionAccessText = Txt.Get("CommandWalletRename_Caption");
			ShortcutKeys = CommandShortcutKey.F2;
			OpensDialog = true;

			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			// The context must be a WalletInfo or null, because any other object makes the cast
			// throw.
			SetEnabled(m_aSwatManager.CanRenameWallet((WalletInfo) aContext));
		}


		public override void Execute(object aContext)
		{
			m_aSwatManager.RenameWallet((WalletInfo) aContext);
		}


		private StartWalletManager m_aSwatManager;
	}
}
