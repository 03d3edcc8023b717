/*
 * Menu command whose execution hands its owning form host to StartSettings.ShowSettings; the
 * constructor gives it an icon, a localized caption and a shortcut chosen by platform.
 */
using Galvira.AppBase;
using Galvira.Forms;
using Galvira.Swat;


namespace Galvira.StartForms
{
	//! Command to show the application settings dialog.
	internal class CommandAppSettings : CommandMain
	{
		public const string COMMANDID = nameof(CommandAppSettings);

		public CommandAppSettings(IFormHost aFormHost)
			: base(COMMANDID, aFormHost)
		{
			IconName = "ToolSettings";
			Name = Txt.Get("CommandAppSettings_Caption");
			// Mac gets the OEM comma key as shortcut, and every other platform gets F12.
			ShortcutKeys = App.Singleton.IsPlatform(AppPlatform.Mac)
				? CommandShortcutKey.OemComma
				: CommandShortcutKey.F12;
		}

		public override void Execute()
		{
			StartSettings.ShowSettings(OwnerFormHost);
		}
	}

}
