using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The Account menu: new offline account, bank contacts, the editor of accounts and groups, closing the wallet.
	/// </summary>
	public class MenuAcct : BankingMenu
	{
		/// <summary>The strip's ID.</summary>
		public const string TYPE = "MenuAcct";

		/// <summary>
		/// Creates the menu of the banking window.
		/// </summary>
		/// <param name="vCommands">The window's commands (may be null: the commands are then the menu's own)</param>
		/// <param name="aMainWindow">The banking window</param>
		public MenuAcct(CommandCollection vCommands, IMainWindow aMainWindow) : base(TYPE, vCommands, aMainWindow)
		{
			_Create();
		}

		private void _Create()
		{
			Add(_Get(CommandNewAcct.COMMANDID, () => new CommandNewAcct(m_aMainWindow)));
			Add(_Get(CommandNewFinContact.COMMANDID, () => new CommandNewFinContact(m_aMainWindow)));
			Add(_Get(CommandNewEbicsContact.COMMANDID, () => new CommandNewEbicsContact(m_aMainWindow)));
			AddDivider();
			Add(_Get(CommandEditAcctList.COMMANDID, () => new CommandEditAcctList(m_aMainWindow)));
			AddDivider();
			Add(_Get(CommandAppLogout.COMMANDID, () => new CommandAppLogout(m_aMainWindow)));
		}
	}
}
