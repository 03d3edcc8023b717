using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>The bank contacts.</summary>
	public class OnlineContactsView : ModelObjectView<OnlineContact>
	{
		private static readonly TableLayout g_aLayout = new TableLayout("Icon:24", "Name:200*", "Kind:80", "BankCode:100", "UserID:120", "Date:120");


		/// <summary>The view of a model.</summary>
		internal OnlineContactsView(AcctChoice aAcctChoice, Model aModel)
			: base(ViewID.NavContacts_V0, aAcctChoice, aModel)
		{
		}


		/// <summary>The columns.</summary>
		public override TableLayout TableLayout
		{
			get { return g_aLayout; }
		}


		/// <summary>Send and receive with all contacts (disabled while there is no contact).</summary>
		public override Command GetSendReceiveCommand(IBankingFormHost aHost)
		{
			return new ModelViewCommand("OnlineContactsView_SendReceive", "ToolRundruf", aHost, o => Banking.SendReceiveAll(aHost, OnlineSendReceiveFlags.None), () => Model.Contacts.Count > 0);
		}


		/// <summary>The rows.</summary>
		protected override IEnumerable<OnlineContact> ProduceObjects()
		{
			return Model.Data.Contacts.OrderBy(c => c.Name);
		}
	}
}
