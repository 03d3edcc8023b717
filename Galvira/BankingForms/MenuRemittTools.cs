using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The Payments menu: send and receive, check all, new payments and standing orders; its first commands are the window'\''s toolbar buttons.
	/// </summary>
	public class MenuRemittTools : BankingMenu
	{
		/// <summary>The strip's ID.</summary>
		public const string TYPE = "MenuRemittTools";

		/// <summary>
		/// Creates the menu of the banking window.
		/// </summary>
		/// <param name="vCommands">The window's commands (may be null: the commands are then the menu's own)</param>
		/// <param name="aMainWindow">The banking window</param>
		public MenuRemittTools(CommandCollection vCommands, IMainWindow aMainWindow) : base(TYPE, vCommands, aMainWindow)
		{
			_Create();
		}

		private void _Create()
		{
			Add(_Get(CommandRundruf.COMMANDID, () => new CommandRundruf(m_aMainWindow)));
			Add(_Get(CommandCheckAll.COMMANDID, () => new CommandCheckAll(m_aMainWindow)));
			AddDivider();
			Add(new MenuNewPayments(m_vCommands, m_aMainWindow));
			Add(new MenuNewStandingOrders(m_vCommands, m_aMainWindow));
		}

		/// <summary>
		/// The toolbar buttons: send and receive, check all.
		/// </summary>
		public CommandInfo[] GetToolBarCommands()
		{
			return new CommandInfo[] { Get(CommandRundruf.COMMANDID), Get(CommandCheckAll.COMMANDID) };
		}
	}
}
