using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galvira.AppBase;
using Galvira.StandIn.Bank;

namespace Galvira.FinModel
{
	/// <summary>
	/// The model's online layer: it logs the bank contacts in at the bank (the replacement bank of stubs/Bank, whose folder
	/// the setting <c>BankFolder</c> names), sends the outbox's orders, receives accounts, balances, statement entries,
	/// standing orders, paychecks, depot positions and transactions, assets and exchange rates, merges them into the wallet and keeps each exchange
	/// as an online trace. Runs on the caller's thread; no user interface (the PIN comes from the contact or from fnAskPin).
	/// </summary>
	public static class OnlineBanking
	{
		/// <summary>The setting that holds the bank folder's path.</summary>
		public const string SETTING_BANKFOLDER = "BankFolder";

		/// <summary>How far back (days before the last known entry) a statement is asked again; doubles are left out.</summary>
		private const int OVERLAPDAYS = 30;

		private static bool g_fInProgress;


		/// <summary>True while an exchange runs.</summary>
		public static bool InProgress
		{
			get { return g_fInProgress; }
		}


		/// <summary>
		/// The bank folder: the setting <c>BankFolder</c>; without it <c>Bank</c> in the app data folder, made on first use
		/// as a copy of the sample bank shipped beside the program (<c>BankSample</c>).
		/// </summary>
		public static string BankFolderPath
		{
			get
			{
				string sFolder = App.Singleton.Settings.GetValue(SETTING_BANKFOLDER);
				if (!String.IsNullOrWhiteSpace(sFolder))
				{
					return sFolder;
				}
				sFolder = Path.Combine(App.Singleton.AppDataPath, "Bank");
				string sSample = Path.Combine(AppContext.BaseDirectory, "BankSample");
				if (!Directory.Exists(sFolder) && Directory.Exists(sSample))
				{
					Directory.CreateDirectory(sFolder);
					foreach (string sFile in Directory.GetFiles(sSample, "*.json"))
					{
						File.Copy(sFile, Path.Combine(sFolder, Path.GetFileName(sFile)));
					}
				}
				return sFolder;
			}
		}


		/// <summary>
		/// Adds a bank contact: logs it in with its PIN (kept with the contact when fSavePin), adds it to the model and
		/// receives its accounts (the first exchange). A refused log-in adds nothing; its error and trace are kept.
		/// </summary>
		public static OnlineResult AddContact(Model aModel, OnlineContact aContact, string sPin, bool fSavePin, IOnlineDocket aDocket)
		{
			OnlineResult aResult = new OnlineResult();
			_Run(aModel, aResult, aDocket, () =>
			{
				BankSession aSession = _LogIn(aModel, aResult, aContact, sPin, aDocket);
				if (aSession == null)
				{
					return;
				}
				aContact.m_Name = aSession.BankName + (aContact.IsEbics ? " (EBICS " : " (") + aSession.Name + ")";
				BankInfo aBankInfo = BankFolder.Open(BankFolderPath).GetBanks().FirstOrDefault(b => b.BankCode == aSession.BankCode);
				aContact.m_BankCode = aSession.BankCode;
				aContact.m_Url = aContact.IsEbics ? aBankInfo?.EbicsUrl : aBankInfo?.FinTSUrl;
				aContact.m_Pin = fSavePin ? sPin : null;
				aModel.Data.Contacts.Add(aContact);
				aContact.Attach(aModel, aModel.Contacts);
				_Exchange(aModel, aResult, aContact, aSession, null, OnlineSendReceiveFlags.ReceiveOnly, aDocket);
			});
			return aResult;
		}


