using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The Payments menu: send and receive, check all, new payments and standing orders; its first commands are the window'\''s toolbar buttons.
	/// </summary>
	public class MenuRemittTools : CommandStrip
	{
		/// <summary>The strip's ID.</summary>
		public const string TYPE = "MenuRemittTools";

		private readonly CommandCollection m_vCommands;
		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the menu of the banking window.
		/// </summary>
		/// <param name="vCommands">The window's commands (may be null: the commands are then the menu's own)</param>
		/// <param name="aMainWindow">The banking window</param>
		public MenuRemittTools(CommandCollection vCommands, IMainWindow aMainWindow) : base(TYPE, aMainWindow)
		{
			m_vCommands = vCommands;
			m_aMainWindow = aMainWindow;
			CaptionAccessText = Txt.Get(TYPE + "_Caption");
			_Create();
		}

		private CommandInfo _Get(string sID, System.Func<CommandInfo> fnCreate)
		{
			return BankingCommands.Get(m_vCommands, sID, fnCreate);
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
