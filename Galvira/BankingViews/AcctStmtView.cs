using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The statement of the chosen accounts: their booked entries, newest last, with the balance after each; status: the balance, and the opening balance.</summary>
	public class AcctStmtView : ModelObjectView<AcctStmtEntry>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "FlagIcon:24", "Date:80", "Name:160", "Purpose:240*", "CategoryIcon:24", "Category:120", "Value:100", "BookBalanceValue:100");


		/// <summary>The view of the accounts of a choice.</summary>
		/// <param name="aAcctChoice">The selected account, group or all accounts</param>
		public AcctStmtView(AcctChoice aAcctChoice)
			: base(ViewID.Statement, aAcctChoice, aAcctChoice?.Model)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>"AcctStmtView_Balance".</summary>
		public override string StatusLabel
		{
			get { return Txt.Get("AcctStmtView_Balance"); }
		}


		/// <summary>The status value with its currency.</summary>
		public override string StatusValueDisplayString
		{
			get { return ModelAmount.FormatBalance(StatusValue, ChosenCurrencyCode); }
		}


		/// <summary>AcctStmtView_Balance: computed from the rows, in the chosen currency (converted by the wallet's rates).</summary>
		public override decimal StatusValue
		{
			get { return ChosenAccts.Where(a => !a.ExcludeFromTotals || ChosenAccts.Length == 1).Sum(a => ToChosenCurrency(a.Balance, a.CurrencyCode)); }
		}


		private AcctStmtFilter m_aFilter;


		/// <summary>The statement filter in force (null = all entries).</summary>
		public AcctStmtFilter Filter
		{
			get { return m_aFilter; }
			set
			{
				m_aFilter = value;
				Refresh();
			}
		}


		/// <summary>The filter panel is shown while a filter is in force.</summary>
		public override ModelObjectFilterPanelState FilterPanelState
		{
			get { return (m_aFilter != null) ? ModelObjectFilterPanelState.Visible : ModelObjectFilterPanelState.Hidden; }
		}


		/// <summary>The filter the panel edits (an empty one, matching every entry, when none is in force).</summary>
		public override object FilterPanelObject
		{
			get { return m_aFilter ??= new AcctStmtFilter(Model); }
		}


		/// <summary>The filter panel: each change applies at once.</summary>
		public override FormPanel CreateFilterPanel()
		{
			return new AcctStmtFilterPanel(f => Filter = f);
		}


		/// <summary>Drops the filter and the quick search.</summary>
		public override void ClearFilter()
		{
			m_aFilter = null;
			base.ClearFilter();
		}


		/// <summary>"Opening balance".</summary>
		public string OpeningBalanceLabel
		{
			get { return Txt.Get("AcctStmtView_OpeningBalance"); }
		}


		/// <summary>The opening balance of the chosen accounts, in the chosen currency (converted by the wallet's rates).</summary>
		public decimal OpeningBalanceValue
		{
			get { return ChosenAccts.Sum(a => ToChosenCurrency(a.OpeningBalance, a.CurrencyCode)); }
		}


		/// <summary>The opening balance with its currency.</summary>
		public string OpeningBalanceValueDisplayString
		{
			get { return ModelAmount.FormatBalance(OpeningBalanceValue, ChosenCurrencyCode); }
		}


		/// <summary>The badge: the entries not yet seen (null when there are none).</summary>
		public override string BadgeText
		{
			get
			{
				int nCount = GetObjects().Count(e => !e.ReadStatus);
				return (nCount > 0) ? nCount.ToString(CultureInfo.CurrentCulture) : null;
			}
		}


		/// <summary>"New entry" for an offline account: the entry form (date, amount, counterparty, purpose); the entry is booked on submit.</summary>
		public override CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			Acct aAcct = AcctChoice as Acct;
			return new ModelViewCommand("AcctStmtView_New", "ToolAdd", aHost,
				o => new Payments(aHost).ShowStmtEntry(new AcctStmtEntry(DateTime.Today, null, null, 0m), FormMode.New, aAcct),
				() => aAcct != null && !aAcct.IsOnlineAccount);
		}


		/// <summary>The statement starts at the newest entry.</summary>
		public override TableScrollPosition DefaultScrollPosition
		{
			get { return TableScrollPosition.Bottom; }
		}


		/// <summary>How a row is drawn within a split: entries are not split here.</summary>
		public AcctStmtEntrySplit GetSplitRenderingFlags(AcctStmtEntry aEntry)
		{
			return AcctStmtEntrySplit.None;
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<AcctStmtEntry> ProduceObjects()
		{
			AcctStmtFilter aFilter = m_aFilter;
			return ChosenAccts.SelectMany(a => a.Entries).Where(e => aFilter == null || aFilter.Matches(e)).OrderBy(e => e.Date).ThenBy(e => e.OID);
		}
	}
}
