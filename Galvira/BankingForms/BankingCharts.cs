using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingViews;
using Galvira.Charting;
using Galvira.FinModel;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Makes the banking charts from the model: the balance of a statement over time, the value of a portfolio over the
	/// chart's history days, and the income and expenses of the months around the category totals' period.
	/// </summary>
	public class BankingCharts
	{
		/// <summary>The months shown in the category totals' bar charts.</summary>
		public const int TOTALSMONTHS = 6;


		/// <summary>Creates the chart factory.</summary>
		public BankingCharts()
		{
		}


		/// <summary>
		/// The balance chart of a statement: one series, the balance after each day's entries (starting at the opening balance);
		/// null when the view shows no account.
		/// </summary>
		public Chart CreateBalanceChart(AcctStmtView aView)
		{
			// A missing view or one with no accounts gives no chart, not an empty one.
			if (aView == null || aView.ChosenAccts.Length == 0)
			{
				return null;
			}
			// The chart takes the first account's currency, even when the view shows several
			// accounts.
			Chart aChart = new Chart(aView.StatusLabel, aView.ChosenAccts[0].CurrencyCode);
			ChartSeries aSeries = aChart.AddSeries(aView.StatusLabel);
			// The entries of all chosen accounts are merged and sorted by date, so the running
			// balance adds up in time order. OrderBy is stable, so entries of the same day keep
			// their account order.
			AcctStmtEntry[] vEntries = aView.ChosenAccts.SelectMany(a => a.Entries).OrderBy(e => e.Date).ToArray();
			decimal dBalance = aView.OpeningBalanceValue;
			if (vEntries.Length > 0)
			{
				// A point on the day before the first entry carries the opening balance, so the
				// first entry shows as a step. For example, an opening balance of 100 and +20 on 5
				// March give points of 100 on 4 March and 120 on 5 March.
				aSeries.AddPoint(vEntries[0].Date.Date.AddDays(-1), dBalance);
			}
			foreach (AcctStmtEntry aEntry in vEntries)
			{
				dBalance += aEntry.Amount;
				// Several entries on one day give several points on the same date; the last of
				// them holds that day's closing balance.
				aSeries.AddPoint(aEntry.Date.Date, dBalance);
			}
			// The line is drawn on to today. With no entries the series is a single point today at
			// the opening balance.
			if (vEntries.Length == 0 || vEntries[vEntries.Length - 1].Date.Date < DateTime.Today)
			{
				aSeries.AddPoint(DateTime.Today, dBalance);
			}
			return aChart;
		}


		/// <summary>The portfolio chart of accounts: their positions' total value over the history days; null when they hold none.</summary>
		public Chart CreatePortfolioChart(Acct[] vAccts, string sCurrencyCode)
		{
			if (vAccts == null)
			{
				return null;
			}
			AcctPortfItem[] vItems = vAccts.SelectMany(a => a.m_vPortfItems).ToArray();
			if (vItems.Length == 0)
			{
				return null;
			}
			Chart aChart = new Chart(Txt.Get("BankingCharts_Portfolio"), sCurrencyCode);
			_AddValueSeries(aChart, Txt.Get("BankingCharts_Portfolio"), vItems, vAccts.SelectMany(a => a.m_vPortfTxns).ToArray(), sCurrencyCode);
			return aChart;
		}


		/// <summary>The portfolio chart of positions: a series per position, its value over the history days; null when none is given.</summary>
		public Chart CreatePortfolioChart(AcctPortfItem[] vItems, string sCurrencyCode)
		{
			if (vItems == null || vItems.Length == 0)
			{
				return null;
			}
			Chart aChart = new Chart(Txt.Get("BankingCharts_Portfolio"), sCurrencyCode);
			foreach (AcctPortfItem aItem in vItems)
			{
				// A position without an account has no transactions, so its line stays flat at
				// today's value.
				AcctPortfTxn[] vTxns = (aItem.Acct == null) ? new AcctPortfTxn[0] : aItem.Acct.m_vPortfTxns.Where(t => _SamePosition(t, aItem)).ToArray();
				_AddValueSeries(aChart, aItem.Name, new AcctPortfItem[] { aItem }, vTxns, sCurrencyCode);
			}
			return aChart;
		}


		/// <summary>
		/// The bar charts of the category totals: one per month of the <see cref="TOTALSMONTHS"/> months up to the period's last month,
		/// each with the income and the expenses of the view's accounts (the selected category's only, when a category row is selected);
		/// <paramref name="aYAxisChart"/> gets the scale of all bars.
		/// </summary>
		public BankingChartsBarChart[] CreateSegmentedCategoryTotalsCharts(ref Chart aYAxisChart, CategoryTotalsView aView)
		{
			if (aView == null)
			{
				aYAxisChart = null;
				return new BankingChartsBarChart[0];
			}
			string sCurrency = aView.ChosenCurrencyCode;
			string sCategory = aView.SelectedItem?.Category?.FullName;
			// The selected category matches itself and its subcategories through the "name:"
			// prefix. For example, "Car" matches "Car:Fuel" but not "Carpet". With no selection
			// every entry counts.
			AcctStmtEntry[] vEntries = aView.ChosenAccts.SelectMany(a => a.Entries)
				.Where(e => sCategory == null || e.UserCategory == sCategory || (e.UserCategory != null && e.UserCategory.StartsWith(sCategory + ":", StringComparison.Ordinal)))
				.ToArray();
			DateTime tEnd = aView.CurrentSelection.EndDate;
			DateTime tLastMonth = new DateTime(tEnd.Year, tEnd.Month, 1);
			List<BankingChartsBarChart> vBars = new List<BankingChartsBarChart>();
			aYAxisChart = new Chart(aView.ChartHeaderText, sCurrency);
			ChartSeries aScale = aYAxisChart.AddSeries(aView.StatusLabel);
			// The loop counts down so the bars run from oldest to newest. For example, an end date
			// of 15 June gives January to June.
			for (int i = TOTALSMONTHS - 1; i >= 0; i--)
			{
				DateTime tStart = tLastMonth.AddMonths(-i);
				// This is the month's last day. Entries are compared by date only, so an entry at
				// any time on that day still counts.
				DateTime tMonthEnd = tStart.AddMonths(1).AddDays(-1);
				AcctStmtEntry[] vMonth = vEntries.Where(e => e.Date.Date >= tStart && e.Date.Date <= tMonthEnd).ToArray();
				decimal dIncome = vMonth.Where(e => e.Amount > 0).Sum(e => e.Amount);
				// Expenses are negated so that both bars have a positive height.
				decimal dExpense = -vMonth.Where(e => e.Amount < 0).Sum(e => e.Amount);
				Chart aChart = new Chart(tStart.ToString("Y", CultureInfo.CurrentCulture), sCurrency);
				aChart.AddSeries(Txt.Get("CategoryTotalsView_Income")).AddPoint(tStart, dIncome);
				aChart.AddSeries(Txt.Get("CategoryTotalsView_Expense")).AddPoint(tStart, dExpense);
				// The scale series gets the taller bar of each month, so the shared axis fits
				// every bar.
				aScale.AddPoint(tStart, Math.Max(dIncome, dExpense));
				vBars.Add(new BankingChartsBarChart
				{
					Chart = aChart,
					StartDate = tStart,
					EndDate = tMonthEnd,
					LabelPrimary = tStart.ToString("MMM", CultureInfo.CurrentCulture),
					LabelSecondary = tStart.Year.ToString(CultureInfo.CurrentCulture),
					ToolTip = Txt.Format("BankingCharts_MonthToolTip", tStart.ToString("Y", CultureInfo.CurrentCulture), ModelAmount.FormatBalance(dIncome, sCurrency), ModelAmount.FormatBalance(dExpense, sCurrency)),
				});
			}
			return vBars.ToArray();
		}


		/// <summary>A series of positions' value over the history days: today's value, and the value before each purchase or sale
		/// (the holdings then, at today's prices).</summary>
		private static void _AddValueSeries(Chart aChart, string sName, AcctPortfItem[] vItems, AcctPortfTxn[] vTxns, string sCurrency)
		{
			// The history reaches back at least one day, even when the setting is zero or
			// negative.
			DateTime tFirst = DateTime.Today.AddDays(-Math.Max(1, ViewSettings.PortfolioChartHistoryDays));
			ChartSeries aSeries = aChart.AddSeries(sName);
			// Only transaction days after the first point and no later than today get a point of
			// their own.
			DateTime[] vDays = vTxns.Select(t => t.Date.Date).Where(d => d > tFirst && d <= DateTime.Today).Distinct().OrderBy(d => d).ToArray();
			aSeries.AddPoint(tFirst, _ValueAt(vItems, vTxns, tFirst, sCurrency));
			foreach (DateTime tDay in vDays)
			{
				aSeries.AddPoint(tDay, _ValueAt(vItems, vTxns, tDay, sCurrency));
			}
			// Today's value counts no later transactions, so it is simply the current quantity
			// times the price.
			aSeries.AddPoint(DateTime.Today, _ValueAt(vItems, new AcctPortfTxn[0], DateTime.Today, sCurrency));
		}


		/// <summary>The positions' value on a day in the chart's currency (at the model's exchange rates, unconverted where none is known).</summary>
		private static decimal _ValueAt(AcctPortfItem[] vItems, AcctPortfTxn[] vTxns, DateTime tDay, string sCurrency)
		{
			decimal dValue = 0;
			foreach (AcctPortfItem aItem in vItems)
			{
				// Holdings on a day are the current quantity minus the transactions booked after
				// it. For example, 10 held now with 4 bought later gives 6.
				decimal dLater = vTxns.Where(t => _SamePosition(t, aItem) && t.Date.Date > tDay).Sum(t => t.Quantity);
				// Holdings never go below zero, and every day is valued at the current price.
				decimal dItem = Math.Max(0, aItem.Quantity - dLater) * aItem.Price;
				// A position without a currency counts as the chart's currency. When no rate is
				// known, the amount is added unconverted.
				dValue += ExchangeRate.Convert(aItem.Model, dItem, aItem.Currency ?? sCurrency, sCurrency) ?? dItem;
			}
			return Math.Round(dValue, 2);
		}


		private static bool _SamePosition(AcctPortfTxn aTxn, AcctPortfItem aItem)
		{
			// A transaction matches a position by account plus ISIN, or by account plus name when
			// the position has no ISIN.
			return aTxn.Acct == aItem.Acct && (!String.IsNullOrEmpty(aItem.ISIN) ? aTxn.ISIN == aItem.ISIN : aTxn.Name == aItem.Name);
		}
	}
}
