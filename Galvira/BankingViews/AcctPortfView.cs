using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The depot positions of the chosen accounts; status: their value and the gain.</summary>
	public class AcctPortfView : ModelObjectView<AcctPortfItem>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Name:200*", "ISIN:120", "Quantity:80", "Price:90", "Date:80", "Value:100");


		/// <summary>The view of the accounts of a choice.</summary>
		/// <param name="aAcctChoice">The selected account, group or all accounts</param>
		public AcctPortfView(AcctChoice aAcctChoice)
			: base(ViewID.Portfolio, aAcctChoice, aAcctChoice?.Model)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>"AcctPortfView_Value".</summary>
		public override string StatusLabel
		{
			get { return Txt.Get("AcctPortfView_Value"); }
		}


		/// <summary>The status value with its currency.</summary>
		public override string StatusValueDisplayString
		{
			get { return ModelAmount.FormatBalance(StatusValue, CurrencyCode); }
		}


		/// <summary>AcctPortfView_Value: the rows' values in the view's currency.</summary>
		public override decimal StatusValue
		{
			get { return _Total(p => p.Value); }
		}


		/// <summary>A sum of the rows converted into the view's currency (at the model's exchange rates; unconverted where none is known).</summary>
		private decimal _Total(Func<AcctPortfItem, decimal> fnValue)
		{
			string sCurrency = CurrencyCode;
			return Math.Round(GetObjects().Sum(p => ExchangeRate.Convert(Model, fnValue(p), p.Currency ?? sCurrency, sCurrency) ?? fnValue(p)), 2);
		}


		/// <summary>The currency of the totals.</summary>
		public string CurrencyCode
		{
			get { return ChosenCurrencyCode ?? GetObjects().Select(p => p.Currency).FirstOrDefault(); }
		}


		/// <summary>The accounts shown.</summary>
		public Acct[] SelectedAccts
		{
			get { return ChosenAccts; }
		}


		/// <summary>"Gain".</summary>
		public string TotalSuccessLabel
		{
			get { return Txt.Get("AcctPortfView_Gain"); }
		}


		/// <summary>The gain: value minus purchase value.</summary>
		public decimal TotalRevenueValue
		{
			get { return _Total(p => p.Gain); }
		}


		/// <summary>The gain with its currency.</summary>
		public string TotalSuccessString
		{
			get { return ModelAmount.FormatBalance(TotalRevenueValue, CurrencyCode); }
		}


		/// <summary>The menu of the chart's history (30, 90, 180, 365 days; ViewSettings.PortfolioChartHistoryDays).</summary>
		public CommandStrip GetHistoryDaysMenu(IBankingFormHost aHost)
		{
			CommandStrip aStrip = new CommandStrip("AcctPortfView_HistoryDays", aHost);
			foreach (int nDays in new int[] { 30, 90, 180, 365 })
			{
				int n = nDays;
				ModelViewCommand aCommand = new ModelViewCommand("AcctPortfView_HistoryDays" + n.ToString(CultureInfo.InvariantCulture), null, aHost, o => { ViewSettings.PortfolioChartHistoryDays = n; Refresh(); });
				aStrip.Add(aCommand);
			}
			return aStrip;
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<AcctPortfItem> ProduceObjects()
		{
			return ChosenAccts.SelectMany(a => a.m_vPortfItems).OrderBy(p => p.Name);
		}
	}
}
