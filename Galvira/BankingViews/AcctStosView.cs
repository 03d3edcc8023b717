using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The standing orders of the chosen accounts; status: what they pay per month.</summary>
	public class AcctStosView : ModelObjectView<AcctSto>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Name:160", "IBAN:180", "Purpose:240*", "Interval:60", "NextDate:80", "CategoryIcon:24", "Category:120", "Value:100");


		/// <summary>The view of the accounts of a choice.</summary>
		/// <param name="aAcctChoice">The selected account, group or all accounts</param>
		public AcctStosView(AcctChoice aAcctChoice)
			: base(ViewID.StandingOrders, aAcctChoice, aAcctChoice?.Model)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>"AcctStosView_PerMonth".</summary>
		public override string StatusLabel
		{
			get { return Txt.Get("AcctStosView_PerMonth"); }
		}


		/// <summary>The status value with its currency.</summary>
		public override string StatusValueDisplayString
		{
			get { return ModelAmount.FormatBalance(StatusValue, ChosenCurrencyCode); }
		}


		/// <summary>AcctStosView_PerMonth: computed from the rows.</summary>
		public override decimal StatusValue
		{
			get { return GetObjects().Sum(s => ToChosenCurrency(s.Amount, s.CurrencyCode) / Math.Max(1, s.IntervalMonths)); }
		}


		/// <summary>Sorted by name.</summary>
		public override string SortColumn
		{
			get { return "Name"; }
		}


		/// <summary>The command that makes this month's payments of the standing orders (payments entered for the accounts).</summary>
		public Command GetMakePaymentsButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("AcctStosView_MakePayments", "ToolPayment", aHost, o => AcctStosView.MakePayments(GetObjects()), () => GetObjects().Length > 0);
		}


		/// <summary>"New standing order": the order form of the account's standing order; it waits in the outbox.</summary>
		public override CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			Acct aAcct = AcctChoice as Acct;
			return new ModelViewCommand("AcctStosView_New", "ToolAdd", aHost, o => new Payments(aHost).NewSto(aAcct), () => aAcct != null);
		}


		/// <summary>The icons a standing order row can show.</summary>
		public string[] GetPossiblePaymtIcons()
		{
			return new string[] { "PaymtCredit", "PaymtDebit" };
		}


		/// <summary>Adds a payment for each standing order that is due this month and has none yet.</summary>
		internal static void MakePayments(AcctSto[] vStos)
		{
			foreach (AcctSto aSto in vStos)
			{
				Acct aAcct = aSto.Acct;
				DateTime? tNext = aSto.NextDate;
				if (aAcct == null || !tNext.HasValue || tNext.Value > DateTime.Today.AddMonths(1))
				{
					continue;
				}
				if (aAcct.m_vPaymts.Any(p => p.Date == tNext.Value && p.Name == aSto.Name && p.Amount == aSto.Amount))
				{
					continue;
				}
				AcctPaymt aPaymt = new AcctPaymt(aAcct, PaymtSchemeType.CreditScheme);
				aPaymt.m_Date = tNext.Value;
				aPaymt.m_Name = aSto.Name;
				aPaymt.m_IBAN = aSto.IBAN;
				aPaymt.m_BIC = aSto.BIC;
				aPaymt.m_Purpose = aSto.Purpose;
				aPaymt.m_Amount = aSto.Amount;
				aPaymt.m_sUserCategory = aSto.UserCategory;
				aAcct.AddPaymt(aPaymt);
			}
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<AcctSto> ProduceObjects()
		{
			return ChosenAccts.SelectMany(a => a.m_vStos).OrderBy(s => s.Name);
		}
	}
}