		/// <summary>
		/// Send and receive with bank contacts: sends their accounts' outbox orders (unless ReceiveOnly), then receives
		/// (unless SendOnly) with the exchange rates. vAccts limits it to those accounts (null: all of the contacts').
		/// fnAskPin is asked for the PIN of a contact that keeps none (null answer: the contact is skipped).
		/// </summary>
		public static OnlineResult SendReceive(Model aModel, IEnumerable<OnlineContact> vContacts, Acct[] vAccts, OnlineSendReceiveFlags nFlags,
			Func<OnlineContact, string> fnAskPin, IOnlineDocket aDocket)
		{
			OnlineResult aResult = new OnlineResult();
			_Run(aModel, aResult, aDocket, () =>
			{
				foreach (OnlineContact aContact in vContacts)
				{
					if (vAccts != null && !vAccts.Any(a => a.m_nContactOID == aContact.OID))
					{
						continue;
					}
					string sPin = aContact.HasStoredPin ? aContact.m_Pin : fnAskPin?.Invoke(aContact);
					if (sPin == null)
					{
						aResult.Errors.Add(Txt.Format("OnlineBanking_NoPin", aContact.Name));
						aDocket?.AddLine(aResult.Errors.Last(), "Warning");
						continue;
					}
					BankSession aSession = _LogIn(aModel, aResult, aContact, sPin, aDocket);
					if (aSession != null)
					{
						_Exchange(aModel, aResult, aContact, aSession, vAccts, nFlags, aDocket);
					}
				}
			});
			return aResult;
		}


		/// <summary>Sends outbox orders to their banks (only these; nothing is received).</summary>
		public static OnlineResult SendOrders(Model aModel, OutboxOrder[] vOrders, Func<OnlineContact, string> fnAskPin, IOnlineDocket aDocket)
		{
			Acct[] vAccts = vOrders.Select(o => o.Acct).Where(a => a != null && a.IsOnlineAccount).Distinct().ToArray();
			OnlineContact[] vContacts = aModel.Contacts.Where(c => vAccts.Any(a => a.m_nContactOID == c.OID)).ToArray();
			OnlineResult aResult = new OnlineResult();
			_Run(aModel, aResult, aDocket, () =>
			{
				foreach (OnlineContact aContact in vContacts)
				{
					string sPin = aContact.HasStoredPin ? aContact.m_Pin : fnAskPin?.Invoke(aContact);
					BankSession aSession = sPin == null ? null : _LogIn(aModel, aResult, aContact, sPin, aDocket);
					if (sPin == null)
					{
						aResult.Errors.Add(Txt.Format("OnlineBanking_NoPin", aContact.Name));
					}
					if (aSession != null)
					{
						int nErrors = aResult.Errors.Count;
						_SendOrders(aModel, aResult, aSession, vOrders.Where(o => o.Acct?.m_nContactOID == aContact.OID), aDocket);
						_KeepTrace(aModel, aSession.Traces, Txt.Format("OnlineBanking_SendTitle", aContact.Name), aResult, nErrors);
					}
				}
			});
			foreach (OutboxOrder aOrder in vOrders.Where(o => o.Acct == null || !o.Acct.IsOnlineAccount))
			{
				aResult.Errors.Add(Txt.Format("OnlineBanking_OfflineOrder", aOrder.Name));
			}
			return aResult;
		}


		/// <summary>Runs an exchange: one at a time, the model saved once at its end.</summary>
		private static void _Run(Model aModel, OnlineResult aResult, IOnlineDocket aDocket, Action fnRun)
		{
			if (g_fInProgress)
			{
				aResult.Errors.Add(Txt.Get("Banking_InProgress"));
				return;
			}
			g_fInProgress = true;
			aModel.BeginChange();
			try
			{
				fnRun();
			}
			catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
			{
				aResult.Errors.Add(ex.Message);
				aDocket?.AddLine(ex.Message, "Failure");
			}
			finally
			{
				aModel.OnModified();
				aModel.EndChange();
				g_fInProgress = false;
				aModel.ProduceNotifications();
				aDocket?.Close(aResult.Summary, aResult.Ok);
			}
		}


