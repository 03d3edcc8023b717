using System;
using System.Linq;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.StandIn.Bank;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The online exchanges with the banks of the open wallet: send and receive, sending orders. They run through the
	/// model's online layer (<see cref="OnlineBanking"/>); progress goes to the docket bar, errors to the host's alerts,
	/// a PIN that the contact doesn't keep is asked through a form.
	/// </summary>
	public static class Banking
	{
		/// <summary>
		/// Sends and receives with every bank contact of the open wallet.
		/// </summary>
		/// <param name="aHost">The host of the exchange's messages</param>
		/// <param name="nFlags">What to exchange</param>
		public static void SendReceiveAll(IFormHost aHost, OnlineSendReceiveFlags nFlags)
		{
			_SendReceive(aHost, null, nFlags);
		}

		/// <summary>
		/// Sends and receives for some accounts (those of a view's account choice) with their bank contacts.
		/// </summary>
		public static void SendReceiveAccts(IFormHost aHost, Acct[] vAccts)
		{
			_SendReceive(aHost, vAccts?.Where(a => a.IsOnlineAccount).ToArray(), OnlineSendReceiveFlags.None);
		}

		/// <summary>
		/// Sends orders of the outbox to their banks.
		/// </summary>
		/// <param name="aHost">The host of the exchange's messages</param>
		/// <param name="vOrders">The orders</param>
		public static void SendOrders(IFormHost aHost, OutboxOrder[] vOrders)
		{
			Model aModel = ModelSession.Singleton?.Model;
			if (aModel == null || vOrders == null || vOrders.Length == 0 || InProgress(aHost))
			{
				return;
			}
			OnlineResult aResult = OnlineBanking.SendOrders(aModel, vOrders, c => OnlinePinPanel.AskPin(aHost, c),
				OnlineDocketHelper.CreateDocket(Txt.Get("Banking_SendOrders"), false, BankingFormsHelper.MainWindow));
			_ShowErrors(aHost, aResult);
		}

		/// <summary>
		/// True while an online exchange runs; the host is told to wait then.
		/// </summary>
		public static bool InProgress(IFormHost aHost)
		{
			if (OnlineBanking.InProgress)
			{
				aHost?.ShowInfo(Txt.Get("Banking_InProgressTitle"), Txt.Get("Banking_InProgress"));
			}
			return OnlineBanking.InProgress;
		}

		/// <summary>
		/// The online layer's self test (from the online traces): opens the bank folder and tells which banks it holds.
		/// </summary>
		public static void Test(IFormHost aHost)
		{
			string sFolder = OnlineBanking.BankFolderPath;
			try
			{
				BankInfo[] vBanks = BankFolder.Open(sFolder).GetBanks();
				aHost?.ShowInfo(Txt.Get("Banking_TestTitle"), Txt.Format("Banking_TestOk", sFolder, String.Join(", ", vBanks.Select(b => b.Name + " " + b.BankCode))));
			}
			catch (Exception ex) when (ex is System.IO.IOException || ex is System.IO.InvalidDataException || ex is UnauthorizedAccessException)
			{
				aHost?.ShowAlert(Txt.Get("Banking_TestTitle"), ex.Message);
			}
		}

		private static void _SendReceive(IFormHost aHost, Acct[] vAccts, OnlineSendReceiveFlags nFlags)
		{
			Model aModel = ModelSession.Singleton?.Model;
			if (aModel == null || InProgress(aHost))
			{
				return;
			}
			if (aModel.Contacts.Count == 0)
			{
				aHost?.ShowInfo(Txt.Get("Banking_SendReceive"), Txt.Get("Banking_NoContacts"));
				return;
			}
			OnlineResult aResult = OnlineBanking.SendReceive(aModel, aModel.Contacts, vAccts, nFlags, c => OnlinePinPanel.AskPin(aHost, c),
				OnlineDocketHelper.CreateDocket(Txt.Get("Banking_SendReceive"), false, BankingFormsHelper.MainWindow));
			_ShowErrors(aHost, aResult);
		}

		/// <summary>Tells the user what failed.</summary>
		internal static void _ShowErrors(IFormHost aHost, OnlineResult aResult)
		{
			if (aResult != null && !aResult.Ok)
			{
				aHost?.ShowAlert(Txt.Get("Banking_ErrorTitle"), String.Join(Environment.NewLine, aResult.Errors));
			}
		}
	}
}
