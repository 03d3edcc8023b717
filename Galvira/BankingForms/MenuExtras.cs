using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The Extras menu: the licence, the online traces.
	/// </summary>
	public class MenuExtras : BankingMenu
	{
		/// <summary>The strip's ID.</summary>
		public const string TYPE = "MenuExtras";

		/// <summary>
		/// Creates the menu of the banking window.
		/// </summary>
		/// <param name="vCommands">The window's commands (may be null: the commands are then the menu's own)</param>
		/// <param name="aMainWindow">The banking window</param>
		public MenuExtras(CommandCollection vCommands, IMainWindow aMainWindow) : base(TYPE, vCommands, aMainWindow)
		{
			_Create();
		}

		private void _Create()
		{
			Add(_Get(CommandShowLicense.COMMANDID, () => new CommandShowLicense(m_aMainWindow)));
			Add(_Get(CommandShowOnlineTraces.COMMANDID, () => new CommandShowOnlineTraces(m_aMainWindow)));
		}
	}
}
