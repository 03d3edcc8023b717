/*
 * Shows search results with a header carrying the search view's badge text, a results table, and
 * print and context toolbar buttons. The primary status line shows the search total and is
 * refreshed on each OnRefresh.
 */
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Collections;
using Galvira.BankingForms;
using Galvira.Forms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public class ViewSearch : ViewBase
	{
		private const float PADDING = 8;
		private BaseModelTableSource m_aSearchResultSource;
		private SearchView m_aSearchView;

		public ViewSearch(SearchView aSearchView, CGRect aFrame) :
			base(aFrame, ViewID.SearchResults, aSearchView)
		{
			// Stored for RefreshTotalAmount, which runs in the constructor and on every refresh.
			m_aSearchView = aSearchView;
			DenyDisposeModelObjectView = true;
			AddHeaderView(ViewID.SearchResults, aSearchView.BadgeText);
			m_aSearchResultSource = new ModelSearchResultsSource(aSearchView);
			AddModelTableView(m_aSearchResultSource);
			AddToolBar();

			RefreshTotalAmount();
		}
		
		protected override void OnRefresh()
		{
			base.OnRefresh();
			RefreshTotalAmount();
		}

		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			AddContextButton(aToolBar);
		}

		private void RefreshTotalAmount()
		{
			// The color comes from SearchAmount, while the text shown is StatusValueDisplayString.
			NSColor aTextColor = BankingTheme.GetBalanceColor(m_aSearchView.SearchAmount);
			SetPrimaryStatusText(m_aSearchView.StatusLabel, m_aSearchView.StatusValueDisplayString, aTextColor);
		}
	}
}