		/// <summary>Logs a contact in; a refused log-in is kept as a trace and an error (a wrong stored PIN is forgotten).</summary>
		private static BankSession _LogIn(Model aModel, OnlineResult aResult, OnlineContact aContact, string sPin, IOnlineDocket aDocket)
		{
			BankFolder aBank = BankFolder.Open(BankFolderPath);
			aDocket?.AddLine(Txt.Format("OnlineBanking_LogIn", aContact.Name ?? aContact.UserID), "Info");
			BankAnswer<BankSession> aAnswer = aContact.IsEbics
				? aBank.LogInEbics(aContact.HostID, aContact.PartnerID, aContact.UserID, sPin)
				: aBank.LogIn(aContact.BankCode, aContact.UserID, sPin);
			if (aAnswer.Ok)
			{
				return aAnswer.Value;
			}
			if (aAnswer.Error == BankError.WrongPin && aContact.Model != null)
			{
				aContact.m_Pin = null;
			}
			aResult.Errors.Add(aAnswer.Message);
			aDocket?.AddLine(aAnswer.Message, "Failure");
			_KeepTrace(aModel, new List<BankTrace> { aAnswer.Trace }, Txt.Format("OnlineBanking_LogInTitle", aContact.Name ?? aContact.UserID), aResult, aResult.Errors.Count - 1);
			return null;
		}


		/// <summary>One contact's send and receive, kept as one trace.</summary>
		private static void _Exchange(Model aModel, OnlineResult aResult, OnlineContact aContact, BankSession aSession, Acct[] vAccts,
			OnlineSendReceiveFlags nFlags, IOnlineDocket aDocket)
		{
			int nErrors = aResult.Errors.Count;
			if ((nFlags & OnlineSendReceiveFlags.ReceiveOnly) == 0)
			{
				_SendOrders(aModel, aResult, aSession, aModel.Data.Outbox.Where(o => o.Acct != null && o.Acct.m_nContactOID == aContact.OID
					&& (vAccts == null || vAccts.Contains(o.Acct))).ToList(), aDocket);
			}
			if ((nFlags & OnlineSendReceiveFlags.SendOnly) == 0)
			{
				_FetchRates(aModel, aResult, aSession, aDocket);
				_Receive(aModel, aResult, aContact, aSession, vAccts, aDocket);
				aContact.m_LastSync = DateTime.Now;
			}
			_KeepTrace(aModel, aSession.Traces, Txt.Format("OnlineBanking_Title", aContact.Name), aResult, nErrors);
		}


		/// <summary>Receives the contact's accounts: new ones join the wallet; balances, entries (without doubles), assets, standing orders, paychecks and depots.</summary>
		private static void _Receive(Model aModel, OnlineResult aResult, OnlineContact aContact, BankSession aSession, Acct[] vAccts, IOnlineDocket aDocket)
		{
			BankAnswer<BankAccount[]> aAccts = aSession.GetAccounts();
			if (!_Check(aAccts, aResult, aDocket))
			{
				return;
			}
			foreach (BankAccount aBankAcct in aAccts.Value)
			{
				Acct aAcct = aModel.Data.Accts.FirstOrDefault(a => a.m_nContactOID == aContact.OID && a.m_sIBAN == aBankAcct.IBAN);
				if (aAcct == null)
				{
					aAcct = new Acct(aBankAcct.Name, aBankAcct.IBAN, aBankAcct.Currency, 0m);
					aAcct.m_nContactOID = aContact.OID;
					aAcct.m_sBIC = aBankAcct.BIC;
					aAcct.m_sBankName = aSession.BankName;
					aModel.Data.Accts.Add(aAcct);
					aAcct.Attach(aModel, aModel.Accts);
					aResult.NewAccts++;
					aDocket?.AddLine(Txt.Format("OnlineBanking_NewAcct", aAcct.AcctName), "Success");
				}
				else if ((vAccts != null && !vAccts.Contains(aAcct)) || (aAcct.Flags & AcctFlags.OffDuty) != 0)
				{
					continue;
				}
				_Replace(aModel, aResult, aAcct, aSession.GetAssets(aBankAcct.IBAN), aAcct.m_vAssets,
					b => new AcctAsset { m_Name = b.Name, m_Date = b.Date, m_Value = b.Value, m_Currency = b.Currency }, aDocket);
				if (aBankAcct.Kind == BankAccountKind.Depot)
				{
					_ReceiveDepot(aModel, aResult, aAcct, aSession, aDocket);
					continue;
				}
				_ReceiveEntries(aResult, aContact, aAcct, aSession, aDocket);
				aAcct.m_dBankBalance = aBankAcct.Balance;
				aAcct.m_dOpeningBalance = aBankAcct.Balance - aAcct.Entries.Sum(e => e.Amount);

				BankAnswer<BankStandingOrder[]> aStos = aSession.GetStandingOrders(aBankAcct.IBAN);
				if (_Check(aStos, aResult, aDocket))
				{
					aAcct.m_vStos.RemoveAll(s => !aModel.Data.Outbox.Any(o => o.PaymtOID == s.OID));
					foreach (BankStandingOrder aBankSto in aStos.Value)
					{
						AcctSto aSto = new AcctSto { m_Date = aBankSto.FirstDate, m_Name = aBankSto.PayeeName, m_IBAN = aBankSto.PayeeIBAN, m_BIC = aBankSto.PayeeBIC,
							m_Amount = -aBankSto.Amount, m_Currency = aBankSto.Currency, m_Purpose = aBankSto.Purpose, m_IntervalMonths = aBankSto.IntervalMonths, m_LastDate = aBankSto.LastDate };
						aAcct.m_vStos.Add(aSto);
						aSto.Attach(aModel, aAcct);
					}
				}
				_Replace(aModel, aResult, aAcct, aSession.GetPayChecks(aBankAcct.IBAN), aAcct.m_vPayChecks,
					b => new AcctPayCheck { m_Date = b.Date, m_Employer = b.Employer, m_Gross = b.Gross, m_Net = b.Net }, aDocket);
			}
		}


