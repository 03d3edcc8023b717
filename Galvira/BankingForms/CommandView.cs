using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Shows a view in the banking window's detail area. Its ID is the view's name (<see cref="ViewName.GetViewName"/>,
	/// "View…"), which the window's toolbar uses to mark the shown view.
	/// </summary>
	public class CommandView : CommandMain
	{
		private readonly IMainWindow m_aMainWindow;
		private readonly ViewID m_nViewID;
		private readonly string m_sIDPrefix;

		/// <summary>
		/// Creates the command of a view.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		/// <param name="nViewID">The view</param>
		public CommandView(IMainWindow aMainWindow, ViewID nViewID) : base(ViewName.GetViewName(nViewID), aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			m_nViewID = nViewID;
			Name = ViewName.GetViewDisplayName(nViewID);
			Description = Name;
			IconName = "View" + nViewID.ToString();
			SetEnabled(true);
		}

		/// <summary>
		/// Creates a command that shows a view under an ID and name of its own, then runs the view's "new" command
		/// (e.g. "new payment" opening the payments and the new payment's form of the selected account).
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		/// <param name="nViewID">The view</param>
		/// <param name="sIDPrefix">Put before the view's name to make the ID; with "_Name" it is the text key of the name</param>
		public CommandView(IMainWindow aMainWindow, ViewID nViewID, string sIDPrefix) : base(sIDPrefix + ViewName.GetViewName(nViewID), aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			m_nViewID = nViewID;
			m_sIDPrefix = sIDPrefix;
			Name = Txt.Get(sIDPrefix + "_Name");
			Description = Name;
			SetEnabled(true);
		}

		/// <summary>The view.</summary>
		public ViewID ViewID
		{
			get { return m_nViewID; }
		}

		/// <summary>
		/// Shows the view (and runs its "new" command, see the constructor with an ID prefix).
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.CommandNavigate(m_nViewID);
			if (m_sIDPrefix != null)
			{
				ModelSession aSession = ModelSession.Singleton;
				using (IModelObjectView aView = m_nViewID == ViewID.Payments
					? ModelViewFactory.CreateModelView<AcctPaymtsView>(m_nViewID, aSession.SelectedAcctChoice, aSession.Model)
					: ModelViewFactory.CreateModelView<AcctStosView>(m_nViewID, aSession.SelectedAcctChoice, aSession.Model))
				{
					(aView.GetNewButton(m_aMainWindow) as Command)?.Execute(null);
				}
			}
		}
	}
}
