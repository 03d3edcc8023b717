using System;
using Galvira.AppBase;

namespace Galvira.FinModel
{
	/// <summary>The user's view options, kept in the app settings.</summary>
	public static class ViewSettings
	{
		/// <summary>How many text lines a statement row has (1 or 2).</summary>
		public static int AcctStmtViewGridLines
		{
			get { return (App.Singleton == null) ? 1 : Math.Max(1, Math.Min(2, App.Singleton.Settings.GetIntValue("AcctStmtViewGridLines", 1))); }
			set { App.Singleton?.Settings.SetIntValue("AcctStmtViewGridLines", value); }
		}


		/// <summary>True when the statement shows the balance chart.</summary>
		public static bool BalanceChartEnabled
		{
			get { return _Get("BalanceChartEnabled", true); }
			set { _Set("BalanceChartEnabled", value); }
		}


		/// <summary>True when the portfolio shows its chart.</summary>
		public static bool PortfolioChartEnabled
		{
			get { return _Get("PortfolioChartEnabled", true); }
			set { _Set("PortfolioChartEnabled", value); }
		}


		/// <summary>True when the category totals show their chart.</summary>
		public static bool TotalsChartEnabled
		{
			get { return _Get("TotalsChartEnabled", true); }
			set { _Set("TotalsChartEnabled", value); }
		}


		/// <summary>How many days of history the portfolio chart shows.</summary>
		public static int PortfolioChartHistoryDays
		{
			get { return (App.Singleton == null) ? 90 : App.Singleton.Settings.GetIntValue("PortfolioChartHistoryDays", 90); }
			set { App.Singleton?.Settings.SetIntValue("PortfolioChartHistoryDays", value); }
		}


		private static bool _Get(string sKey, bool fDefault)
		{
			return (App.Singleton == null) ? fDefault : App.Singleton.Settings.GetBoolValue(sKey, fDefault);
		}


		private static void _Set(string sKey, bool fValue)
		{
			App.Singleton?.Settings.SetBoolValue(sKey, fValue);
		}
	}
}
