using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The paychecks of the chosen accounts.</summary>
	public class AcctPayChecksView : ModelObjectView<AcctPayCheck>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Date:80", "Name:240*", "Gross:100", "Value:100");


		/// <summary>The view of the accounts of a choice.</summary>
		/// <param name="aAcctChoice">The selected account, group or all accounts</param>
		public AcctPayChecksView(AcctChoice aAcctChoice)
			: base(ViewID.Checks, aAcctChoice, aAcctChoice?.Model)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>Sorted by date.</summary>
		public override string SortColumn
		{
			get { return "Date"; }
		}


		/// <summary>Starts at the newest.</summary>
		public override TableScrollPosition DefaultScrollPosition
		{
			get { return TableScrollPosition.Bottom; }
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<AcctPayCheck> ProduceObjects()
		{
			return ChosenAccts.SelectMany(a => a.m_vPayChecks).OrderBy(p => p.Date);
		}
	}
}
