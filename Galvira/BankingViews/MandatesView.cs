using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The direct debit mandates (hidden, outdated and single ones as the options say).</summary>
	public class MandatesView : ModelObjectView<Mandate>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "MandateID:140", "Name:200*", "IBAN:200", "Date:80", "LastUsed:80");


		/// <summary>The view of a model.</summary>
		internal MandatesView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.NavMandates_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The "new" command: the form of a mandate, added to the model on submit.</summary>
		public override CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("MandatesView_New", "ToolNew", aHost, o => new Payments(aHost).ShowMandate(new Mandate { m_aModel = Model, m_SignedDate = DateTime.Today }, FormMode.New));
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		private bool m_fShowHidden;
		private bool m_fShowOutdated;
		private bool m_fShowSingle = true;


		/// <summary>True to list hidden mandates too.</summary>
		public bool ShowHidden
		{
			get { return m_fShowHidden; }
			set { m_fShowHidden = value; Refresh(); }
		}


		/// <summary>True to list outdated mandates (unused for 36 months) too.</summary>
		public bool ShowOutdated
		{
			get { return m_fShowOutdated; }
			set { m_fShowOutdated = value; Refresh(); }
		}


		/// <summary>True to list one-off mandates.</summary>
		public bool ShowSingle
		{
			get { return m_fShowSingle; }
			set { m_fShowSingle = value; Refresh(); }
		}


		/// <summary>Sorted by name.</summary>
		public override string SortColumn
		{
			get { return "Name"; }
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<Mandate> ProduceObjects()
		{
			return Model.Data.Mandates.Where(m => (ShowHidden || !m.Hidden) && (ShowOutdated || !m.IsOutdated) && (ShowSingle || !m.Single)).OrderBy(m => m.Name);
		}
	}
}
