using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The orders waiting in the outbox; status: their sum.</summary>
	public class OutboxView : ModelObjectView<OutboxOrder>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Date:80", "Acct:140", "Name:160", "Purpose:240*", "Value:100");


		/// <summary>The view of a model.</summary>
		internal OutboxView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.NavOutbox_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>"OutboxView_Total".</summary>
		public override string StatusLabel
		{
			get { return Txt.Get("OutboxView_Total"); }
		}


		/// <summary>The status value with its currency.</summary>
		public override string StatusValueDisplayString
		{
			get { return ModelAmount.FormatBalance(StatusValue, GetObjects().Select(o => o.Currency).FirstOrDefault() ?? "EUR"); }
		}


		/// <summary>OutboxView_Total: computed from the rows.</summary>
		public override decimal StatusValue
		{
			get { return GetObjects().Sum(o => o.Amount); }
		}


		/// <summary>The command that sends the waiting orders to their banks (disabled while none waits).</summary>
		public Command ProduceSendCommand(IBankingFormHost aHost)
		{
			return new ModelViewCommand("OutboxView_Send", "ToolRundruf", aHost, o => Banking.SendOrders(aHost, GetObjects()), () => Model.Data.Outbox.Count > 0);
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<OutboxOrder> ProduceObjects()
		{
			return Model.Data.Outbox.OrderBy(o => o.Date);
		}
	}
}
