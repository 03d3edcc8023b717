using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The depot transactions of the chosen accounts.</summary>
	public class AcctPortfTxnsView : ModelObjectView<AcctPortfTxn>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Date:80", "Name:200*", "ISIN:120", "Quantity:80", "Price:90", "Value:100");


		/// <summary>The view of the accounts of a choice.</summary>
		/// <param name="aAcctChoice">The selected account, group or all accounts</param>
		public AcctPortfTxnsView(AcctChoice aAcctChoice)
			: base(ViewID.PortfolioTxns, aAcctChoice, aAcctChoice?.Model)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<AcctPortfTxn> ProduceObjects()
		{
			return ChosenAccts.SelectMany(a => a.m_vPortfTxns).OrderBy(p => p.Date);
		}
	}
}
