/*
 * Menu command that reveals a wallet's file in the file viewer. Its context must be a WalletInfo
 * whose IsAvailable is true; any other context, including null, disables the command and makes
 * Execute do nothing.
 */
using System;

using ObjCRuntime;

using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;

namespace Galvira.SuperWallet
{
	/// \addtogroup SuperWallet
	/// @{

    internal class CommandShowInFinder : Command
    {
        public const string COMMANDID = "CommandShowInFinder";

        public CommandShowInFinder(IFormHost aFormHost) : base(COMMANDID, aFormHost, CommandType.Action)
        {
            Name = Txt.Get("CommandShowInFinder_Caption");
        }

        public override void RefreshEnabledState(object aContext)
        {
            var aInfo = aContext as WalletInfo;
            SetEnabled(aInfo != null && aInfo.IsAvailable);
        }

        public override void Execute(object aContext)
        {
            var aInfo = aContext as WalletInfo;
            // Checked again because Execute can be called with a context that never went through
            // RefreshEnabledState.
            if (aInfo == null || !aInfo.IsAvailable) { return; }

            AppKit.NSWorkspace.SharedWorkspace.ActivateFileViewer(new Foundation.NSUrl[] { Foundation.NSUrl.FromFilename(aInfo.FilePath) });
        }
    }
}
