/*
 * Shows backup information for the wallet passed as context. The manager's CanShowBackupInfo
 * decides whether the command is enabled, and executing it calls ShowBackupInfo; OpensDialog is
 * set.
 */
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to show wallet backup info.
	public sealed class CommandWalletShowBackupInfo : Command
	{
		public const string COMMANDID = nameof(CommandWalletShowBackupInfo);


		public CommandWalletShowBackupInfo(StartWalletManager aSwatManager)
			: base(COMMANDID, aSwatManager.FormHost)
		{
			CaptionAccessText = Txt.Get("CommandWalletShowBackupInfo_Caption");
			OpensDialog = true;
			m_aSwatManager = aSwatManager;
		}


		public override void RefreshEnabledState(object aContext)
		{
			SetEnabled(m_aSwatManager.CanShowBackupInfo((WalletInfo) aContext));
		}


		public override void Execute(object aContext)
		{
			// The context wallet is passed on as it is, null included.
			m_aSwatManager.ShowBackupInfo((WalletInfo) aContext);
		}


		private StartWalletManager m_aSwatManager;
	}
}
