using System;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	/// <summary>Shows a view of the banking window in its detail area (the account tabs, a list, the welcome view, the search results).</summary>
	public class Navigator
	{
		private Model m_aModel;
		private MainDetailContainer m_aMainDetailContainer;
		private ViewID m_nCurrentView = ViewID.None;

		/// <summary>Creates the navigator of a detail area.</summary>
		public Navigator(Model aModel, MainDetailContainer aMainDetailContainer)
		{
			m_aModel = aModel;
			m_aMainDetailContainer = aMainDetailContainer;
		}

		/// <summary>The view shown last.</summary>
		public ViewID CurrentView
		{
			get { return m_nCurrentView; }
		}

		/// <summary>Shows the welcome view when the wallet has no accounts yet, else the selected accounts' tabs.</summary>
		public void NavigateDefault()
		{
			// With no accounts, the welcome view takes the place of the account tabs.
			NavigateTo(m_aModel.Accts.Count == 0 ? ViewID.Welcome_V0 : ViewID.NavAccounts_V0);
		}

		/// <summary>Shows a view (an account tab shows the tab bar of the selected accounts on that tab).</summary>
		public void NavigateTo(ViewID nViewID)
		{
			m_nCurrentView = nViewID;
			m_aMainDetailContainer.SetMainView(m_aModel, nViewID);
		}

		/// <summary>Shows the entries that match the search text (the default view when the text is empty).</summary>
		public void NavigateToSearch(string sSearch)
		{
			// Empty or whitespace-only text leaves search and goes to the default view, so
			// clearing the field restores the normal view.
			if (String.IsNullOrWhiteSpace(sSearch))
			{
				NavigateDefault();
				return;
			}
			// CurrentView becomes Search_V0. The search text itself is passed only to the
			// container.
			m_nCurrentView = ViewID.Search_V0;
			m_aMainDetailContainer.SetMainView(m_aModel, ViewID.Search_V0, sSearch);
		}

		/// <summary>Removes the shown view (the window closes).</summary>
		public void RemoveView()
		{
			m_aMainDetailContainer.RemoveViews();
			// Reset after the views are removed, so CurrentView reports None.
			m_nCurrentView = ViewID.None;
		}
	}
}
