using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The payments entered for the chosen accounts; status: their sum.</summary>
	public class AcctPaymtsView : ModelObjectView<AcctPaymt>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Date:80", "Name:160", "IBAN:180", "Purpose:240*", "CategoryIcon:24", "Category:120", "Value:100");


		/// <summary>The view of the accounts of a choice.</summary>
		/// <param name="aAcctChoice">The selected account, group or all accounts</param>
		public AcctPaymtsView(AcctChoice aAcctChoice)
			: base(ViewID.Payments, aAcctChoice, aAcctChoice?.Model)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>"AcctPaymtsView_Total".</summary>
		public override string StatusLabel
		{
			get { return Txt.Get("AcctPaymtsView_Total"); }
		}


		/// <summary>The status value with its currency.</summary>
		public override string StatusValueDisplayString
		{
			get { return ModelAmount.FormatBalance(StatusValue, ChosenCurrencyCode); }
		}


		/// <summary>AcctPaymtsView_Total: computed from the rows.</summary>
		public override decimal StatusValue
		{
			get { return GetObjects().Sum(p => p.Amount); }
		}


		private bool m_fShowReconciled;


		/// <summary>True to show the payments already sent too.</summary>
		public bool ShowReconciled
		{
			get { return m_fShowReconciled; }
			set
			{
				m_fShowReconciled = value;
				Refresh();
			}
		}


		/// <summary>The command that puts the unsent payments into the outbox.</summary>
		public Command GetSubmitButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("AcctPaymtsView_Submit", "ToolOutbox", aHost, o => Model.SubmitOrders(GetObjects().Where(p => !p.Sent)), () => GetObjects().Any(p => !p.Sent && !Model.IsInOutbox(p)));
		}


		/// <summary>"New payment": the order form of a credit transfer of the account; it waits in the outbox.</summary>
		public override CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			Acct aAcct = AcctChoice as Acct;
			return new ModelViewCommand("AcctPaymtsView_New", "ToolAdd", aHost,
				o => new Payments(aHost).NewPaymt(new AcctPaymt(aAcct, PaymtSchemeType.CreditScheme)), () => aAcct != null);
		}


		/// <summary>The icons a payment row can show.</summary>
		public string[] GetPossiblePaymtIcons()
		{
			return new string[] { "PaymtCredit", "PaymtDebit" };
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<AcctPaymt> ProduceObjects()
		{
			bool fReconciled = ShowReconciled;
			return ChosenAccts.SelectMany(a => a.m_vPaymts).Where(p => fReconciled || !p.Sent).OrderBy(p => p.Date);
		}
	}
}
