using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The submenu of new standing orders: opens the standing orders of the selected account, where new ones are entered.
	/// </summary>
	public class MenuNewStandingOrders : CommandStrip
	{
		/// <summary>The strip's ID.</summary>
		public const string TYPE = "MenuNewStandingOrders";

		private readonly CommandCollection m_vCommands;
		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the menu of the banking window.
		/// </summary>
		/// <param name="vCommands">The window's commands (may be null: the commands are then the menu's own)</param>
		/// <param name="aMainWindow">The banking window</param>
		public MenuNewStandingOrders(CommandCollection vCommands, IMainWindow aMainWindow) : base(TYPE, aMainWindow)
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
			Add(_Get("NewSto" + ViewName.GetViewName(ViewID.StandingOrders), () => new CommandView(m_aMainWindow, ViewID.StandingOrders, "NewSto")));
		}
	}
}
