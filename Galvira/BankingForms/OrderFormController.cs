using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Shows an order form (payment, standing order) for an order.
	/// </summary>
	public static class OrderFormController
	{
		/// <summary>
		/// Shows the form through the host: editable for new and changed orders, read-only otherwise.
		/// </summary>
		public static void ShowOrderForm(BankingPanel aForm, ISubmitOrder aOrder, OutboxOrderType nOrderType, OrderFormMode nInitialState, IFormHost aHost)
		{
			if (aForm == null || aHost == null)
			{
				return;
			}
			aHost.ShowForm(aForm, aOrder, nInitialState == OrderFormMode.Show ? FormMode.Show : (nInitialState == OrderFormMode.New ? FormMode.New : FormMode.EditOkCancel));
		}
	}
}
