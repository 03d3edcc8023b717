using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The submenu of new standing orders: opens the standing orders of the selected account, where new ones are entered.
	/// </summary>
	public class MenuNewStandingOrders : BankingMenu
	{
		/// <summary>The strip's ID.</summary>
		public const string TYPE = "MenuNewStandingOrders";

		/// <summary>
		/// Creates the menu of the banking window.
		/// </summary>
		/// <param name="vCommands">The window's commands (may be null: the commands are then the menu's own)</param>
		/// <param name="aMainWindow">The banking window</param>
		public MenuNewStandingOrders(CommandCollection vCommands, IMainWindow aMainWindow) : base(TYPE, vCommands, aMainWindow)
		{
			_Create();
		}

		private void _Create()
		{
			Add(_Get("NewSto" + ViewName.GetViewName(ViewID.StandingOrders), () => new CommandView(m_aMainWindow, ViewID.StandingOrders, "NewSto")));
		}
	}
}
