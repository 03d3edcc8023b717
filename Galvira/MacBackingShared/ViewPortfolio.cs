/*
 * Shows portfolio holdings in a table with a status area and an optional line chart. With no table
 * or no selected rows the chart covers the view's selected accounts; otherwise it covers the
 * selected portfolio items. ViewSettings.PortfolioChartEnabled decides HasChart and the toggle
 * state. Each refresh, selection change or toggle rebuilds the chart and relabels the history-days
 * menu button.
 */
using System;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.Forms;
using Galvira.FinModel;
using Galvira.Charting;
using Foundation;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public class ViewPortfolio : ViewBase
	{
		private BankingCharts m_aBankingChartsFactory;
		private NSButton m_aChartHistoryDaysMenuButton;
		private NSButton m_aChartShowButton;

		public ViewPortfolio(AcctPortfView aAcctPortfView, CGRect aFrame) :
			base(aFrame, ViewID.Portfolio, aAcctPortfView)
		{
			// Keeps the base class from disposing the AcctPortfView when this view is removed.
			DenyDisposeModelObjectView = true;
			AddModelTableView(new ModelPortfolioTableSource(aAcctPortfView));
			AddToolBar();

			// Status is set once here; OnRefresh updates it later.
			_UpdateStatus();

			// Charts
			m_aBankingChartsFactory = new BankingCharts();
			// The factory must exist before the first chart render, because _GetChartRender uses
			// it.
			AddChart(_GetChartRender());
		}

		protected override void OnAddToolBar(ShinyToolbar aToolBar)
		{
			AddPrintButton(aToolBar);
			// Sync Button
			AddSyncButton(aToolBar);
			// Charts
			CommandStrip aCommandStrip = AcctPortfView.GetHistoryDaysMenu(BankingFormHost);
			// The returned button is kept so _UpdateChartHistoryDaysMenuButton can relabel it.
			m_aChartHistoryDaysMenuButton = AddRightCommandButton(aCommandStrip);

			m_aChartShowButton = aToolBar.AddRightToggleImageButton(Txt.Get("ViewPortfolio_Charts"), 
				FinModelImages.GetToolTemplate(FormIconsSourceCollection.Singleton, "ToolChart"), ViewSettings.PortfolioChartEnabled, ShowChartButton_Click);

			// Labels the menu button with the current day count right after it is created.
			_UpdateChartHistoryDaysMenuButton();

			AddContextButton(aToolBar);
		}

		public AcctPortfView AcctPortfView
		{
			get { return (AcctPortfView)ModelObjectView; }
		}

		public override bool HasChart
		{
			get { return ViewSettings.PortfolioChartEnabled; }
		}

		protected override void OnRefresh()
		{
			base.OnRefresh();
			_UpdateStatus();
			// The chart is rebuilt after the status text on each refresh.
			_RefreshChart();
		}

		protected override void OnSelectionChange()
		{
			base.OnSelectionChange();
			// A new selection changes which items the chart covers.
			_RefreshChart();
		}

		private void _UpdateStatus()
		{
			string sTotalRevenue = AcctPortfView.TotalSuccessString;
			string sTotalRevenueLabel = AcctPortfView.TotalSuccessLabel;
			// Zero counts as a plus amount, because the test is TotalRevenueValue >= 0.
			NSColor aTotalRevenueColor = (AcctPortfView.TotalRevenueValue >= 0) ?
	            AppTheme.Get().ShinyColorTextPlusAmount : AppTheme.Get().ShinyColorTextMinusAmount;
			SetSecondaryStatusText(sTotalRevenueLabel, AppTheme.Get().ShinyColorTextPrimary, sTotalRevenue, aTotalRevenueColor);
			string sText = AcctPortfView.StatusValueDisplayString;
			string sLabel = AcctPortfView.StatusLabel;
			NSColor aColor = AppTheme.Get().ShinyColorTextPrimary;
			SetPrimaryStatusText(sLabel, sText, aColor);
		}

		private void ShowChartButton_Click(object sender, EventArgs e)
		{
			// Flips the stored setting, which HasChart then reports.
			ViewSettings.PortfolioChartEnabled = !ViewSettings.PortfolioChartEnabled;
			_RefreshChart();
			_UpdateChartHistoryDaysMenuButton();
		}

		private void _RefreshChart()
		{
			ChartLineRenderer aChartRenderer = _GetChartRender();
			SetChart(aChartRenderer);
			_UpdateChartHistoryDaysMenuButton();
			// Forces the toggle to match the setting, whatever path led here.
			ToolBar.SetToggleButtonState(m_aChartShowButton, ViewSettings.PortfolioChartEnabled, false);
		}

		private void _UpdateChartHistoryDaysMenuButton()
		{
			// The day count is formatted into a localized label.
			string sHistoryDaysText = Txt.Format("ViewPortfolio_PortfolioChartHistoryDays", ViewSettings.PortfolioChartHistoryDays);
			NSMenu aMenu = m_aChartHistoryDaysMenuButton.Menu;
			aMenu.Title = sHistoryDaysText;
			// A truncating-tail style cuts long labels with an ellipsis instead of wrapping them.
			NSMutableParagraphStyle aParagraphStyle = new NSMutableParagraphStyle();
            aParagraphStyle.SetParagraphStyle(NSParagraphStyle.Default);
			aParagraphStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;
            NSDictionary aMenuFontAttributes = NSDictionary.FromObjectsAndKeys(new NSObject[] { aParagraphStyle }, new NSObject[] { NSStringAttributeKey.ParagraphStyle });
            // A null label is replaced by an empty string before it becomes an attributed string.
            NSAttributedString aAttrString = new NSAttributedString(sHistoryDaysText ?? string.Empty, aMenuFontAttributes);
			// The first menu item, the button and the menu title all get the same text, so the
			// menu must have at least one item.
			aMenu.ItemAt(0).Title = sHistoryDaysText;
			aMenu.ItemAt(0).AttributedTitle = aAttrString;
			m_aChartHistoryDaysMenuButton.Title = sHistoryDaysText;
			m_aChartHistoryDaysMenuButton.AttributedTitle = aAttrString;
			m_aChartHistoryDaysMenuButton.Menu = aMenu;
		}

		private ChartLineRenderer _GetChartRender()
		{
			Chart aChart;
			// With no table or no selected rows, the chart covers AcctPortfView.SelectedAccts. For
			// example, selecting two rows charts only those two items.
			if ((TableView == null) || (TableView.SelectedRowCount < 1))
	        {
				aChart = m_aBankingChartsFactory.CreatePortfolioChart(AcctPortfView.SelectedAccts, AcctPortfView.CurrencyCode);
            }
			else
			{
				AcctPortfItem[] aAcctPortfItemArray = TableView.GetSelectedModelObjects().ToTypedArray<AcctPortfItem>();
				aChart = m_aBankingChartsFactory.CreatePortfolioChart(aAcctPortfItemArray, AcctPortfView.CurrencyCode);
			}

			// No chart gives a null renderer, which callers pass on to SetChart or AddChart.
			if (aChart == null)
			{
				return null;
			}

			return new ChartLineRenderer(aChart);
		}
	}
}
