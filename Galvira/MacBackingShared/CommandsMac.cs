/*
 * Defines three macOS application-menu commands and the strip that groups them with an exit
 * command. The commands hide this app, hide other apps and unhide all apps, each through the
 * shared NSApplication and relative to the shared main window controller. MenuAppMac asks the
 * owner collection for each command ID first and only builds a new command when none is
 * registered. A command already produced elsewhere is therefore reused as the same instance. Every
 * command here enables itself when it is constructed.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.Forms;

namespace Galvira.MacBackingShared
{
	public class CommandMacHide : CommandMain
	{
		public const string COMMANDID = "CommandMacHide";

		public CommandMacHide(IFormHost aFormHost) : base(COMMANDID, aFormHost)
		{
			// The menu text is the localized string for the command ID, formatted with the app's
			// full name.
			Name = Txt.Format(COMMANDID, App.Singleton.Manifest.AppFullName);
			ShortcutKeys = CommandShortcutKey.H;
			SetEnabled(true);
		}

		public override void Execute()
		{
			NSApplication.SharedApplication.Hide(BankingMainWindowController.Shared);
		}
	}

	public class CommandMacHideOthers : CommandMain
	{
		public const string COMMANDID = "CommandMacHideOthers";

		public CommandMacHideOthers(IFormHost aFormHost) : base(COMMANDID, aFormHost)
		{
			Name = Txt.Format(COMMANDID, App.Singleton.Manifest.AppFullName);
			// Alt combined with H, where plain hide uses H alone.
			ShortcutKeys = CommandShortcutKey.Alt | CommandShortcutKey.H;
			SetEnabled(true);
		}

		public override void Execute()
		{
			NSApplication.SharedApplication.HideOtherApplications(BankingMainWindowController.Shared);
		}
	}

	public class CommandMacUnhide : CommandMain
	{
		public const string COMMANDID = "CommandMacUnhide";

		public CommandMacUnhide(IFormHost aFormHost) : base(COMMANDID, aFormHost)
		{
			// Unlike the two hide commands, the localized text is used as stored, without the app
			// name.
			Name = Txt.Get(COMMANDID);
			SetEnabled(true);
		}

		public override void Execute()
		{
			NSApplication.SharedApplication.UnhideAllApplications(BankingMainWindowController.Shared);
		}
	}

	public class MenuAppMac : CommandStrip
	{
		public const string COMMANDSTRIPID = "MenuAppMac";
		public const string TYPE = COMMANDSTRIPID;

		public MenuAppMac(CommandCollection vOwnerCollection, IMainWindow aMainWindow)
			: base(COMMANDSTRIPID, aMainWindow)
		{
			Add(ProduceCommand(vOwnerCollection, aMainWindow, CommandMacHide.COMMANDID));
			Add(ProduceCommand(vOwnerCollection, aMainWindow, CommandMacHideOthers.COMMANDID));
			Add(ProduceCommand(vOwnerCollection, aMainWindow, CommandMacUnhide.COMMANDID));
			AddDivider();
			Add(ProduceCommand(vOwnerCollection, aMainWindow, CommandAppExit.COMMANDID));
		}

		/// <summary>
		/// Returns the collection's existing instance when it has one. Otherwise it builds a
		/// command for the IDs in the switch, and returns null for any other ID.
		/// </summary>
		private static CommandInfo ProduceCommand(CommandCollection vOwnerCollection, IMainWindow aMainWindow, string sCommandId)
		{
			CommandInfo aCommandItem = vOwnerCollection.Get(sCommandId);

			if (aCommandItem != null)
				return aCommandItem;

			switch (sCommandId)
			{
				case CommandMacHide.COMMANDID:
					aCommandItem = new CommandMacHide(aMainWindow);
					break;
				case CommandMacHideOthers.COMMANDID:
					aCommandItem = new CommandMacHideOthers(aMainWindow);
					break;
				case CommandMacUnhide.COMMANDID:
					aCommandItem = new CommandMacUnhide(aMainWindow);
					break;
				case CommandAppLogout.COMMANDID:
					aCommandItem = new CommandAppLogout(aMainWindow);
					break;
				case CommandAppExit.COMMANDID:
					aCommandItem = new CommandAppExit(aMainWindow);
					break;
			}

			return aCommandItem;
		}
	}
}
