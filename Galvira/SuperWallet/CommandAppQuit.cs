/*
 * Menu command that quits the application. Its caption includes the app's full name, it is bound
 * to the Q shortcut, and it is always enabled whatever the context.
 */
using System;

using Galvira.AppBase;
using Galvira.Forms;
using Galvira.StartForms;
using Galvira.Utilities;
using Galvira.Swat;

namespace Galvira.SuperWallet
{
	/// \addtogroup SuperWallet
	/// @{

    internal class CommandAppQuit : Command
    {
        public const string COMMANDID = "CommandAppQuit";

		public CommandAppQuit(IFormHost aFormHost) : base(COMMANDID, aFormHost, CommandType.Action)
        {
            Name = Txt.Format("CommandAppQuit_Caption", App.Singleton.Manifest.AppFullName);
            ShortcutKeys = CommandShortcutKey.Q;
        }

        public override void RefreshEnabledState(object aContext)
        {
            SetEnabled(true);
        }

        public override void Execute(object aContext)
        {
            // Terminate hands quitting to AppKit, which runs its normal termination sequence
            // rather than the process exiting directly.
            AppKit.NSApplication.SharedApplication.Terminate(AppKit.NSApplication.SharedApplication);
        }
    }
	/// @}
}
