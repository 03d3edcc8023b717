// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Galvira.StandIn.Bank
{
	/// <summary>
	/// A logged-in customer's dialogue with the bank: it asks for accounts, entries, standing orders, paychecks, depots, assets and rates,
	/// and sends orders. Each request is answered from the folder's data and kept as a trace (Traces, the log-in first).
	/// </summary>
	public class BankSession
	{
		private readonly BankFolder m_aFolder;
		private readonly List<BankTrace> m_vTraces = new List<BankTrace>();


		internal BankSession(BankFolder aFolder, BankInfo aBank, BankCustomer aCustomer)
		{
			m_aFolder = aFolder;
			BankCode = aBank.BankCode;
			BIC = aBank.BIC;
			BankName = aBank.Name;
			Login = aCustomer.Login;
			Name = aCustomer.Name;
			Kind = aCustomer.IsEbics ? BankCustomerKind.EBICS : BankCustomerKind.FinTS;
		}


		/// <summary>The customer's login.</summary>
		public string Login { get; }

		/// <summary>The customer's name.</summary>
		public string Name { get; }

		/// <summary>"FinTS" or "EBICS".</summary>
		public string Kind { get; }

		/// <summary>The bank's code (BLZ).</summary>
		public string BankCode { get; }

		/// <summary>The bank's BIC.</summary>
		public string BIC { get; }

		/// <summary>The bank's name.</summary>
		public string BankName { get; }

		/// <summary>Every exchange of this session, the log-in first.</summary>
		public List<BankTrace> Traces
		{
			get { return m_vTraces; }
		}


		/// <summary>The customer's accounts with their current balances.</summary>
		public BankAnswer<BankAccount[]> GetAccounts()
		{
			lock (m_aFolder.SyncRoot) {
				BankTrace aTrace = Begin("Accounts and balances", "Accounts and balances of " + Login);
				BankAccount[] vAccts = m_aFolder.CustomerAccts(BankCode, Login).Select(a => a.Clone()).ToArray();
				foreach (BankAccount aAcct in vAccts) {
					aTrace.Response.Add(BankIban.Format(aAcct.IBAN) + " " + aAcct.Kind + " \"" + aAcct.Name + "\" " + aAcct.Owner + ": "
						+ (aAcct.Kind == BankAccountKind.Depot ? "depot" : BankFolder.Money(aAcct.Balance, aAcct.Currency)));
				}
				return BankFolder.Take(aTrace, vAccts, BankFolder.Count(vAccts.Length, "account", "accounts") + ".");
			}
		}


		/// <summary>The entries booked on an account since this customer's last call for it (all entries on the first call); oldest first.</summary>
		public BankAnswer<BankEntry[]> GetEntries(string sIBAN)
		{
			lock (m_aFolder.SyncRoot) {
				BankTrace aTrace = Begin("Statement " + BankIban.Format(sIBAN), "Statement " + BankIban.Format(sIBAN) + " since the last call");
				BankAccount aAcct = CheckAcct(aTrace, sIBAN, out BankAnswer<BankEntry[]> aRefused);
				if (aAcct == null) return aRefused;
				m_aFolder.m_aState.Answered.TryGetValue(AnsweredKey(aAcct), out long nLast);
				return AnswerEntries(aTrace, aAcct, m_aFolder.m_vEntries.Where(e => e.IBAN == aAcct.IBAN && e.Seq > nLast));
			}
		}


		/// <summary>The entries booked on an account from a booking date on (also those answered before); oldest first.</summary>
		public BankAnswer<BankEntry[]> GetEntries(string sIBAN, DateTime tSince)
		{
			lock (m_aFolder.SyncRoot) {
				BankTrace aTrace = Begin("Statement " + BankIban.Format(sIBAN), "Statement " + BankIban.Format(sIBAN) + " since " + BankFolder.Day(tSince));
				BankAccount aAcct = CheckAcct(aTrace, sIBAN, out BankAnswer<BankEntry[]> aRefused);
				if (aAcct == null) return aRefused;
				return AnswerEntries(aTrace, aAcct, m_aFolder.m_vEntries.Where(e => e.IBAN == aAcct.IBAN && e.BookingDate.Date >= tSince.Date));
			}
		}


		/// <summary>The standing orders of an account.</summary>
		public BankAnswer<BankStandingOrder[]> GetStandingOrders(string sIBAN)
		{
			return AnswerList(sIBAN, "Standing orders", "Standing orders", false,
				a => m_aFolder.m_vStos.Where(o => o.IBAN == a.IBAN).OrderBy(o => o.NextDate).Select(o => o.Clone()),
				(a, o) => FormatSto(o), "standing order", "standing orders");
		}


		/// <summary>The paychecks of the salaries paid to an account.</summary>
		public BankAnswer<BankPayCheck[]> GetPayChecks(string sIBAN)
		{
			return AnswerList(sIBAN, "Paychecks", "Paychecks", false,
				a => m_aFolder.m_vPayChecks.Where(p => p.IBAN == a.IBAN).OrderBy(p => p.Date).Select(p => p.Clone()),
				(a, p) => p.Id + " " + BankFolder.Day(p.Date) + " " + p.Employer + ": gross " + BankFolder.Money(p.Gross, a.Currency) + ", net " + BankFolder.Money(p.Net, a.Currency),
				"paycheck", "paychecks");
		}


		/// <summary>The positions of a depot.</summary>
		public BankAnswer<BankDepotPosition[]> GetDepot(string sIBAN)
		{
			return AnswerList(sIBAN, "Depot", "Depot positions", true,
				a => m_aFolder.m_vPositions.Where(p => p.IBAN == a.IBAN).OrderBy(p => p.Name).Select(p => p.Clone()),
				(a, p) => p.ISIN + " " + p.Name + ": " + p.Quantity.ToString("0.####", CultureInfo.InvariantCulture) + " at "
					+ BankFolder.Money(p.Price, p.Currency) + " (" + BankFolder.Day(p.PriceDate) + ") = " + BankFolder.Money(p.Value, p.Currency),
				"position", "positions");
		}


		/// <summary>The transactions of a depot (purchases and sales), oldest first.</summary>
		public BankAnswer<BankDepotTxn[]> GetDepotTxns(string sIBAN)
		{
			return AnswerList(sIBAN, "Depot transactions", "Depot transactions", true,
				a => m_aFolder.m_vDepotTxns.Where(t => t.IBAN == a.IBAN).OrderBy(t => t.Date).Select(t => t.Clone()),
				(a, t) => t.Id + " " + BankFolder.Day(t.Date) + " " + t.ISIN + " " + t.Name + ": " + t.Quantity.ToString("0.####", CultureInfo.InvariantCulture)
					+ " at " + BankFolder.Money(t.Price, t.Currency) + " = " + BankFolder.Money(t.Amount, t.Currency),
				"transaction", "transactions");
		}


		/// <summary>The assets the bank reports with an account (its latest valuation of each).</summary>
		public BankAnswer<BankAsset[]> GetAssets(string sIBAN)
		{
			return AnswerList(sIBAN, "Assets", "Assets", false,
				a => m_aFolder.m_vAssets.Where(x => x.IBAN == a.IBAN).OrderBy(x => x.Name).Select(x => x.Clone()),
				(a, x) => x.Name + ": " + BankFolder.Money(x.Value, x.Currency) + " (" + BankFolder.Day(x.Date) + ")", "asset", "assets");
		}


		/// <summary>The bank's exchange rates (as BankFolder.GetExchangeRates, kept in this session's traces).</summary>
		public BankAnswer<BankRate[]> GetExchangeRates()
		{
			BankAnswer<BankRate[]> aAnswer = m_aFolder.GetExchangeRates();
			m_vTraces.Add(aAnswer.Trace);
			return aAnswer;
		}


		/// <summary>Sends a transfer: the bank checks it (account, amount, currency, the payee's IBAN, the limit) and books it, or refuses it.</summary>
		public BankAnswer<BankOrderReceipt> SendTransfer(BankTransfer aTransfer)
		{
			return SendTransfers(new BankTransfer[] { aTransfer }, "Transfer");
		}


		/// <summary>Sends a batch of transfers (one collective order): all are booked, or, when one is refused, none.</summary>
		public BankAnswer<BankOrderReceipt> SendTransfers(BankTransfer[] vTransfers)
		{
			return SendTransfers(vTransfers, "Batch of transfers");
		}


		/// <summary>Sends a new standing order (Id empty) or a change of one (Id set; its account stays). The receipt's OrderId is its id.</summary>
		public BankAnswer<BankOrderReceipt> SendStandingOrder(BankStandingOrder aOrder)
		{
			lock (m_aFolder.SyncRoot) {
				bool fNew = string.IsNullOrEmpty(aOrder?.Id);
				BankTrace aTrace = Begin(fNew ? "New standing order" : "Changed standing order " + aOrder.Id, (fNew ? "New standing order" : "Change standing order " + aOrder?.Id) + " from " + BankIban.Format(aOrder?.IBAN));
				if (aOrder == null) return BankFolder.Refuse<BankOrderReceipt>(aTrace, BankError.BadOrder, "The order is empty.");
				aTrace.Request.Add(FormatSto(aOrder));
				BankStandingOrder aOld = null;
				if (!fNew) {
					aOld = m_aFolder.m_vStos.FirstOrDefault(o => o.Id == aOrder.Id && m_aFolder.CustomerAccts(BankCode, Login).Any(a => a.IBAN == o.IBAN));
					if (aOld == null) return BankFolder.Refuse<BankOrderReceipt>(aTrace, BankError.UnknownOrder, "The standing order " + aOrder.Id + " is unknown.");
				}
				BankAccount aAcct = CheckAcct(aTrace, aOld != null ? aOld.IBAN : aOrder.IBAN, out BankAnswer<BankOrderReceipt> aRefused);
				if (aAcct == null) return aRefused;
				if (aOrder.FirstDate == default(DateTime)) return BankFolder.Refuse<BankOrderReceipt>(aTrace, BankError.BadOrder, "The standing order has no first date.");
				if (aOrder.IntervalMonths < 1 || aOrder.IntervalMonths > 12) return BankFolder.Refuse<BankOrderReceipt>(aTrace, BankError.BadOrder, "The interval must be 1 to 12 months.");
				if (aOrder.LastDate != null && aOrder.LastDate.Value.Date < aOrder.FirstDate.Date) return BankFolder.Refuse<BankOrderReceipt>(aTrace, BankError.BadOrder, "The last date lies before the first date.");
				BankTransfer aPayment = new BankTransfer { FromIBAN = aAcct.IBAN, PayeeName = aOrder.PayeeName, PayeeIBAN = aOrder.PayeeIBAN, Amount = aOrder.Amount, Currency = aOrder.Currency, Purpose = aOrder.Purpose };
				// the limit is checked when a payment falls due, not now
				BankError nError = m_aFolder.CheckTransfer(aAcct, aPayment, null, out string sWhy);
				if (nError != BankError.None) return BankFolder.Refuse<BankOrderReceipt>(aTrace, nError, sWhy);

				BankStandingOrder aSto = aOld ?? new BankStandingOrder { Id = m_aFolder.NewId("S"), IBAN = aAcct.IBAN };
				aSto.PayeeName = aOrder.PayeeName.Trim();
				aSto.PayeeIBAN = BankIban.Normalize(aOrder.PayeeIBAN);
				aSto.PayeeBIC = aOrder.PayeeBIC;
				aSto.Amount = aOrder.Amount;
				aSto.Currency = aAcct.Currency;
				aSto.Purpose = aOrder.Purpose;
				aSto.FirstDate = aOrder.FirstDate.Date;
				aSto.IntervalMonths = aOrder.IntervalMonths;
				aSto.LastDate = aOrder.LastDate?.Date;
				aSto.NextDate = aSto.FirstDate;
				DateTime tToday = DateTime.Today;
				while (aSto.NextDate < tToday) aSto.NextDate = BankFolder.NextDate(aSto);
				if (aOld == null) m_aFolder.m_vStos.Add(aSto);
				m_aFolder.Save();
				aTrace.Response.Add(FormatSto(aSto));
				return BankFolder.Take(aTrace, new BankOrderReceipt { OrderId = aSto.Id }, (fNew ? "Standing order " + aSto.Id + " set up" : "Standing order " + aSto.Id + " changed") + ", next payment " + BankFolder.Day(aSto.NextDate) + ".");
			}
		}


		/// <summary>Deletes a standing order of one of the customer's accounts.</summary>
		public BankAnswer<BankOrderReceipt> DeleteStandingOrder(string sIBAN, string sId)
		{
			lock (m_aFolder.SyncRoot) {
				BankTrace aTrace = Begin("Delete standing order " + sId, "Delete standing order " + sId + " of " + BankIban.Format(sIBAN));
				BankAccount aAcct = CheckAcct(aTrace, sIBAN, out BankAnswer<BankOrderReceipt> aRefused);
				if (aAcct == null) return aRefused;
				BankStandingOrder aSto = m_aFolder.m_vStos.FirstOrDefault(o => o.Id == sId && o.IBAN == aAcct.IBAN);
				if (aSto == null) return BankFolder.Refuse<BankOrderReceipt>(aTrace, BankError.UnknownOrder, "The account " + aAcct.IBAN + " has no standing order " + sId + ".");
				m_aFolder.m_vStos.Remove(aSto);
				m_aFolder.Save();
				return BankFolder.Take(aTrace, new BankOrderReceipt { OrderId = aSto.Id }, "Standing order " + aSto.Id + " deleted.");
			}
		}


		// ----- inside the session -----


		private BankAnswer<BankOrderReceipt> SendTransfers(BankTransfer[] vTransfers, string sTitle)
		{
			lock (m_aFolder.SyncRoot) {
				string sFrom = vTransfers != null && vTransfers.Length > 0 && vTransfers[0] != null ? vTransfers[0].FromIBAN : null;
				BankTrace aTrace = Begin(sTitle + " from " + BankIban.Format(sFrom), sTitle + " from " + BankIban.Format(sFrom));
				if (vTransfers == null || vTransfers.Length == 0 || vTransfers.Any(t => t == null)) return BankFolder.Refuse<BankOrderReceipt>(aTrace, BankError.BadOrder, "The order holds no transfer.");
				foreach (BankTransfer aTransfer in vTransfers) {
					aTrace.Request.Add(BankFolder.Money(aTransfer.Amount, string.IsNullOrEmpty(aTransfer.Currency) ? "" : aTransfer.Currency).TrimEnd() + " from " + BankIban.Format(aTransfer.FromIBAN)
						+ " to " + aTransfer.PayeeName + " (" + BankIban.Format(aTransfer.PayeeIBAN) + ")" + (string.IsNullOrEmpty(aTransfer.Purpose) ? "" : " \"" + aTransfer.Purpose + "\""));
				}
				// check all first: a collective order is booked whole or not at all
				Dictionary<string, decimal> vDebited = new Dictionary<string, decimal>();
				for (int i = 0; i < vTransfers.Length; i++) {
					BankTransfer aTransfer = vTransfers[i];
					string sPrefix = vTransfers.Length > 1 ? "Transfer " + (i + 1) + ": " : string.Empty;
					BankAccount aFrom = FindCustomerAcct(aTransfer.FromIBAN);
					if (aFrom == null) return BankFolder.Refuse<BankOrderReceipt>(aTrace, BankError.UnknownAccount, sPrefix + "The account " + aTransfer.FromIBAN + " is not one of " + Name + "'s accounts.");
					vDebited.TryGetValue(aFrom.IBAN, out decimal dBefore);
					BankError nError = m_aFolder.CheckTransfer(aFrom, aTransfer, dBefore, out string sWhy);
					if (nError != BankError.None) return BankFolder.Refuse<BankOrderReceipt>(aTrace, nError, sPrefix + sWhy);
					vDebited[aFrom.IBAN] = dBefore + aTransfer.Amount;
				}
				// The orders are booked at once, with no TAN and no EBICS signature asked for,
				// where a real FinTS server usually asks for a TAN and a real EBICS server for the
				// customer's signature.
				BankOrderReceipt aReceipt = new BankOrderReceipt { OrderId = m_aFolder.NewId("O") };
				DateTime tToday = DateTime.Today;
				foreach (BankTransfer aTransfer in vTransfers) {
					List<BankEntry> vBooked = m_aFolder.BookTransfer(FindCustomerAcct(aTransfer.FromIBAN), aTransfer, tToday);
					aReceipt.EntryIds.Add(vBooked[0].Id);
					foreach (BankEntry aEntry in vBooked) aTrace.Response.Add("Booked " + BankFolder.FormatEntry(aEntry));
				}
				m_aFolder.Save();
				return BankFolder.Take(aTrace, aReceipt, (vTransfers.Length == 1 ? "Transfer" : vTransfers.Length + " transfers") + " booked (order " + aReceipt.OrderId + ").");
			}
		}


		/// <summary>A new trace of this session with its first request lines.</summary>
		private BankTrace Begin(string sTitle, string sRequest)
		{
			BankTrace aTrace = new BankTrace(sTitle);
			aTrace.Request.Add(Kind + " " + BankCode + " " + Login + ": " + sRequest);
			m_vTraces.Add(aTrace);
			return aTrace;
		}


		/// <summary>One of the customer's accounts, or null.</summary>
		private BankAccount FindCustomerAcct(string sIBAN)
		{
			BankAccount aAcct = m_aFolder.FindAcct(sIBAN);
			if (aAcct == null || aAcct.BankCode != BankCode || !aAcct.Customers.Contains(Login)) return null;
			return aAcct;
		}


		/// <summary>One of the customer's accounts; null with a refused answer when it isn't.</summary>
		private BankAccount CheckAcct<T>(BankTrace aTrace, string sIBAN, out BankAnswer<T> aRefused)
		{
			aRefused = null;
			BankAccount aAcct = FindCustomerAcct(sIBAN);
			if (aAcct == null) aRefused = BankFolder.Refuse<T>(aTrace, BankError.UnknownAccount, "The account " + sIBAN + " is not one of " + Name + "'s accounts.");
			return aAcct;
		}


		/// <summary>Answers a list that the bank keeps per account (a depot's lists only for a depot), an item a response line.</summary>
		private BankAnswer<T[]> AnswerList<T>(string sIBAN, string sTitle, string sRequest, bool fDepot,
			Func<BankAccount, IEnumerable<T>> fnItems, Func<BankAccount, T, string> fnLine, string sOne, string sMany)
		{
			lock (m_aFolder.SyncRoot) {
				BankTrace aTrace = Begin(sTitle + " " + BankIban.Format(sIBAN), sRequest + " of " + BankIban.Format(sIBAN));
				BankAccount aAcct = CheckAcct(aTrace, sIBAN, out BankAnswer<T[]> aRefused);
				if (aAcct == null) return aRefused;
				if (fDepot && aAcct.Kind != BankAccountKind.Depot) return BankFolder.Refuse<T[]>(aTrace, BankError.WrongAccountKind, "The account " + aAcct.IBAN + " is not a depot.");
				T[] vItems = fnItems(aAcct).ToArray();
				foreach (T aItem in vItems) aTrace.Response.Add(fnLine(aAcct, aItem));
				return BankFolder.Take(aTrace, vItems, BankFolder.Count(vItems.Length, sOne, sMany) + ".");
			}
		}


		private string AnsweredKey(BankAccount aAcct)
		{
			return Login + "|" + aAcct.IBAN;
		}


		/// <summary>Answers entries and remembers the last one answered to this customer for this account.</summary>
		private BankAnswer<BankEntry[]> AnswerEntries(BankTrace aTrace, BankAccount aAcct, IEnumerable<BankEntry> vFound)
		{
			BankEntry[] vEntries = vFound.OrderBy(e => e.Seq).Select(e => e.Clone()).ToArray();
			foreach (BankEntry aEntry in vEntries) aTrace.Response.Add(BankFolder.FormatEntry(aEntry));
			aTrace.Response.Add("Balance: " + BankFolder.Money(aAcct.Balance, aAcct.Currency));
			string sKey = AnsweredKey(aAcct);
			m_aFolder.m_aState.Answered.TryGetValue(sKey, out long nLast);
			long nNow = Math.Max(nLast, vEntries.Length == 0 ? 0 : vEntries.Max(e => e.Seq));
			if (nNow != nLast) {
				m_aFolder.m_aState.Answered[sKey] = nNow;
				m_aFolder.Save();
			}
			return BankFolder.Take(aTrace, vEntries, BankFolder.Count(vEntries.Length, "entry", "entries") + ".");
		}


		private static string FormatSto(BankStandingOrder aSto)
		{
			return (string.IsNullOrEmpty(aSto.Id) ? "(new)" : aSto.Id) + " " + BankFolder.Money(aSto.Amount, aSto.Currency ?? string.Empty).TrimEnd()
				+ " every " + aSto.IntervalMonths + " month(s) to " + aSto.PayeeName + " (" + BankIban.Format(aSto.PayeeIBAN) + ")"
				+ (string.IsNullOrEmpty(aSto.Purpose) ? string.Empty : " \"" + aSto.Purpose + "\"")
				+ ", first " + BankFolder.Day(aSto.FirstDate) + (aSto.NextDate == default(DateTime) ? string.Empty : ", next " + BankFolder.Day(aSto.NextDate))
				+ (aSto.LastDate == null ? string.Empty : ", last " + BankFolder.Day(aSto.LastDate.Value));
		}
	}
}
