using Galvira.BankingViews;
using Galvira.Charting;
using Galvira.FinModel;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Makes the banking charts from the model (balance, portfolio, category totals). The charts come with the
	/// account and list views issues: until then there is no chart to show (null / none).
	/// </summary>
	public class BankingCharts
	{
		/// <summary>Creates the chart factory.</summary>
		public BankingCharts()
		{
		}

		/// <summary>The balance chart of a statement (none yet).</summary>
		public Chart CreateBalanceChart(AcctStmtView aView)
		{
			return null;
		}

		/// <summary>The portfolio chart of accounts (none yet).</summary>
		public Chart CreatePortfolioChart(Acct[] vAccts, string sCurrencyCode)
		{
			return null;
		}

		/// <summary>The portfolio chart of positions (none yet).</summary>
		public Chart CreatePortfolioChart(AcctPortfItem[] vItems, string sCurrencyCode)
		{
			return null;
		}

		/// <summary>The bar charts of the category totals' periods (none yet).</summary>
		public BankingChartsBarChart[] CreateSegmentedCategoryTotalsCharts(ref Chart aYAxisChart, object aTotals, object aSelection)
		{
			return new BankingChartsBarChart[0];
		}
	}
}
