using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The Tools menu: the settings.
	/// </summary>
	public class MenuTools : BankingMenu
	{
		/// <summary>The strip's ID.</summary>
		public const string TYPE = "MenuTools";

		/// <summary>
		/// Creates the menu of the banking window.
		/// </summary>
		/// <param name="vCommands">The window's commands (may be null: the commands are then the menu's own)</param>
		/// <param name="aMainWindow">The banking window</param>
		public MenuTools(CommandCollection vCommands, IMainWindow aMainWindow) : base(TYPE, vCommands, aMainWindow)
		{
			_Create();
		}

		private void _Create()
		{
			Add(_Get(CommandShowSettings.COMMANDID, () => new CommandShowSettings(m_aMainWindow)));
		}

		/// <summary>
		/// The toolbar buttons: the settings.
		/// </summary>
		public CommandInfo[] GetToolBarCommands()
		{
			return new CommandInfo[] { Get(CommandShowSettings.COMMANDID) };
		}
	}
}
