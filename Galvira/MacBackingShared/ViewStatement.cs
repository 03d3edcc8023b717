/*
 * Shows an account statement as a model table, with an optional balance chart and a pull-down menu
 * for choosing saved or preset filters. The view subscribes to the model's filter collection.
 * Whenever that collection changes, or the filter panel opens or closes, the pull-down menu is
 * rebuilt and its title is set to the active filter's name. Choosing a menu item finds the filter
 * by the OID stored in the item's Tag, assigns a clone of it to the statement view and opens the
 * filter panel. The chart toggle flips a global setting, then rebuilds the chart renderer and
 * syncs the toggle button.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;

using Galvira.Mac;
using Galvira.Cloud;
using Galvira.Sepa;
using Galvira.Charting.Mac;
using Galvira.Forms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.AppBase;
using Galvira.AppBase.Mac;
using Galvira.Charting;

using Galvira.BankingForms;

namespace Galvira.MacBackingShared
{
	public class ViewStatement : ViewBase, IScrollSelect
	{

		public ViewStatement(AcctStmtView aAcctStmtView, CGRect aFrame)
			: base(aFrame, ViewID.Statement, aAcctStmtView)
		{
			m_vFilters = aAcctStmtView.Model.Filters;
			// This subscription is removed in OnRemove. Without that, the filter collection would
			// keep calling into a view that has been removed.
			m_vFilters.Changed += this.Filters_Changed;

			this.DenyDisposeModelObjectView = true;

			this.AddModelTableView(new ModelStatementTableSource(aAcctStmtView));
			this.AddToolBar();
			this.RefreshTotalAmount();
			// _FilterRefresh uses m_aFilterMenuMenu, which exists only after GetFilterMenu has run
			// while the toolbar is built, so this call must stay after AddToolBar.
			this._FilterRefresh();

			this.m_aBankingChartsFactory = new BankingCharts();
			// The chart factory must be created before _GetChartRender, which dereferences it.
			this.AddChart(this._GetChartRender());

		}

		public override void Layout()
		{
			base.Layout();

			if (this.ScrollModelTableView != null)
			{
				// The table frame is recomputed on every layout pass, so it follows size changes
				// and changes to whether the chart is shown.
				this.ScrollModelTableView.Frame = RectForTable();
			}
		}

		override protected void OnRemove()
		{
			base.OnRemove();

			if (this.m_aSendAndReceiveCommand != null)
			{
				this.m_aSendAndReceiveCommand.Dispose();
				this.m_aSendAndReceiveCommand = null;
			}

			if (m_vFilters != null)
			{
				m_vFilters.Changed -= this.Filters_Changed;
			}
		}

		private AcctStmtView AcctStmtView
		{
			get { return (AcctStmtView)this.ModelObjectView; }
		}

		public override bool HasChart
		{
			get
			{
				return Galvira.FinModel.ViewSettings.BalanceChartEnabled;
			}
		}

		override protected void OnAddToolBar(ShinyToolbar aToolBar)
		{
			this.AddPrintButton(aToolBar);
			this.AddSyncButton(aToolBar);
			this.AddCheckAll(aToolBar);
			this.AddExpandAll(aToolBar);
			this.AddSearchBox(aToolBar);

			// Because the popup pulls down, AppKit shows the menu's first item as the button
			// title; _FilterRefresh relies on this through m_aTopMenuItem.
			this.m_aFilterSelector = aToolBar.CreatePopupButton(GetFilterMenu(), Txt.Get("ViewStatement_FilterChoose"), null as NSImage);
			this.m_aFilterSelector.PullsDown = true;
			this.m_aFilterSelector.SetFrameSize(new CGSize(140, (this.m_aFilterSelector.Frame.Height)));
			aToolBar.AddLeftToolBarItem(this.m_aFilterSelector);

			AddRightFilterButton(aToolBar);

			this.m_aChartShowButton = aToolBar.AddRightToggleImageButton(Txt.Get("ViewStatement_Charts"), FinModelImages.GetToolTemplate(FormIconsSourceCollection.Singleton, "ToolChart"),
				Galvira.FinModel.ViewSettings.BalanceChartEnabled,
				this.ShowChartButton_Click);

			_FilterRefresh();
			this.AddContextButton(aToolBar);
		}

		override protected void OnRefresh()
		{
			base.OnRefresh();
			_RefreshChart();
			this.RefreshTotalAmount();
		}

		private NSMenu GetFilterMenu()
		{
			// Only the empty menu and the create and disable items are built here.
			// _UpdateFilterMenu fills the menu and is rerun each time the filters change.
			m_aFilterMenuMenu = new NSMenu();
			m_aFilterDisableMenuItem = new NSMenuItem();
			m_aFilterDisableMenuItem.Title = Txt.Get("ViewStatement_FilterDisableMenuItem");
			m_aFilterCreateMenuItem = new NSMenuItem();
			m_aFilterCreateMenuItem.Title = Txt.Get("ViewStatement_FilterCreateMenuItem");
			
			m_aFilterDisableMenuItem.Activated += this.FilterMenuDisable_Click;
			m_aFilterCreateMenuItem.Activated += this.FilterMenuCreate_Click;

			return m_aFilterMenuMenu;
		}

		public void RefreshTotalAmount()
		{
			// A null label or value becomes an empty string before it reaches the status text
			// setter.
			string aBalanceLabel = AcctStmtView.StatusLabel ?? string.Empty;
			string aBalanceValue = AcctStmtView.StatusValueDisplayString ?? string.Empty;
			NSColor aBalanceValueColor = BankingTheme.GetBalanceColor(AcctStmtView.StatusValue, false);
			this.SetPrimaryStatusText(aBalanceLabel, aBalanceValue, aBalanceValueColor);

			string aOpeningLabel = AcctStmtView.OpeningBalanceLabel ?? string.Empty;
			string aOpeningValue = AcctStmtView.OpeningBalanceValueDisplayString ?? string.Empty;
			NSColor aOpeningValueColor = BankingTheme.GetBalanceColor(AcctStmtView.OpeningBalanceValue, false);
			// The opening balance label always uses the theme's primary text colour. Only the
			// value's colour depends on the amount.
			this.SetSecondaryStatusText(aOpeningLabel, AppTheme.Singleton.ShinyColorTextPrimary,aOpeningValue, aOpeningValueColor);
		}

		public void SelectRows(object[] aObject)
		{
			this.ScrollModelTableView.ModelTableView.SelectRowsForObjects(aObject, false);
		}

		public void ScrollToRow(object aObject)
		{
			this.ScrollModelTableView.ModelTableView.ScrollToRowForObject(aObject);
		}

		private void FilterMenuDisable_Click(object sender, EventArgs args)
		{
			CloseFilterPanel();
		}

		private void FilterMenuCreate_Click(object sender, EventArgs args)
		{
			// Creating a filter builds a new AcctStmtFilter for the current model, makes it the
			// active filter, and opens the panel with false. Preset selections pass true instead.
			AcctStmtFilter aFilter = new AcctStmtFilter(ModelObjectView.Model);

			AcctStmtView.Filter = aFilter;
			OpenFilterPanel(false);
		}

		private void Filters_Changed(object sender, EventArgs e)
		{
			_FilterRefresh();
		}

		private void _FilterRefresh()
		{
			// The menu is rebuilt first because that rebuild creates the m_aTopMenuItem whose
			// title is set below.
			_UpdateFilterMenu();

			string aText = Txt.Get("ViewStatement_FilterChoose");

			if (AcctStmtView.Filter != null)
			{
				aText = AcctStmtView.Filter.FilterName;
			}

			NSMutableParagraphStyle aPgraph = new NSMutableParagraphStyle();
			aPgraph.SetParagraphStyle(NSParagraphStyle.Default);
			// Clipping stops a long filter name from wrapping inside the fixed 140-point popup.
			aPgraph.LineBreakMode = NSLineBreakMode.Clipping;
			
			var aKeys = new NSObject[] { NSStringAttributeKey.ParagraphStyle };
			var aVals = new NSObject[] { aPgraph };
			NSDictionary aDict = NSDictionary.FromObjectsAndKeys(aVals, aKeys);
			NSAttributedString aAttribString = new NSAttributedString(aText ?? string.Empty, aDict);
			m_aTopMenuItem.AttributedTitle = aAttribString;
		}

		public override void OnFilterPanelClosed()
		{
			base.OnFilterPanelClosed();
			this._FilterRefresh();
		}

		public override void OnFilterPanelOpened()
		{
			base.OnFilterPanelOpened();
			this._FilterRefresh();
		}

		private void FilterMenuItem_Click(object sender, EventArgs args)
		{
			// The Tag holds the filter's OID, written as an nint in _UpdateFilterMenu and cast
			// back to int here.
			int aOid = (int)(sender as NSMenuItem).Tag;

			// Saved filters and preset filters are searched in turn, and each match assigns a
			// clone of that filter and opens the filter panel.
			foreach (AcctStmtFilter aFilter in m_vFilters)
			{
				if (aFilter.OID == aOid)
				{
					AcctStmtView.Filter = aFilter.Clone();
					OpenFilterPanel();
					this._FilterRefresh();
				}
			}

			foreach (AcctStmtFilter aFilter in m_vFilters.PresetFilters)
			{
				if (aFilter.OID == aOid)
				{
					AcctStmtView.Filter = aFilter.Clone();
					OpenFilterPanel(true);
					this._FilterRefresh();
				}
			}
		}

		private void _UpdateFilterMenu()
		{
			// The whole menu is rebuilt each time: the title item, then a separator and the saved
			// filters if there are any, then the presets between separators, then the create and
			// disable items.
			m_aFilterMenuMenu.RemoveAllItems();
			m_aFilterMenuMenu.AddItem(m_aTopMenuItem = new NSMenuItem(Txt.Get("ViewStatement_FilterChoose")));

			if (m_vFilters != null && m_vFilters.Count > 0)
			{
				m_aFilterMenuMenu.AddItem(NSMenuItem.SeparatorItem);

				foreach (AcctStmtFilter aFilter in m_vFilters)
				{
					NSMenuItem aMenuItem = new NSMenuItem();
					aMenuItem.Title = aFilter.FilterName;
					aMenuItem.Tag = (nint)aFilter.OID;
					aMenuItem.Activated += this.FilterMenuItem_Click;
					m_aFilterMenuMenu.AddItem(aMenuItem);
				}
			}

			if (m_vFilters != null)
			{
				var aPresetFilters = m_vFilters.PresetFilters;
				if (aPresetFilters != null && aPresetFilters.Length > 0)
				{
					m_aFilterMenuMenu.AddItem(NSMenuItem.SeparatorItem);

					foreach (AcctStmtFilter aFilter in aPresetFilters)
					{
						var aMenuItem = new NSMenuItem();
						aMenuItem.Title = aFilter.FilterName;
						aMenuItem.Tag = (nint)aFilter.OID;
						aMenuItem.Activated += this.FilterMenuItem_Click;
						m_aFilterMenuMenu.AddItem(aMenuItem);
					}

					m_aFilterMenuMenu.AddItem(NSMenuItem.SeparatorItem);
				}
			}
			m_aFilterMenuMenu.AddItem(m_aFilterCreateMenuItem);	// the two items were built but never added
			m_aFilterMenuMenu.AddItem(m_aFilterDisableMenuItem);

		}

		private void _RefreshChart()
		{
			// A fresh renderer is built each refresh. It is null when the factory returns no
			// chart.
			ChartLineRenderer aRender = _GetChartRender();
			this.SetChart(aRender);

			// The toggle button is synced with the global setting, so it matches after the view is
			// refreshed or the button is clicked.
			ToolBar.SetToggleButtonState(this.m_aChartShowButton, Galvira.FinModel.ViewSettings.BalanceChartEnabled, false);
		}

		private ChartLineRenderer _GetChartRender()
		{
			var aChart = this.m_aBankingChartsFactory.CreateBalanceChart(this.AcctStmtView);
			if (aChart == null)
				return null;

			return new ChartLineRenderer(aChart);
		}

		private void ShowChartButton_Click(object sender, EventArgs e)
		{
			// This flips a global setting that HasChart also reads, so the choice is shared by
			// every statement view.
			Galvira.FinModel.ViewSettings.BalanceChartEnabled = !Galvira.FinModel.ViewSettings.BalanceChartEnabled;
			this._RefreshChart();
		}

		private AcctStmtFilters m_vFilters;

		private NSMenuItem m_aTopMenuItem;
		private NSMenu m_aFilterMenuMenu;
		private NSPopUpButton m_aFilterSelector;
		private NSMenuItem m_aFilterDisableMenuItem;
		private NSMenuItem m_aFilterCreateMenuItem;
		private Command m_aSendAndReceiveCommand;
		private BankingCharts m_aBankingChartsFactory;
		private NSButton m_aChartShowButton;
	}
}
