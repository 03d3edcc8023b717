using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The payees.</summary>
	public class PayeesView : ModelObjectView<Payee>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Picture:32", "Name:200*", "IBAN:200", "BIC:100", "CategoryIcon:24", "Category:120");


		/// <summary>The view of a model.</summary>
		internal PayeesView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.NavPayees_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The "new" command: the form of a payee, added to the model on submit.</summary>
		public override CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("PayeesView_New", "ToolNew", aHost, o => PayeePanel.ShowForm(aHost, new Payee { m_aModel = Model }, FormMode.New));
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<Payee> ProduceObjects()
		{
			return Model.Data.Payees.OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase);
		}
	}
}
