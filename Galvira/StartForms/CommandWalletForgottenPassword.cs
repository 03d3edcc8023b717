/*
 * Button command that is always enabled and, whatever the context, shows a localized information
 * message titled with the command's own caption.
 */
using Galvira.Swat;
using Galvira.Forms;

namespace Galvira.StartForms
{
   public sealed class CommandWalletForgottenPassword : Command
   {
      public const string COMMANDID = "CommandWalletForgottenPassword";

      private StartWalletManager m_aSwatManager;

      public CommandWalletForgottenPassword(StartWalletManager aSwatManager) : base(COMMANDID, aSwatManager.FormHost, CommandInfo.CommandType.Button)
      {
         CaptionAccessText = Txt.Get("CommandWalletForgottenPassword_Caption");
         OpensDialog = true;
         m_aSwatManager = aSwatManager;
      }

      public override void RefreshEnabledState(object aContext)
      {
         SetEnabled(true);
      }

      public override void Execute(object aContext)
      {
         // The context is ignored, so the same message appears for every wallet.
         OwnerFormHost.ShowInfo(Txt.Get("CommandWalletForgottenPassword_Caption"), Txt.Get("CommandWalletForgottenPassword_ResetInfo"));
      }
   }
}
