/*
 * Button command that opens the biometry management panel for the selected wallet. Its caption is
 * refreshed from that wallet whenever the enabled state is recomputed.
 */
using Galvira.Forms;
using Galvira.Swat;

namespace Galvira.StartForms
{
   public sealed class CommandWalletManageBiometry : Command
   {
      public const string COMMANDID = "CommandWalletManageBiometry";

      private StartWalletManager m_aSwatManager;

      public CommandWalletManageBiometry(StartWalletManager aSwatManager) : base(COMMANDID, aSwatManager.FormHost, CommandInfo.CommandType.Button)
      {
         Name = Txt.Get("CommandWalletManageBiometry_Caption");
         OpensDialog = true;
         m_aSwatManager = aSwatManager;
      }

      public override void RefreshEnabledState(object aContext)
      {
         WalletInfo aInfo = (WalletInfo) aContext;
         // With no wallet, the generic localized caption is used; otherwise the wallet supplies
         // its own caption text, so the label can differ per wallet.
         Name = (aInfo != null) ? aInfo.ManageTouchKeyCaption : Txt.Get("CommandWalletManageBiometry_Caption");
         SetEnabled(m_aSwatManager.CanManageBiometry(aInfo));
      }

      public override void Execute(object aContext)
      {
         m_aSwatManager.ManageBiometry((WalletInfo) aContext);
      }

   }
}
