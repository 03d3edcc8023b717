/*
 * Menu command that hides the whole application. Its caption includes the app's full name, it is
 * bound to the H shortcut, and it is always enabled.
 */
using System;

using Galvira.AppBase;
using Galvira.Forms;
using Galvira.StartForms;
using Galvira.Swat;

namespace Galvira.SuperWallet
{
	/// \addtogroup SuperWallet
	/// @{

    internal class CommandAppHide : Command
    {
        public const string COMMANDID = "CommandAppHide";

		public CommandAppHide(IFormHost aFormHost) : base(COMMANDID, aFormHost, CommandType.Action)
        {
            Name = Txt.Format("CommandAppHide_Caption", App.Singleton.Manifest.AppFullName);
            ShortcutKeys = CommandShortcutKey.H;
        }

        public override void RefreshEnabledState(object aContext)
        {
            SetEnabled(true);
        }

        public override void Execute(object aContext)
        {
            // AppKit's Hide hides every window of the app at once; the shared application is
            // passed as its own sender.
            AppKit.NSApplication.SharedApplication.Hide(AppKit.NSApplication.SharedApplication);
        }
    }
	/// @}
}