		/// <summary>Merges the statement entries the bank answers (from a little before the last known one on), leaving out those already in the wallet.</summary>
		private static void _ReceiveEntries(OnlineResult aResult, OnlineContact aContact, Acct aAcct, BankSession aSession, IOnlineDocket aDocket)
		{
			DateTime tSince = aAcct.Entries.Count == 0 ? DateTime.MinValue : aAcct.Entries.Max(e => e.m_Date).AddDays(-OVERLAPDAYS);
			BankAnswer<BankEntry[]> aEntries = aSession.GetEntries(aAcct.IBAN, tSince);
			if (!_Check(aEntries, aResult, aDocket))
			{
				return;
			}
			int nNew = 0;
			foreach (BankEntry aBankEntry in aEntries.Value)
			{
				if (aContact.m_vEntryIDs.Contains(aBankEntry.Id))
				{
					continue;
				}
				aContact.m_vEntryIDs.Add(aBankEntry.Id);
				AcctStmtEntry aEntry = new AcctStmtEntry(aBankEntry.BookingDate, aBankEntry.CounterpartyName, aBankEntry.Purpose, aBankEntry.Amount)
				{
					m_ValueDate = aBankEntry.ValueDate, m_IBAN = aBankEntry.CounterpartyIBAN, m_BIC = aBankEntry.CounterpartyBIC, m_Currency = aBankEntry.Currency
				};
				aAcct.Entries.Add(aEntry);
				aEntry.Attach(aAcct.Model, aAcct);
				nNew++;
			}
			aResult.NewEntries += nNew;
			if (nNew > 0)
			{
				aDocket?.AddLine(Txt.Format("OnlineBanking_NewEntries", aAcct.AcctName, nNew), "Success");
			}
		}


		/// <summary>When the bank answered: its report (made into the model's objects by fnCreate) replaces the account's list.</summary>
		private static void _Replace<TBank, TItem>(Model aModel, OnlineResult aResult, Acct aAcct, BankAnswer<TBank[]> aAnswer, List<TItem> vItems,
			Func<TBank, TItem> fnCreate, IOnlineDocket aDocket) where TItem : ModelObject
		{
			if (!_Check(aAnswer, aResult, aDocket))
			{
				return;
			}
			vItems.Clear();
			foreach (TBank aBank in aAnswer.Value)
			{
				TItem aItem = fnCreate(aBank);
				vItems.Add(aItem);
				aItem.Attach(aModel, aAcct);
			}
		}


