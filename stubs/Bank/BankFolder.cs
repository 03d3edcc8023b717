// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Galvira.StandIn.Bank
{
	/// <summary>
	/// The bank: the folder of JSON files that holds its banks, customers, accounts, booked entries, standing orders, paychecks,
	/// depot positions and transactions, assets and exchange rates. Customers log in here; a session then asks and orders. Every change is written back
	/// to the folder at once, so the bank survives restarts. One object per folder in a process.
	/// </summary>
	public class BankFolder
	{
		/// <summary>Wrong PINs in a row that lock a customer's access.</summary>
		public const int MAXFAILEDLOGINS = 3;

		internal const string BANKSFILE = "banks.json";
		internal const string CUSTOMERSFILE = "customers.json";
		internal const string ACCOUNTSFILE = "accounts.json";
		internal const string ENTRIESFILE = "entries.json";
		internal const string STANDINGORDERSFILE = "standingorders.json";
		internal const string PAYCHECKSFILE = "paychecks.json";
		internal const string DEPOTFILE = "depot.json";
		internal const string DEPOTTXNSFILE = "depottxns.json";
		internal const string ASSETSFILE = "assets.json";
		internal const string RATESFILE = "rates.json";
		internal const string STATEFILE = "state.json";

		private static readonly Dictionary<string, BankFolder> s_vOpen = new Dictionary<string, BankFolder>();

		private readonly string m_sFolder;
		internal List<BankInfo> m_vBanks;
		internal List<BankCustomer> m_vCustomers;
		internal List<BankAccount> m_vAccts;
		internal List<BankEntry> m_vEntries;
		internal List<BankStandingOrder> m_vStos;
		internal List<BankPayCheck> m_vPayChecks;
		internal List<BankDepotPosition> m_vPositions;
		internal List<BankDepotTxn> m_vDepotTxns;
		internal List<BankAsset> m_vAssets;
		internal List<BankRate> m_vRates;
		internal BankState m_aState;


		private BankFolder(string sFolder)
		{
			m_sFolder = sFolder;
		}


		/// <summary>
		/// Opens the bank in a folder (banks.json, customers.json and accounts.json are required, the other files may be missing).
		/// Throws DirectoryNotFoundException, FileNotFoundException or InvalidDataException (with a text to show) when it can't.
		/// </summary>
		public static BankFolder Open(string sFolder)
		{
			if (string.IsNullOrWhiteSpace(sFolder)) throw new DirectoryNotFoundException("No bank folder is set.");
			string sPath = Path.GetFullPath(sFolder);
			if (!Directory.Exists(sPath)) throw new DirectoryNotFoundException("The bank folder " + sPath + " doesn't exist.");
			lock (s_vOpen) {
				if (!s_vOpen.TryGetValue(sPath, out BankFolder aBank)) {
					aBank = new BankFolder(sPath);
					s_vOpen[sPath] = aBank;
				}
				lock (aBank.SyncRoot) {
					try {
						aBank.Load();
					}
					catch {
						s_vOpen.Remove(sPath);
						throw;
					}
				}
				return aBank;
			}
		}


		/// <summary>The folder's full path.</summary>
		public string Folder
		{
			get { return m_sFolder; }
		}


		/// <summary>The banks of the folder.</summary>
		public BankInfo[] GetBanks()
		{
			lock (SyncRoot) return m_vBanks.Select(b => b.Clone()).ToArray();
		}


		/// <summary>
		/// Logs a FinTS customer in: the bank by its bank code (BLZ) or BIC, the customer's login and PIN.
		/// A wrong PIN, an unknown bank or customer and a locked access are refused; 3 wrong PINs in a row lock the access.
		/// The folder is read again first (a try or a test may have changed its files).
		/// </summary>
		public BankAnswer<BankSession> LogIn(string sBankCode, string sLogin, string sPin)
		{
			lock (SyncRoot) {
				Load();
				BankTrace aTrace = new BankTrace("Log in " + sLogin + " at " + sBankCode + " (FinTS)");
				aTrace.Request.Add("Dialog initialisation (FinTS)");
				aTrace.Request.Add("Bank: " + sBankCode);
				aTrace.Request.Add("Login: " + sLogin);
				aTrace.Request.Add("PIN: " + Mask(sPin));
				BankInfo aBank = FindBank(sBankCode);
				if (aBank == null) return Refuse<BankSession>(aTrace, BankError.UnknownBank, "The bank " + sBankCode + " is unknown.");
				BankCustomer aCustomer = m_vCustomers.FirstOrDefault(c => !c.IsEbics && c.BankCode == aBank.BankCode && c.Login == sLogin);
				if (aCustomer == null) return Refuse<BankSession>(aTrace, BankError.UnknownCustomer, "The login " + sLogin + " is unknown at " + aBank.Name + ".");
				return CheckPin(aTrace, aBank, aCustomer, sPin);
			}
		}


		/// <summary>Logs an EBICS customer in: host id, partner id, user id and the password of the customer's keys. Refused as LogIn.</summary>
		public BankAnswer<BankSession> LogInEbics(string sHostId, string sPartnerId, string sUserId, string sPin)
		{
			lock (SyncRoot) {
				Load();
				BankTrace aTrace = new BankTrace("Log in " + sUserId + " at " + sHostId + " (EBICS)");
				aTrace.Request.Add("HEV / INI check (EBICS)");
				aTrace.Request.Add("Host: " + sHostId);
				aTrace.Request.Add("Partner: " + sPartnerId);
				aTrace.Request.Add("User: " + sUserId);
				aTrace.Request.Add("Password: " + Mask(sPin));
				List<BankCustomer> vHost = m_vCustomers.Where(c => c.IsEbics && string.Equals(c.HostId, sHostId, StringComparison.OrdinalIgnoreCase)).ToList();
				if (vHost.Count == 0) return Refuse<BankSession>(aTrace, BankError.UnknownBank, "The EBICS host " + sHostId + " is unknown.");
				BankCustomer aCustomer = vHost.FirstOrDefault(c => c.PartnerId == sPartnerId && c.UserId == sUserId);
				if (aCustomer == null) return Refuse<BankSession>(aTrace, BankError.UnknownCustomer, "The partner " + sPartnerId + " with user " + sUserId + " is unknown at the host " + sHostId + ".");
				BankInfo aBank = FindBank(aCustomer.BankCode);
				if (aBank == null) return Refuse<BankSession>(aTrace, BankError.UnknownBank, "The bank " + aCustomer.BankCode + " is unknown.");
				return CheckPin(aTrace, aBank, aCustomer, sPin);
			}
		}


		/// <summary>The exchange rates the bank publishes (no log-in needed).</summary>
		public BankAnswer<BankRate[]> GetExchangeRates()
		{
			lock (SyncRoot) {
				BankTrace aTrace = new BankTrace("Exchange rates");
				aTrace.Request.Add("Exchange rates");
				BankRate[] vRates = m_vRates.OrderBy(r => r.BaseCurrency).ThenBy(r => r.Currency).Select(r => r.Clone()).ToArray();
				foreach (BankRate aRate in vRates) {
					aTrace.Response.Add("1 " + aRate.BaseCurrency + " = " + aRate.Rate.ToString("0.######", CultureInfo.InvariantCulture) + " " + aRate.Currency + " (" + Day(aRate.Date) + ")");
				}
				return Take(aTrace, vRates, Count(vRates.Length, "exchange rate", "exchange rates") + ".");
			}
		}


		/// <summary>
		/// The bank's end of day: executes the standing orders due up to a date (each due payment booked as a transfer on its date),
		/// moves their next dates on and writes the folder. A payment the account doesn't cover is not executed (its date moves on too).
		/// The receipt names the booked entries on the ordering accounts.
		/// </summary>
		public BankAnswer<BankOrderReceipt> RunStandingOrders(DateTime tUntil)
		{
			lock (SyncRoot) {
				BankTrace aTrace = new BankTrace("Standing orders due until " + Day(tUntil));
				aTrace.Request.Add("Execute standing orders due until " + Day(tUntil));
				BankOrderReceipt aReceipt = new BankOrderReceipt { OrderId = NewId("R") };
				foreach (BankStandingOrder aSto in m_vStos.OrderBy(o => o.NextDate).ToList()) {
					while (aSto.NextDate.Date <= tUntil.Date && (aSto.LastDate == null || aSto.NextDate.Date <= aSto.LastDate.Value.Date)) {
						BankAccount aFrom = FindAcct(aSto.IBAN);
						BankTransfer aTransfer = new BankTransfer {
							FromIBAN = aSto.IBAN, PayeeName = aSto.PayeeName, PayeeIBAN = aSto.PayeeIBAN, PayeeBIC = aSto.PayeeBIC,
							Amount = aSto.Amount, Currency = aSto.Currency, Purpose = aSto.Purpose, EndToEndId = "STO " + aSto.Id,
						};
						string sWhy = null;
						BankError nError = aFrom == null ? BankError.UnknownAccount : CheckTransfer(aFrom, aTransfer, 0, out sWhy);
						if (nError == BankError.None) {
							List<BankEntry> vBooked = BookTransfer(aFrom, aTransfer, aSto.NextDate.Date);
							aReceipt.EntryIds.Add(vBooked[0].Id);
							foreach (BankEntry aEntry in vBooked) aTrace.Response.Add("Booked " + FormatEntry(aEntry));
						}
						else {
							aTrace.Response.Add("Not executed " + aSto.Id + " of " + Day(aSto.NextDate) + ": " + (aFrom == null ? "the account " + aSto.IBAN + " is gone." : sWhy));
						}
						aSto.NextDate = NextDate(aSto);
					}
				}
				Save();
				return Take(aTrace, aReceipt, Count(aReceipt.EntryIds.Count, "standing order payment", "standing order payments") + " booked.");
			}
		}


		// ----- inside the bank -----


		/// <summary>The lock that every request holds.</summary>
		internal object SyncRoot
		{
			get { return this; }
		}


		private BankAnswer<BankSession> CheckPin(BankTrace aTrace, BankInfo aBank, BankCustomer aCustomer, string sPin)
		{
			if (aCustomer.Locked) {
				return Refuse<BankSession>(aTrace, BankError.Locked, "The access of " + aCustomer.Login + " is locked. " + aBank.Name + " must unlock it.");
			}
			if (aCustomer.Pin != sPin) {
				aCustomer.FailedLogins++;
				string sMessage;
				if (aCustomer.FailedLogins >= MAXFAILEDLOGINS) {
					aCustomer.Locked = true;
					sMessage = "The PIN is wrong. After " + MAXFAILEDLOGINS + " wrong PINs the access is locked.";
				}
				else {
					int nLeft = MAXFAILEDLOGINS - aCustomer.FailedLogins;
					sMessage = "The PIN is wrong. " + nLeft + (nLeft == 1 ? " try is" : " tries are") + " left before the access is locked.";
				}
				Save();
				return Refuse<BankSession>(aTrace, BankError.WrongPin, sMessage);
			}
			if (aCustomer.FailedLogins != 0) {
				aCustomer.FailedLogins = 0;
				Save();
			}
			BankSession aSession = new BankSession(this, aBank, aCustomer);
			aTrace.Response.Add("Customer: " + aCustomer.Name);
			aTrace.Response.Add("Bank: " + aBank.Name + " (" + aBank.BankCode + ", " + aBank.BIC + ")");
			aTrace.Response.Add("Accounts: " + CustomerAccts(aBank.BankCode, aCustomer.Login).Count().ToString(CultureInfo.InvariantCulture));
			BankAnswer<BankSession> aAnswer = Take(aTrace, aSession, "Logged in as " + aCustomer.Name + ".");
			aSession.Traces.Add(aTrace);
			return aAnswer;
		}


		/// <summary>A taken answer; the message ends the response.</summary>
		internal static BankAnswer<T> Take<T>(BankTrace aTrace, T aValue, string sMessage)
		{
			aTrace.Response.Add("OK: " + sMessage);
			return new BankAnswer<T>(aTrace, aValue, BankError.None, sMessage);
		}


		/// <summary>A refused answer; the message ends the response.</summary>
		internal static BankAnswer<T> Refuse<T>(BankTrace aTrace, BankError nError, string sMessage)
		{
			aTrace.Response.Add("Refused (" + nError + "): " + sMessage);
			return new BankAnswer<T>(aTrace, default(T), nError, sMessage);
		}


		/// <summary>Reads every file of the folder; entries without Seq or Id get them (in booking date order) and are written back.</summary>
		internal void Load()
		{
			m_vBanks = BankJson.Read<List<BankInfo>>(m_sFolder, BANKSFILE, true);
			m_vCustomers = BankJson.Read<List<BankCustomer>>(m_sFolder, CUSTOMERSFILE, true);
			m_vAccts = BankJson.Read<List<BankAccount>>(m_sFolder, ACCOUNTSFILE, true);
			m_vEntries = BankJson.Read<List<BankEntry>>(m_sFolder, ENTRIESFILE, false);
			m_vStos = BankJson.Read<List<BankStandingOrder>>(m_sFolder, STANDINGORDERSFILE, false);
			m_vPayChecks = BankJson.Read<List<BankPayCheck>>(m_sFolder, PAYCHECKSFILE, false);
			m_vPositions = BankJson.Read<List<BankDepotPosition>>(m_sFolder, DEPOTFILE, false);
			m_vDepotTxns = BankJson.Read<List<BankDepotTxn>>(m_sFolder, DEPOTTXNSFILE, false);
			m_vAssets = BankJson.Read<List<BankAsset>>(m_sFolder, ASSETSFILE, false);
			m_vRates = BankJson.Read<List<BankRate>>(m_sFolder, RATESFILE, false);
			m_aState = BankJson.Read<BankState>(m_sFolder, STATEFILE, false);
			m_vBanks.RemoveAll(b => b == null);
			m_vCustomers.RemoveAll(c => c == null);
			m_vAccts.RemoveAll(a => a == null);
			m_vEntries.RemoveAll(e => e == null);
			m_vStos.RemoveAll(o => o == null);
			m_vPayChecks.RemoveAll(p => p == null);
			m_vPositions.RemoveAll(p => p == null);
			m_vDepotTxns.RemoveAll(t => t == null);
			m_vAssets.RemoveAll(a => a == null);
			m_vRates.RemoveAll(r => r == null);
			if (m_aState.Answered == null) m_aState.Answered = new Dictionary<string, long>();
			if (m_vBanks.Count == 0) throw new InvalidDataException("The bank folder " + m_sFolder + " names no bank in " + BANKSFILE + ".");

			foreach (BankAccount aAcct in m_vAccts) {
				aAcct.IBAN = BankIban.Normalize(aAcct.IBAN);
				if (aAcct.Customers == null) aAcct.Customers = new List<string>();
				if (!BankIban.IsValid(aAcct.IBAN)) throw new InvalidDataException(ACCOUNTSFILE + ": the IBAN " + aAcct.IBAN + " is not valid.");
				BankInfo aBank = FindBank(aAcct.BankCode) ?? FindBank(aAcct.BIC);
				if (aBank == null) throw new InvalidDataException(ACCOUNTSFILE + ": the account " + aAcct.IBAN + " names no bank of " + BANKSFILE + ".");
				aAcct.BankCode = aBank.BankCode;
				if (string.IsNullOrEmpty(aAcct.BIC)) aAcct.BIC = aBank.BIC;
				if (string.IsNullOrEmpty(aAcct.Currency)) aAcct.Currency = "EUR";
			}
			foreach (BankCustomer aCustomer in m_vCustomers) {
				if (aCustomer.IsEbics && string.IsNullOrEmpty(aCustomer.Login)) aCustomer.Login = aCustomer.UserId;
				if (string.IsNullOrEmpty(aCustomer.Kind)) aCustomer.Kind = BankCustomerKind.FinTS;
			}

			bool fChanged = false;
			foreach (BankEntry aEntry in m_vEntries.Where(e => e.Seq == 0).OrderBy(e => e.BookingDate).ToList()) {
				aEntry.Seq = ++m_aState.LastSeq;
				fChanged = true;
			}
			foreach (BankEntry aEntry in m_vEntries) {
				aEntry.IBAN = BankIban.Normalize(aEntry.IBAN);
				BankAccount aAcct = FindAcct(aEntry.IBAN);
				if (aAcct == null) throw new InvalidDataException(ENTRIESFILE + ": the entry " + aEntry.Id + " names the unknown account " + aEntry.IBAN + ".");
				if (aEntry.Seq > m_aState.LastSeq) m_aState.LastSeq = aEntry.Seq;
				if (string.IsNullOrEmpty(aEntry.Id)) {
					aEntry.Id = NewId("E");
					fChanged = true;
				}
				if (string.IsNullOrEmpty(aEntry.Currency)) aEntry.Currency = aAcct.Currency;
				if (aEntry.ValueDate == default(DateTime)) aEntry.ValueDate = aEntry.BookingDate;
			}
			foreach (BankStandingOrder aSto in m_vStos) {
				aSto.IBAN = BankIban.Normalize(aSto.IBAN);
				if (string.IsNullOrEmpty(aSto.Id)) {
					aSto.Id = NewId("S");
					fChanged = true;
				}
				if (aSto.NextDate == default(DateTime)) aSto.NextDate = aSto.FirstDate;
				if (aSto.IntervalMonths < 1) aSto.IntervalMonths = 1;
			}
			foreach (BankPayCheck aPayCheck in m_vPayChecks) aPayCheck.IBAN = BankIban.Normalize(aPayCheck.IBAN);
			foreach (BankDepotPosition aPosition in m_vPositions) aPosition.IBAN = BankIban.Normalize(aPosition.IBAN);
			foreach (BankDepotTxn aTxn in m_vDepotTxns) aTxn.IBAN = BankIban.Normalize(aTxn.IBAN);
			foreach (BankAsset aAsset in m_vAssets) aAsset.IBAN = BankIban.Normalize(aAsset.IBAN);
			if (fChanged) Save();
		}


		/// <summary>Writes every file the bank changes.</summary>
		internal void Save()
		{
			BankJson.Write(m_sFolder, CUSTOMERSFILE, m_vCustomers);
			BankJson.Write(m_sFolder, ACCOUNTSFILE, m_vAccts);
			BankJson.Write(m_sFolder, ENTRIESFILE, m_vEntries);
			BankJson.Write(m_sFolder, STANDINGORDERSFILE, m_vStos);
			BankJson.Write(m_sFolder, STATEFILE, m_aState);
		}


		/// <summary>The bank with that bank code, BIC (also the 8-character BIC of an 11-character one) or name.</summary>
		internal BankInfo FindBank(string sKey)
		{
			if (string.IsNullOrWhiteSpace(sKey)) return null;
			string sText = sKey.Replace(" ", string.Empty).Trim();
			return m_vBanks.FirstOrDefault(b => b.BankCode == sText)
				?? m_vBanks.FirstOrDefault(b => !string.IsNullOrEmpty(b.BIC) && (string.Equals(b.BIC, sText, StringComparison.OrdinalIgnoreCase)
					|| (b.BIC.Length >= 8 && sText.Length >= 8 && string.Equals(b.BIC.Substring(0, 8), sText.Substring(0, 8), StringComparison.OrdinalIgnoreCase))));
		}


		/// <summary>The account with that IBAN at one of the folder's banks.</summary>
		internal BankAccount FindAcct(string sIBAN)
		{
			string sKey = BankIban.Normalize(sIBAN);
			if (string.IsNullOrEmpty(sKey)) return null;
			return m_vAccts.FirstOrDefault(a => a.IBAN == sKey);
		}


		/// <summary>The accounts a customer may use.</summary>
		internal IEnumerable<BankAccount> CustomerAccts(string sBankCode, string sLogin)
		{
			return m_vAccts.Where(a => a.BankCode == sBankCode && a.Customers.Contains(sLogin));
		}


		/// <summary>A new id, unused in the folder.</summary>
		internal string NewId(string sPrefix)
		{
			string sId;
			do {
				sId = sPrefix + (++m_aState.LastId).ToString(CultureInfo.InvariantCulture);
			}
			while (m_vEntries.Any(e => e.Id == sId) || m_vStos.Any(o => o.Id == sId) || m_vPayChecks.Any(p => p.Id == sId));
			return sId;
		}


		/// <summary>Checks a transfer from an account; dDebitedBefore is what earlier transfers of the same batch take from it (null: the limit is not checked).</summary>
		internal BankError CheckTransfer(BankAccount aFrom, BankTransfer aTransfer, decimal? dDebitedBefore, out string sMessage)
		{
			sMessage = null;
			if (aFrom.Kind == BankAccountKind.Depot) {
				sMessage = "The depot " + aFrom.IBAN + " holds no money to transfer.";
				return BankError.WrongAccountKind;
			}
			if (aTransfer.Amount <= 0 || decimal.Round(aTransfer.Amount, 2) != aTransfer.Amount) {
				sMessage = "The amount " + aTransfer.Amount.ToString(CultureInfo.InvariantCulture) + " is not a positive amount with at most two decimals.";
				return BankError.BadAmount;
			}
			string sCurrency = string.IsNullOrWhiteSpace(aTransfer.Currency) ? aFrom.Currency : aTransfer.Currency.Trim().ToUpperInvariant();
			if (sCurrency != aFrom.Currency) {
				sMessage = "The account " + aFrom.IBAN + " is kept in " + aFrom.Currency + ", not in " + sCurrency + ".";
				return BankError.CurrencyMismatch;
			}
			if (string.IsNullOrWhiteSpace(aTransfer.PayeeName)) {
				sMessage = "The payee's name is missing.";
				return BankError.BadOrder;
			}
			if (!BankIban.IsValid(aTransfer.PayeeIBAN)) {
				sMessage = "The payee's IBAN " + aTransfer.PayeeIBAN + " is not valid (its format or checksum is wrong).";
				return BankError.BadIban;
			}
			if (BankIban.Normalize(aTransfer.PayeeIBAN) == aFrom.IBAN) {
				sMessage = "The payee's account is the ordering account.";
				return BankError.BadOrder;
			}
			BankAccount aTo = FindAcct(aTransfer.PayeeIBAN);
			if (aTo != null && aTo.Kind == BankAccountKind.Depot) {
				sMessage = "The payee's account " + aTo.IBAN + " is a depot; it takes no money.";
				return BankError.WrongAccountKind;
			}
			if (aTo != null && Convert(aTransfer.Amount, aFrom.Currency, aTo.Currency) == null) {
				sMessage = "No exchange rate converts " + aFrom.Currency + " into " + aTo.Currency + " of the payee's account.";
				return BankError.CurrencyMismatch;
			}
			if (aFrom.Limit.HasValue && dDebitedBefore.HasValue && aFrom.Balance - dDebitedBefore.Value - aTransfer.Amount < -aFrom.Limit.Value) {
				sMessage = "The account " + aFrom.IBAN + " doesn't cover " + Money(aTransfer.Amount, aFrom.Currency) + ": its balance is "
					+ Money(aFrom.Balance - dDebitedBefore.Value, aFrom.Currency) + ", its limit " + Money(aFrom.Limit.Value, aFrom.Currency) + ".";
				return BankError.InsufficientFunds;
			}
			return BankError.None;
		}


		/// <summary>Books a checked transfer: the debit on the ordering account and, when the payee's account is at this bank, the credit there. Doesn't save.</summary>
		internal List<BankEntry> BookTransfer(BankAccount aFrom, BankTransfer aTransfer, DateTime tDate)
		{
			List<BankEntry> vBooked = new List<BankEntry>();
			BankAccount aTo = FindAcct(aTransfer.PayeeIBAN);
			BankEntry aDebit = new BankEntry {
				Id = NewId("E"), Seq = ++m_aState.LastSeq, IBAN = aFrom.IBAN, BookingDate = tDate, ValueDate = tDate,
				Amount = -aTransfer.Amount, Currency = aFrom.Currency,
				CounterpartyName = aTransfer.PayeeName.Trim(), CounterpartyIBAN = BankIban.Normalize(aTransfer.PayeeIBAN),
				CounterpartyBIC = string.IsNullOrWhiteSpace(aTransfer.PayeeBIC) ? aTo?.BIC : aTransfer.PayeeBIC.Trim(),
				Purpose = aTransfer.Purpose, EndToEndId = aTransfer.EndToEndId,
			};
			m_vEntries.Add(aDebit);
			aFrom.Balance += aDebit.Amount;
			vBooked.Add(aDebit);
			if (aTo != null) {
				decimal dCredit = Convert(aTransfer.Amount, aFrom.Currency, aTo.Currency).Value;
				BankEntry aCredit = new BankEntry {
					Id = NewId("E"), Seq = ++m_aState.LastSeq, IBAN = aTo.IBAN, BookingDate = tDate, ValueDate = tDate,
					Amount = dCredit, Currency = aTo.Currency,
					CounterpartyName = aFrom.Owner, CounterpartyIBAN = aFrom.IBAN, CounterpartyBIC = aFrom.BIC,
					Purpose = aTransfer.Purpose, EndToEndId = aTransfer.EndToEndId,
				};
				m_vEntries.Add(aCredit);
				aTo.Balance += aCredit.Amount;
				vBooked.Add(aCredit);
			}
			return vBooked;
		}


		/// <summary>An amount in another currency by the folder's exchange rates (rounded to cents); null when no rate converts it.</summary>
		internal decimal? Convert(decimal dAmount, string sFrom, string sTo)
		{
			if (sFrom == sTo) return dAmount;
			decimal? dRate = RateOf(sFrom, sTo);
			if (dRate == null) {
				// through a base currency that quotes both
				foreach (string sBase in m_vRates.Select(r => r.BaseCurrency).Distinct()) {
					decimal? dIn = RateOf(sFrom, sBase), dOut = RateOf(sBase, sTo);
					if (dIn != null && dOut != null) {
						dRate = dIn * dOut;
						break;
					}
				}
			}
			if (dRate == null) return null;
			return decimal.Round(dAmount * dRate.Value, 2, MidpointRounding.AwayFromZero);
		}


		/// <summary>Units of sTo for one sFrom from a direct or inverse rate (the latest one), or null.</summary>
		private decimal? RateOf(string sFrom, string sTo)
		{
			BankRate aDirect = m_vRates.Where(r => r.BaseCurrency == sFrom && r.Currency == sTo && r.Rate > 0).OrderByDescending(r => r.Date).FirstOrDefault();
			if (aDirect != null) return aDirect.Rate;
			BankRate aInverse = m_vRates.Where(r => r.BaseCurrency == sTo && r.Currency == sFrom && r.Rate > 0).OrderByDescending(r => r.Date).FirstOrDefault();
			if (aInverse != null) return 1m / aInverse.Rate;
			return null;
		}


		/// <summary>The date after a standing order's next date, counted from its first date (so the 31st stays the month's end).</summary>
		internal static DateTime NextDate(BankStandingOrder aSto)
		{
			int nMonths = (aSto.NextDate.Year - aSto.FirstDate.Year) * 12 + aSto.NextDate.Month - aSto.FirstDate.Month;
			return aSto.FirstDate.Date.AddMonths(nMonths + Math.Max(1, aSto.IntervalMonths));
		}


		/// <summary>An entry as one trace line.</summary>
		internal static string FormatEntry(BankEntry aEntry)
		{
			return aEntry.Id + " " + Day(aEntry.BookingDate) + " " + BankIban.Format(aEntry.IBAN) + " " + Money(aEntry.Amount, aEntry.Currency)
				+ " " + aEntry.CounterpartyName + (string.IsNullOrEmpty(aEntry.CounterpartyIBAN) ? string.Empty : " (" + BankIban.Format(aEntry.CounterpartyIBAN) + ")")
				+ (string.IsNullOrEmpty(aEntry.Purpose) ? string.Empty : " \"" + aEntry.Purpose + "\"") + (aEntry.Salary ? " [salary]" : string.Empty);
		}


		/// <summary>An amount with its currency for the traces and messages.</summary>
		internal static string Money(decimal dAmount, string sCurrency)
		{
			return dAmount.ToString("0.00", CultureInfo.InvariantCulture) + " " + sCurrency;
		}


		/// <summary>"1 entry", "2 entries": a count with its noun.</summary>
		internal static string Count(int nCount, string sOne, string sMany)
		{
			return nCount.ToString(CultureInfo.InvariantCulture) + " " + (nCount == 1 ? sOne : sMany);
		}


		/// <summary>A date for the traces.</summary>
		internal static string Day(DateTime tDate)
		{
			return tDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}


		private static string Mask(string sPin)
		{
			return string.IsNullOrEmpty(sPin) ? "(none)" : new string('*', sPin.Length);
		}
	}
}
