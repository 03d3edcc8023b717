using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The payers.</summary>
	public class PayersView : ModelObjectView<Payer>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Name:200*", "IBAN:200", "BIC:100", "MandateID:120", "CategoryIcon:24", "Category:120");


		/// <summary>The view of a model.</summary>
		internal PayersView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.NavPayers_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The "new" command: the form of a payer, added to the model on submit.</summary>
		public override CommandInfo GetNewButton(IBankingFormHost aHost)
		{
			return new ModelViewCommand("PayersView_New", "ToolNew", aHost, o => PayerPanel.ShowForm(aHost, new Payer { m_aModel = Model }, FormMode.New));
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<Payer> ProduceObjects()
		{
			return Model.Data.Payers.OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase);
		}
	}
}