		/// <summary>The depot's positions replace the account's; its balance is their value in the account's currency; its new transactions join (each once).</summary>
		private static void _ReceiveDepot(Model aModel, OnlineResult aResult, Acct aAcct, BankSession aSession, IOnlineDocket aDocket)
		{
			BankAnswer<BankDepotPosition[]> aDepot = aSession.GetDepot(aAcct.IBAN);
			if (!_Check(aDepot, aResult, aDocket))
			{
				return;
			}
			aAcct.m_vPortfItems.Clear();
			decimal dValue = 0m;
			foreach (BankDepotPosition aPosition in aDepot.Value)
			{
				AcctPortfItem aItem = new AcctPortfItem { m_Name = aPosition.Name, m_ISIN = aPosition.ISIN, m_Quantity = aPosition.Quantity, m_Price = aPosition.Price,
					m_PurchasePrice = aPosition.PurchasePrice, m_PriceDate = aPosition.PriceDate, m_Currency = aPosition.Currency };
				aAcct.m_vPortfItems.Add(aItem);
				aItem.Attach(aModel, aAcct);
				dValue += Math.Round(ExchangeRate.Convert(aModel, aPosition.Value, aPosition.Currency, aAcct.CurrencyCode) ?? 0m, 2);
			}
			aAcct.m_dBankBalance = dValue;
			aAcct.m_dOpeningBalance = dValue - aAcct.Entries.Sum(e => e.Amount);
			BankAnswer<BankDepotTxn[]> aTxns = aSession.GetDepotTxns(aAcct.IBAN);
			if (_Check(aTxns, aResult, aDocket))
			{
				foreach (BankDepotTxn aBankTxn in aTxns.Value.Where(t => !aAcct.m_vPortfTxns.Any(p => p.m_BankID == t.Id)))
				{
					AcctPortfTxn aTxn = new AcctPortfTxn { m_BankID = aBankTxn.Id, m_Date = aBankTxn.Date, m_Name = aBankTxn.Name, m_ISIN = aBankTxn.ISIN,
						m_Quantity = aBankTxn.Quantity, m_Price = aBankTxn.Price, m_Currency = aBankTxn.Currency };
					aAcct.m_vPortfTxns.Add(aTxn);
					aTxn.Attach(aModel, aAcct);
				}
			}
		}


		/// <summary>Sends orders; a taken order leaves the outbox (its payment is marked sent), a refused one stays with its error.</summary>
		private static void _SendOrders(Model aModel, OnlineResult aResult, BankSession aSession, IEnumerable<OutboxOrder> vOrders, IOnlineDocket aDocket)
		{
			foreach (OutboxOrder aOrder in vOrders.ToList())
			{
				Acct aAcct = aOrder.Acct;
				Paymt aPaymt = (Paymt)aAcct.m_vPaymts.FirstOrDefault(p => p.OID == aOrder.PaymtOID) ?? aAcct.m_vStos.FirstOrDefault(s => s.OID == aOrder.PaymtOID);
				if (aPaymt == null)
				{
					continue;
				}
				decimal dAmount = Math.Abs(aPaymt.Amount);
				BankAnswer<BankOrderReceipt> aAnswer;
				if (aPaymt is AcctPaymt aDebit && aDebit.m_Scheme == PaymtSchemeType.DebitScheme)
				{
					aOrder.m_Error = Txt.Get("OnlineBanking_NoDebits");
					aResult.RefusedOrders++;
					aResult.Errors.Add(Txt.Format("OnlineBanking_OrderRefused", aOrder.Name, aOrder.m_Error));
					continue;
				}
				if (aOrder.OrderType == OutboxOrderType.Paymt)
				{
					aAnswer = aSession.SendTransfer(new BankTransfer { FromIBAN = aAcct.IBAN, PayeeName = aPaymt.m_Name, PayeeIBAN = aPaymt.m_IBAN, PayeeBIC = aPaymt.m_BIC,
						Amount = dAmount, Currency = aPaymt.m_Currency ?? aAcct.CurrencyCode, Purpose = aPaymt.m_Purpose });
				}
				else if (aOrder.OrderType == OutboxOrderType.Sto && aPaymt is AcctSto aSto)
				{
					aAnswer = aSession.SendStandingOrder(new BankStandingOrder { IBAN = aAcct.IBAN, PayeeName = aSto.m_Name, PayeeIBAN = aSto.m_IBAN, PayeeBIC = aSto.m_BIC,
						Amount = dAmount, Currency = aSto.m_Currency ?? aAcct.CurrencyCode, Purpose = aSto.m_Purpose, FirstDate = aSto.m_Date,
						IntervalMonths = Math.Max(1, aSto.m_IntervalMonths), NextDate = aSto.NextDate ?? aSto.m_Date, LastDate = aSto.m_LastDate });
				}
				else
				{
					continue;
				}
				if (aAnswer.Ok)
				{
					aModel.Data.Outbox.Remove(aOrder);
					aOrder.m_Error = null;
					if (aPaymt is AcctPaymt aSent)
					{
						aSent.m_Sent = true;
					}
					aResult.SentOrders++;
					aDocket?.AddLine(Txt.Format("OnlineBanking_OrderTaken", aOrder.Name, aOrder.Amount), "Success");
				}
				else
				{
					aOrder.m_Error = aAnswer.Message;
					aResult.RefusedOrders++;
					aResult.Errors.Add(Txt.Format("OnlineBanking_OrderRefused", aOrder.Name, aAnswer.Message));
					aDocket?.AddLine(aResult.Errors.Last(), "Failure");
				}
			}
		}


