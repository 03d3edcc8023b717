using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The list of accounts with their balances; status: the total.</summary>
	public class AcctsView : ModelObjectView<Acct>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Name:200*", "IBAN:200", "Group:120", "Currency:60", "Value:110");


		/// <summary>The view of a model.</summary>
		internal AcctsView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.ListAccounts_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>"AcctsView_Total".</summary>
		public override string StatusLabel
		{
			get { return Txt.Get("AcctsView_Total"); }
		}


		/// <summary>The status value with its currency.</summary>
		public override string StatusValueDisplayString
		{
			get { return ModelAmount.FormatBalance(StatusValue, new AllAccts(Model).CurrencyCode); }
		}


		/// <summary>AcctsView_Total: computed from the rows.</summary>
		public override decimal StatusValue
		{
			get { return new AllAccts(Model).DecValue; }
		}


		private bool m_fShowHiddenAccts;


		/// <summary>True to list hidden accounts too.</summary>
		public bool ShowHiddenAccts
		{
			get { return m_fShowHiddenAccts; }
			set
			{
				m_fShowHiddenAccts = value;
				Refresh();
			}
		}


		/// <summary>In list order.</summary>
		public override string SortColumn
		{
			get { return null; }
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<Acct> ProduceObjects()
		{
			return Model.Accts.GetAccts(AcctTypes.All, ShowHiddenAccts, true);
		}
	}
}
