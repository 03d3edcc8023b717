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
		/// Puts the payments into the outbox (those not sent and not waiting there yet) and returns their outbox orders, for Banking.SendOrders.
		/// Several payments of one account submitted together make a batch (the Payments view shows it as one row that expands to them).
		/// </summary>
		/// <param name="aModel">The model</param>
		/// <param name="vPaymts">The payments</param>
		public static OutboxOrder[] BulkSubmitOrder(Model aModel, AcctPaymt[] vPaymts)
		{
			if (aModel == null || vPaymts == null)
			{
				return new OutboxOrder[0];
			}
			AcctPaymt[] vNew = vPaymts.Where(p => !p.Sent && p.Acct != null && !aModel.IsInOutbox(p)).ToArray();
			foreach (IGrouping<Acct, AcctPaymt> vBatch in vNew.GroupBy(p => p.Acct).Where(g => g.Count() > 1))
			{
				long nBatch = aModel.NewOID();
				foreach (AcctPaymt aPaymt in vBatch)
				{
					aPaymt.m_Batch = nBatch;
				}
			}
			aModel.SubmitOrders(vNew);
			return aModel.Data.Outbox.Where(o => vPaymts.Any(p => p.OID == o.PaymtOID)).ToArray();
		}
	}
}