		/// <summary>The bank's exchange rates (kept in the session's traces) replace the fetched ones (the user's fixed rates stay).</summary>
		private static void _FetchRates(Model aModel, OnlineResult aResult, BankSession aSession, IOnlineDocket aDocket)
		{
			BankAnswer<BankRate[]> aRates = aSession.GetExchangeRates();
			if (!_Check(aRates, aResult, aDocket))
			{
				return;
			}
			aModel.Data.ExchangeRates.RemoveAll(r => !r.m_Fixed && aRates.Value.Any(b => b.BaseCurrency == r.m_BaseCurrency && b.Currency == r.m_Currency));
			foreach (BankRate aBankRate in aRates.Value)
			{
				ExchangeRate aRate = new ExchangeRate { m_BaseCurrency = aBankRate.BaseCurrency, m_Currency = aBankRate.Currency, m_Rate = aBankRate.Rate, m_Date = aBankRate.Date };
				aModel.Data.ExchangeRates.Add(aRate);
				aRate.Attach(aModel, aModel.Accts);
			}
			aDocket?.AddLine(Txt.Format("OnlineBanking_Rates", aRates.Value.Length), "Success");
		}


		/// <summary>True when the bank took the request; else its message is an error.</summary>
		private static bool _Check<T>(BankAnswer<T> aAnswer, OnlineResult aResult, IOnlineDocket aDocket)
		{
			if (!aAnswer.Ok)
			{
				aResult.Errors.Add(aAnswer.Message);
				aDocket?.AddLine(aAnswer.Message, "Failure");
			}
			return aAnswer.Ok;
		}


		/// <summary>Keeps the bank's traces of an exchange as one online trace of the model.</summary>
		private static void _KeepTrace(Model aModel, List<BankTrace> vTraces, string sTitle, OnlineResult aResult, int nErrorsBefore = 0)
		{
			List<OnlineDocketItem> vDocket = vTraces.Select(t => new OnlineDocketItem(t.Title, t.Ok ? "Success" : "Failure")).ToList();
			foreach (string sError in aResult.Errors.Skip(nErrorsBefore))
			{
				vDocket.Add(new OnlineDocketItem(sError, "Failure"));
			}
			OnlineTrace aTrace = new OnlineTrace(sTitle, DateTime.Now, vDocket, String.Join(Environment.NewLine + Environment.NewLine, vTraces.Select(t => t.ToString())));
			aModel.Data.Traces.Add(aTrace);
			aTrace.Attach(aModel, aModel.Contacts);
		}
	}
}
