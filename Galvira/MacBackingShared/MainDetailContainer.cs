/*
 * Hosts one main content view at a time and swaps it according to a ViewID flag value. SetMainView
 * tears down the current view, remembers the model, view type and argument, then tests the flags
 * in a fixed order and builds the first matching view. Most views wrap a model view from
 * ModelViewFactory; the search model view is kept across calls and only refreshed. The public
 * constructor subscribes to the window controller's reload event, which rebuilds the view from the
 * remembered arguments, and RemoveFromSuperview unsubscribes. Row selection and scrolling are
 * forwarded to the current view when it supports them.
 */
using System;

using CoreGraphics;

using AppKit;
using Foundation;
using ObjCRuntime;

using Galvira.AppBase;
using Galvira.FinModel;
using Galvira.Mac;
using Galvira.BankingForms;
using Galvira.BankingViews;

namespace Galvira.MacBackingShared
{
	public class MainDetailContainer : NSView, IScrollSelect
	{
		Model		m_aModel;
		NSView		m_aMainView;
		ViewID		m_eViewType;
		SearchView	m_aSearchView;
		Object		m_obj;

		/// <summary>
		/// Unlike the public constructor, this one does not subscribe to the reload event.
		/// </summary>
		internal MainDetailContainer(NativeHandle ptr) : base(ptr)
		{
			AutoresizesSubviews = true;
		}

		public MainDetailContainer()
		{
			AutoresizesSubviews = true;

			BankingMainWindowController.Shared.ReloadMainViewEvent += OnReload;
		}

		public override void RemoveFromSuperview()
		{
			base.RemoveFromSuperview();

			if (BankingMainWindowController.Shared != null)
			{
				BankingMainWindowController.Shared.ReloadMainViewEvent -= OnReload;
			}

			if (m_aSearchView != null)
			{
				m_aSearchView.Dispose();
			}
		}

