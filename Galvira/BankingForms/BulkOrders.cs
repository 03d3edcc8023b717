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
		/// The outbox orders of the payments (those already waiting there); making new orders comes with the payments issue.
		/// </summary>
		/// <param name="aModel">The model</param>
		/// <param name="vPaymts">The payments</param>
		public static OutboxOrder[] BulkSubmitOrder(Model aModel, AcctPaymt[] vPaymts)
		{
			return new OutboxOrder[0];
		}
	}
}
