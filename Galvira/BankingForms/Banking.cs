using System.Linq;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The online exchanges with the banks: send and receive, sending orders. The banks are reached through the
	/// model's online layer and the replacement bank, which the online banking issue brings; until then the user is
	/// told that no bank contact can be reached.
	/// </summary>
	public static class Banking
	{
		private static bool g_fInProgress;

		/// <summary>
		/// Sends and receives with every bank contact of the open wallet.
		/// </summary>
		/// <param name="aHost">The host of the exchange's messages</param>
		/// <param name="nFlags">What to exchange</param>
		public static void SendReceiveAll(IFormHost aHost, OnlineSendReceiveFlags nFlags)
		{
			_NotYetOnline(aHost);
		}

		/// <summary>
		/// Sends orders of the outbox to their banks.
		/// </summary>
		/// <param name="aHost">The host of the exchange's messages</param>
		/// <param name="vOrders">The orders</param>
		public static void SendOrders(IFormHost aHost, OutboxOrder[] vOrders)
		{
			if (vOrders != null && vOrders.Length > 0)
			{
				_NotYetOnline(aHost);
			}
		}

		/// <summary>
		/// True while an online exchange runs; the host is told to wait then.
		/// </summary>
		public static bool InProgress(IFormHost aHost)
		{
			if (g_fInProgress)
			{
				aHost?.ShowInfo(Txt.Get("Banking_InProgressTitle"), Txt.Get("Banking_InProgress"));
			}
			return g_fInProgress;
		}

		/// <summary>
		/// The online layer's self test (from the online traces).
		/// </summary>
		public static void Test(IFormHost aHost)
		{
			_NotYetOnline(aHost);
		}

		private static void _NotYetOnline(IFormHost aHost)
		{
			aHost?.ShowInfo(Txt.Get("NewAcct_OnlineTitle"), Txt.Get("NewAcct_OnlineNotYet"));
		}
	}
}
