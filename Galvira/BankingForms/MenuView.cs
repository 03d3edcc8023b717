using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The View menu: the views of the detail area; the main ones are the window'\''s toolbar buttons.
	/// </summary>
	public class MenuView : BankingMenu
	{
		/// <summary>The strip's ID.</summary>
		public const string TYPE = "MenuView";

		/// <summary>
		/// Creates the menu of the banking window.
		/// </summary>
		/// <param name="vCommands">The window's commands (may be null: the commands are then the menu's own)</param>
		/// <param name="aMainWindow">The banking window</param>
		public MenuView(CommandCollection vCommands, IMainWindow aMainWindow) : base(TYPE, vCommands, aMainWindow)
		{
			_Create();
		}

		private void _Create()
		{
			foreach (ViewID nViewID in TOOLBARVIEWS)
			{
				Add(_Get(ViewName.GetViewName(nViewID), () => new CommandView(m_aMainWindow, nViewID)));
			}
			AddDivider();
			foreach (ViewID nViewID in MOREVIEWS)
			{
				Add(_Get(ViewName.GetViewName(nViewID), () => new CommandView(m_aMainWindow, nViewID)));
			}
		}

		/// <summary>The views with a toolbar button.</summary>
		private static readonly ViewID[] TOOLBARVIEWS = { ViewID.Overview, ViewID.Accts, ViewID.Outbox, ViewID.Totals };

		/// <summary>The other views of the menu.</summary>
		private static readonly ViewID[] MOREVIEWS = { ViewID.Payees, ViewID.PayersView, ViewID.InvoicesView, ViewID.Mandates, ViewID.Categories, ViewID.ExchangeRates, ViewID.NavContacts_V0, ViewID.WelcomeView };

		/// <summary>
		/// The toolbar buttons: the main views.
		/// </summary>
		public CommandInfo[] GetToolBarCommands()
		{
			CommandInfo[] vCommands = new CommandInfo[TOOLBARVIEWS.Length];
			for (int i = 0; i < TOOLBARVIEWS.Length; i++)
			{
				vCommands[i] = Get(ViewName.GetViewName(TOOLBARVIEWS[i]));
			}
			return vCommands;
		}
	}
}