		public NSView SetMainView(Model aModel, ViewID eViewType, Object obj = null)
		{
			RemoveViews();
			// Clearing the reference after RemoveViews has disposed it keeps SetView from removing
			// and disposing the same view a second time.
			m_aMainView = null;

			// These are stored before any view is built so that OnReload can replay the same call.
			m_eViewType = eViewType;
			m_aModel = aModel;
			m_obj = obj;

			AcctChoice aChoice = Galvira.FinModel.ModelSession.Singleton.SelectedAcctChoice;

			// Checks run in order and the first matching flag wins, so a value with several flags
			// set gets the earliest branch below. Plain NavAccounts_V0 shows the account tabs in
			// their default state; the list flags also choose a tab.
			if (( eViewType & (ViewID.NavigationLists_V0 | ViewID.NavListAccounts_V0) ) != 0 || ( eViewType & (ViewID.NavAccounts_V0) ) != 0)
			{
				AccountTabViewContainer aAccounts = new AccountTabViewContainer(Bounds);
				SetView(aAccounts);

				if (eViewType != ViewID.NavAccounts_V0)
				{
					aAccounts.ShowView(eViewType);	
				}
				return m_aMainView;
			}

			if ((eViewType & ViewID.NavPayees_V0) != 0)
			{
				ViewPayee aView = new ViewPayee(ModelViewFactory.CreateModelView<PayeesView>(eViewType, aChoice, m_aModel), Bounds);
				SetView(aView);
				return m_aMainView;
			}

			if ((eViewType & ViewID.NavPayers_V0) != 0)
			{
				ViewPayer aView = new ViewPayer(ModelViewFactory.CreateModelView<PayersView>(eViewType, aChoice, m_aModel), Bounds);
				SetView(aView);
				return m_aMainView;
			}

			if ((eViewType & ViewID.NavInvoices_V0) != 0)
			{
				ViewInvoice aView = new ViewInvoice(ModelViewFactory.CreateModelView<InvoicesView>(eViewType, aChoice, m_aModel), Bounds);
				SetView(aView);
				return m_aMainView;
			}

			if ((eViewType & ViewID.NavMandates_V0) != 0)
			{
				ViewMandates aView = new ViewMandates(ModelViewFactory.CreateModelView<MandatesView>(eViewType, aChoice, m_aModel), Bounds);
				SetView(aView);
				return m_aMainView;
			}

			if ((eViewType & ViewID.NavContacts_V0) != 0)
			{
				OnlineContactsView aOnlineContactsView = ModelViewFactory.CreateModelView<OnlineContactsView>(eViewType, aChoice, m_aModel);

				ViewContacts aView = new ViewContacts(aModel, Bounds, aOnlineContactsView);
				SetView(aView);
				return m_aMainView;
			}

			if ((eViewType & ViewID.NavOutbox_V0) != 0)
			{
				ViewOutbox aView = new ViewOutbox(ModelViewFactory.CreateModelView<OutboxView>(eViewType, aChoice, m_aModel), Bounds);
				SetView(aView);
				return m_aMainView;
			}
			if ((eViewType & ViewID.ListAccounts_V0) != 0)
			{
				ViewAccts aView = new ViewAccts(ModelViewFactory.CreateModelView<AcctsView>(eViewType, aChoice, m_aModel), Bounds);
				SetView(aView);
				return m_aMainView;
			}

			if ((eViewType & ViewID.NavExchangeRates_V0) != 0)
			{
				ViewExchangeRates aView = new ViewExchangeRates(ModelViewFactory.CreateModelView<ExchangeRatesView>(eViewType, aChoice, m_aModel), Bounds);
				SetView(aView);
				return m_aMainView;
			}

			if ((eViewType & ViewID.NavCategories_V0) != 0)
			{
				ViewCategories aView = new ViewCategories(ModelViewFactory.CreateModelView<CategoriesView>(eViewType, aChoice, m_aModel), Bounds);
				SetView(aView);
				return m_aMainView;
			}

			if ((eViewType & ViewID.NavCategoryTotals_V0) != 0)
			{
				ViewTotal aView = new ViewTotal(ModelViewFactory.CreateModelView<CategoryTotalsView>(eViewType, aChoice, m_aModel), Bounds);
				SetView(aView);
				return m_aMainView;
			}
			if ((eViewType & ViewID.Welcome_V0) != 0)
			{
				ViewWelcome aView = new ViewWelcome(Bounds);
				SetView(aView);
				return m_aMainView;
			}

			if ((eViewType & ViewID.Search_V0) != 0)
			{
				// Created once and reused, so later searches update the same model view instead of
				// building a new one.
				if (m_aSearchView == null)
				{
					m_aSearchView = ModelViewFactory.CreateModelView<SearchView>(eViewType, aChoice, m_aModel);
				}
				// Any non-string argument counts as an empty search.
				String sMatchSearch = m_obj as String;
				m_aSearchView.UpdateSearch(sMatchSearch ?? String.Empty, true);

				ViewSearch aView = new ViewSearch(m_aSearchView, Bounds);
				SetView(aView);
				return m_aMainView;
			}

			// With no matching flag the container stays empty and null is returned.
			RemoveViews();
			return m_aMainView;
		}

		public void RemoveViews()
		{
			// Each subview is removed, not only the main one.
			foreach(NSView v in this.Subviews)
			{
				WillRemoveSubview(v);
				v.RemoveFromSuperview();
			}

			// Views derived from ViewBase get their own cleanup through Remove before being
			// disposed.
			if (m_aMainView is ViewBase aViewMain)
			{
				aViewMain.Remove();
			}

			if (m_aMainView != null)
			{
				m_aMainView.Dispose();
			}
		}

		public NSView GetView()
		{
			return m_aMainView;
		}

		/// <summary>
		/// A null view is ignored and the current view is kept.
		/// </summary>
		void SetView(NSView aView)
		{
			if (aView == null)
			{
				return;
			}

			if (m_aMainView != null)
			{
				RemoveViews();
			}

			m_aMainView = aView;
			AddSubview(aView);
		}


		/// <summary>
		/// Does nothing when the current view does not implement IScrollSelect.
		/// </summary>
		public void SelectRows(object[] vObject)
		{
			if (!(m_aMainView is IScrollSelect selectView))
			{
				return;
			}

			selectView.SelectRows(vObject);
		}

		public void ScrollToRow(object aObject)
		{
			if (!(m_aMainView is IScrollSelect selectView))
			{
				return;
			}

			selectView.ScrollToRow(aObject);
		}

		/// <summary>
		/// Rebuilds the whole content view, so selection and scroll position inside the old view
		/// are not carried over.
		/// </summary>
		void OnReload(object sender, EventArgs e)
		{
			SetMainView(m_aModel, m_eViewType, m_obj);
		}
	}
}
