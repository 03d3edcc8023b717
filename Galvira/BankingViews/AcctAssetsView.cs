using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The assets recorded with the chosen accounts; status: their value.</summary>
	public class AcctAssetsView : ModelObjectView<AcctAsset>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Name:240*", "Date:80", "Value:100");


		/// <summary>The view of the accounts of a choice.</summary>
		/// <param name="aAcctChoice">The selected account, group or all accounts</param>
		public AcctAssetsView(AcctChoice aAcctChoice)
			: base(ViewID.Assets, aAcctChoice, aAcctChoice?.Model)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>"AcctAssetsView_Total".</summary>
		public override string StatusLabel
		{
			get { return Txt.Get("AcctAssetsView_Total"); }
		}


		/// <summary>The status value with its currency.</summary>
		public override string StatusValueDisplayString
		{
			get { return ModelAmount.FormatBalance(StatusValue, ChosenCurrencyCode); }
		}


		/// <summary>AcctAssetsView_Total: computed from the rows.</summary>
		public override decimal StatusValue
		{
			get { return GetObjects().Sum(a => ToChosenCurrency(a.Value, a.Currency ?? a.Acct?.CurrencyCode)); }
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<AcctAsset> ProduceObjects()
		{
			return ChosenAccts.SelectMany(a => a.m_vAssets).OrderBy(p => p.Name);
		}
	}
}
