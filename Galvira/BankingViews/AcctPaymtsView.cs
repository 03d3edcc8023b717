using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The payments entered for the chosen accounts, a batch submitted together as one row that expands to its payments; status: their sum.</summary>
	public class AcctPaymtsView : ModelObjectView<AcctPaymt>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Chevron:24", "Icon:24", "Date:80", "Name:160", "IBAN:180", "Purpose:240*", "CategoryIcon:24", "Category:120", "Value:100");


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


		/// <summary>AcctPaymtsView_Total: computed from the rows (a batch counts once, by its row).</summary>
		public override decimal StatusValue
		{
			get
			{
				AcctPaymt[] vRows = GetObjects();
				var vInBatch = new HashSet<AcctPaymt>(vRows.Where(p => p.IsBatchMaster).SelectMany(p => p.m_vBatchParts));
				return vRows.Where(p => !vInBatch.Contains(p)).Sum(p => ToChosenCurrency(p.Amount, p.CurrencyCode));
			}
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


		/// <summary>The command that puts the unsent payments into the outbox, as one batch per account (BulkOrders.BulkSubmitOrder).</summary>
		public Command GetSubmitButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("AcctPaymtsView_Submit", "ToolOutbox", aHost, o => BulkOrders.BulkSubmitOrder(Model, _Unsent()), () => _Unsent().Any(p => !Model.IsInOutbox(p)));
		}


		/// <summary>The unsent payments of the rows (a batch row's payments).</summary>
		private AcctPaymt[] _Unsent()
		{
			return GetObjects().SelectMany(p => p.m_vBatchParts ?? new[] { p }).Distinct().Where(p => !p.Sent).ToArray();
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


		private readonly Dictionary<long, AcctPaymt> m_vBatches = new Dictionary<long, AcctPaymt>();


		/// <summary>The rows: the payments by date; the payments of a batch follow its row while it is expanded.</summary>
		protected override IEnumerable<AcctPaymt> ProduceObjects()
		{
			bool fReconciled = ShowReconciled;
			var vRows = new List<AcctPaymt>();
			foreach (IGrouping<long, AcctPaymt> vGroup in ChosenAccts.SelectMany(a => a.m_vPaymts).Where(p => fReconciled || !p.Sent).OrderBy(p => p.Date).GroupBy(p => p.m_Batch != 0 ? p.m_Batch : p.OID))
			{
				if (vGroup.Count() < 2)
				{
					vRows.AddRange(vGroup);
					continue;
				}
				// the same row object for the batch each time (it keeps its selection and expansion)
				if (!m_vBatches.TryGetValue(vGroup.Key, out AcctPaymt aMaster))
				{
					m_vBatches[vGroup.Key] = aMaster = new AcctPaymt(vGroup.ToArray());
					aMaster.BatchExpandedChanged += (s, e) => Refresh();
				}
				aMaster.SetBatchParts(vGroup.ToArray());
				vRows.Add(aMaster);
				if (aMaster.IsBatchExpanded)
				{
					vRows.AddRange(vGroup);
				}
			}
			return vRows;
		}
	}
}
