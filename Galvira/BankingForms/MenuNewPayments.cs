using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The submenu of new payments: each kind opens the payments of the selected account, where new ones are entered.
	/// </summary>
	public class MenuNewPayments : BankingMenu
	{
		/// <summary>The strip's ID.</summary>
		public const string TYPE = "MenuNewPayments";

		/// <summary>
		/// Creates the menu of the banking window.
		/// </summary>
		/// <param name="vCommands">The window's commands (may be null: the commands are then the menu's own)</param>
		/// <param name="aMainWindow">The banking window</param>
		public MenuNewPayments(CommandCollection vCommands, IMainWindow aMainWindow) : base(TYPE, vCommands, aMainWindow)
		{
			_Create();
		}

		private void _Create()
		{
			Add(_Get("NewPaymt" + ViewName.GetViewName(ViewID.Payments), () => new CommandView(m_aMainWindow, ViewID.Payments, "NewPaymt")));
		}
	}
}
