using System.Linq;
using Galvira.FinModel;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Puts several payments into the outbox at once.
	/// </summary>
	public static class BulkOrders
	{
		/// <summary>
		/// Puts the payments into the outbox (those not waiting there yet) and returns their outbox orders, for Banking.SendOrders.
		/// </summary>
		/// <param name="aModel">The model</param>
		/// <param name="vPaymts">The payments</param>
		public static OutboxOrder[] BulkSubmitOrder(Model aModel, AcctPaymt[] vPaymts)
		{
			if (aModel == null || vPaymts == null)
			{
				return new OutboxOrder[0];
			}
			aModel.SubmitOrders(vPaymts.Where(p => !p.Sent));
			return aModel.Data.Outbox.Where(o => vPaymts.Any(p => p.OID == o.PaymtOID)).ToArray();
		}
	}
}
