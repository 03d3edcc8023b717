/*
 * Button command that exports the wallet given as context. Both its enabled state and the export
 * itself are delegated to the shared StartWalletManager, whose abstract ExportWallet is supplied
 * by a subclass.
 */
using Galvira.Swat;
using Galvira.Forms;

namespace Galvira.StartForms
{
   public sealed class CommandWalletExport : Command
   {
      public const string COMMANDID = "CommandWalletExport";

      private StartWalletManager m_aSwatManager;

      public CommandWalletExport(StartWalletManager aSwatManager) : base(COMMANDID, aSwatManager.FormHost, CommandInfo.CommandType.Button)
      {
         CaptionAccessText = Txt.Get("CommandWalletExport_Caption");
         OpensDialog = true;
         m_aSwatManager = aSwatManager;
      }

      public override void RefreshEnabledState(object aContext)
      {
         // The context must be a WalletInfo or null, because any other type throws
         // InvalidCastException. Null disables the button through CanExport.
         WalletInfo aInfo = (WalletInfo) aContext;
         SetEnabled(m_aSwatManager.CanExport(aInfo));
      }

      public override void Execute(object aContext)
      {
         WalletInfo aInfo = (WalletInfo) aContext;
         m_aSwatManager.ExportWallet(aInfo);
      }
   }
}
