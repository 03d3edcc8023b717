using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The invoices; status: the sum still open.</summary>
	public class InvoicesView : ModelObjectView<Invoice>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Number:100", "Date:80", "Name:200*", "DueDate:80", "CategoryIcon:24", "Category:120", "Value:100");


		/// <summary>The view of a model.</summary>
		internal InvoicesView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.NavInvoices_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The "new" command: the form of an invoice, added to the model on submit.</summary>
		public override CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("InvoicesView_New", "ToolNew", aHost, o => new Payments(aHost).ShowInvoice(new Invoice { m_aModel = Model, m_Date = DateTime.Today, m_Currency = "EUR" }, FormMode.New));
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>"InvoicesView_Open".</summary>
		public override string StatusLabel
		{
			get { return Txt.Get("InvoicesView_Open"); }
		}


		/// <summary>The status value with its currency.</summary>
		public override string StatusValueDisplayString
		{
			get { return ModelAmount.FormatBalance(StatusValue, GetObjects().Select(i => i.Currency).FirstOrDefault() ?? "EUR"); }
		}


		/// <summary>InvoicesView_Open: computed from the rows.</summary>
		public override decimal StatusValue
		{
			get { return GetObjects().Where(i => !i.Paid).Sum(i => i.Amount); }
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<Invoice> ProduceObjects()
		{
			return Model.Data.Invoices.OrderBy(i => i.Date);
		}
	}
}
