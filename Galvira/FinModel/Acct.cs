using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>
	/// An account: kept by hand (offline) or held at a bank contact (online). Its balance is the opening balance
	/// plus its booked statement entries. It holds its entries, payments, standing orders, paychecks, portfolio, assets and files.
	/// </summary>
	public class Acct : AcctChoice, IComparable<Acct>, IComparable
	{
		/// <summary>The currency of an account that names none.</summary>
		internal const string DEFAULTCURRENCY = "EUR";

		[JsonInclude, JsonPropertyName("name")] internal string m_sName;
		[JsonInclude, JsonPropertyName("iBAN")] internal string m_sIBAN;
		[JsonInclude, JsonPropertyName("bIC")] internal string m_sBIC;
		[JsonInclude, JsonPropertyName("currency")] internal string m_sCurrency;
		[JsonInclude, JsonPropertyName("openingBalance")] internal decimal m_dOpeningBalance;
		[JsonInclude, JsonPropertyName("bankBalance")] internal decimal? m_dBankBalance;
		[JsonInclude, JsonPropertyName("groupOID")] internal long m_nGroupOID;
		[JsonInclude, JsonPropertyName("flags")] internal AcctFlags m_nFlags;
		[JsonInclude, JsonPropertyName("contactOID")] internal long m_nContactOID;
		[JsonInclude, JsonPropertyName("bankName")] internal string m_sBankName;
		[JsonInclude, JsonPropertyName("entries")] internal List<AcctStmtEntry> m_vEntries = new List<AcctStmtEntry>();
		[JsonInclude, JsonPropertyName("paymts")] internal List<AcctPaymt> m_vPaymts = new List<AcctPaymt>();
		[JsonInclude, JsonPropertyName("stos")] internal List<AcctSto> m_vStos = new List<AcctSto>();
		[JsonInclude, JsonPropertyName("payChecks")] internal List<AcctPayCheck> m_vPayChecks = new List<AcctPayCheck>();
		[JsonInclude, JsonPropertyName("portfItems")] internal List<AcctPortfItem> m_vPortfItems = new List<AcctPortfItem>();
		[JsonInclude, JsonPropertyName("portfTxns")] internal List<AcctPortfTxn> m_vPortfTxns = new List<AcctPortfTxn>();
		[JsonInclude, JsonPropertyName("assets")] internal List<AcctAsset> m_vAssets = new List<AcctAsset>();
		[JsonInclude, JsonPropertyName("files")] internal AcctFiles m_aFiles = new AcctFiles();


		/// <summary>For the JSON reader.</summary>
		[JsonConstructor]
		internal Acct()
		{
		}


		/// <summary>A new offline account.</summary>
		internal Acct(string sName, string sIBAN, string sCurrency, decimal dOpeningBalance)
		{
			m_sName = sName;
			m_sIBAN = String.IsNullOrWhiteSpace(sIBAN) ? null : sIBAN.Replace(" ", String.Empty).ToUpperInvariant();
			m_sCurrency = String.IsNullOrWhiteSpace(sCurrency) ? DEFAULTCURRENCY : sCurrency.Trim().ToUpperInvariant();
			m_dOpeningBalance = dOpeningBalance;
		}


		/// <summary>An account.</summary>
		public override AcctChoiceType ChoiceType
		{
			get { return AcctChoiceType.Acct; }
		}


		/// <summary>The account's name.</summary>
		public string AcctName
		{
			get { return m_sName; }
		}


		/// <summary>The account's IBAN (null when it has none).</summary>
		public string IBAN
		{
			get { return m_sIBAN; }
		}


		/// <summary>ISO code of the account's currency.</summary>
		public string CurrencyCode
		{
			get { return m_sCurrency ?? DEFAULTCURRENCY; }
		}


		/// <summary>The balance before the first entry.</summary>
		public decimal OpeningBalance
		{
			get { return m_dOpeningBalance; }
		}


		/// <summary>The balance: the bank's last balance for an online account, else the opening balance plus the booked entries.</summary>
		public decimal Balance
		{
			get { return m_dBankBalance ?? (m_dOpeningBalance + m_vEntries.Sum(e => e.Amount)); }
		}


		/// <summary>The name, then the IBAN or the bank, as one line.</summary>
		public string AcctInfoDisplayString
		{
			get { return String.IsNullOrEmpty(ListSecondaryText) ? m_sName : m_sName + " – " + ListSecondaryText; }
		}


		/// <summary>The account's name.</summary>
		public override string ListPrimaryText
		{
			get { return m_sName; }
		}


		/// <summary>The IBAN (grouped in fours), else the bank's name, else "Offline account".</summary>
		public override string ListSecondaryText
		{
			get
			{
				if (!String.IsNullOrEmpty(m_sIBAN))
				{
					return String.Join(" ", Enumerable.Range(0, (m_sIBAN.Length + 3) / 4).Select(i => m_sIBAN.Substring(i * 4, Math.Min(4, m_sIBAN.Length - i * 4))));
				}
				if (!String.IsNullOrEmpty(m_sBankName))
				{
					return m_sBankName;
				}
				return IsOnlineAccount ? null : Txt.Get("Acct_OfflineAccount");
			}
		}


		/// <summary>The card icon of the account.</summary>
		public string AcctIconName
		{
			get { return IsOnlineAccount ? "CardBank" : "CardOffline"; }
		}


		/// <summary>The account's icon in the tables.</summary>
		public override string IconName
		{
			get { return AcctIconName; }
		}


		/// <summary>True when the account is held at a bank contact (filled by send and receive).</summary>
		public bool IsOnlineAccount
		{
			get { return m_nContactOID != 0; }
		}


		/// <summary>The user's flags: hidden, not in totals, left out of send and receive.</summary>
		public AcctFlags Flags
		{
			get { return m_nFlags & ~AcctFlags.Visible; }
			set
			{
				BeginUpdate();
				m_nFlags = value & ~AcctFlags.Visible;
				EndUpdate();
			}
		}


		/// <summary>True when the account is not added to the totals.</summary>
		public bool ExcludeFromTotals
		{
			get { return (m_nFlags & AcctFlags.ExcludedFromSum) != 0; }
		}


		/// <summary>Id of the account's group (0 = none); setting it moves the account into that group (to its end).</summary>
		public long GroupOID
		{
			get { return m_nGroupOID; }
			set
			{
				if (value == m_nGroupOID)
				{
					return;
				}
				BeginUpdate();
				m_nGroupOID = value;
				if (Model != null)
				{
					Model.Accts.MoveToGroupEnd(this);
				}
				EndUpdate();
			}
		}


		/// <summary>The account's group (null = none).</summary>
		public AcctGroup Group
		{
			get { return (Model == null || m_nGroupOID == 0) ? null : Model.Groups.Find(m_nGroupOID); }
		}


		/// <summary>True inside a group, but for the group's last shown account.</summary>
		public override bool IndentedDivider
		{
			get
			{
				AcctGroup aGroup = Group;
				if (aGroup == null)
				{
					return false;
				}
				Acct[] vAccts = aGroup.GetAccts();
				return vAccts.Length > 0 && vAccts[vAccts.Length - 1] != this;
			}
		}


		/// <summary>The files kept with the account.</summary>
		public AcctFiles Files
		{
			get { return m_aFiles; }
		}


		/// <summary>The balance shown on the sidebar card.</summary>
		public AcctSummaryBalance GetSummaryBalance()
		{
			return new AcctSummaryBalance(new ModelMoney(Balance, CurrencyCode));
		}


		/// <summary>The extra lines of the card: the orders waiting in the outbox, when there are any.</summary>
		public override AcctSummaryItems GetSummaryItems()
		{
			AcctSummaryItems vItems = new AcctSummaryItems();
			if (Model != null)
			{
				List<OutboxOrder> vOrders = Model.Data.Outbox.Where(o => o.AcctOID == OID).ToList();
				if (vOrders.Count > 0)
				{
					decimal dSum = -vOrders.Sum(o => o.Amount);
					vItems.Add(new AcctSummaryItem(Txt.Get("Acct_SummaryOutbox"), ModelAmount.FormatBalance(dSum, CurrencyCode), null, (dSum < 0) ? AcctSummaryFlags.Negative : AcctSummaryFlags.None));
				}
			}
			return vItems;
		}


		/// <summary>Order of account lists: by name (case ignored), then id.</summary>
		public int CompareTo(Acct aOther)
		{
			if (aOther == null)
			{
				return 1;
			}
			int nResult = String.Compare(m_sName, aOther.m_sName, StringComparison.CurrentCultureIgnoreCase);
			return (nResult != 0) ? nResult : OID.CompareTo(aOther.OID);
		}


		/// <summary>Order of account lists (see the typed CompareTo).</summary>
		public int CompareTo(object aOther)
		{
			return CompareTo(aOther as Acct);
		}


		/// <summary>The cells of the accounts list.</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_sName;
				case "IBAN": return ListSecondaryText;
				case "Group": return Group?.ListPrimaryText;
				case "Currency": return CurrencyCode;
				case "Value": return Balance;
				case "Visible": return (m_nFlags & AcctFlags.Excluded) == 0;
				case "AddToBalance": return (m_nFlags & AcctFlags.ExcludedFromSum) == 0;
				case "Sync": return (m_nFlags & AcctFlags.OffDuty) == 0;
			}
			return base.GetTableValue(sColumn);
		}


		/// <summary>Just this account.</summary>
		internal override Acct[] GetChosenAccts()
		{
			return new Acct[] { this };
		}


		/// <summary>The account's booked entries.</summary>
		internal List<AcctStmtEntry> Entries
		{
			get { return m_vEntries; }
		}


		/// <summary>Adds a payment entered for the account; the model is saved.</summary>
		internal void AddPaymt(AcctPaymt aPaymt)
		{
			m_vPaymts.Add(aPaymt);
			aPaymt.Attach(Model, this);
			Model?.OnModified();
		}


		/// <summary>Adds an object entered by hand: a statement entry (offline accounts; the balance follows), or a payment or standing order, which waits in the outbox.</summary>
		internal void AddNew(Paymt aPaymt)
		{
			Model.BeginChange();
			if (aPaymt is AcctStmtEntry aEntry) m_vEntries.Add(aEntry);
			else if (aPaymt is AcctSto aSto) m_vStos.Add(aSto);
			else if (aPaymt is AcctPaymt aOrder) m_vPaymts.Add(aOrder);
			aPaymt.Attach(Model, this);
			if (aPaymt is AcctPaymt aPaymtOrder) Model.SubmitOrders(new[] { aPaymtOrder });
			else if (aPaymt is AcctSto aStoOrder) AcctSto.Submit(aStoOrder);
			Model.OnModified();
			Model.EndChange();
		}


		/// <summary>Joins the account and everything it holds to the model.</summary>
		internal override void Attach(Model aModel, ModelObject aParent)
		{
			base.Attach(aModel, aParent);
			foreach (AcctStmtEntry aEntry in m_vEntries) aEntry.Attach(aModel, this);
			foreach (AcctPaymt aPaymt in m_vPaymts) aPaymt.Attach(aModel, this);
			foreach (AcctSto aSto in m_vStos) aSto.Attach(aModel, this);
			foreach (AcctPayCheck aCheck in m_vPayChecks) aCheck.Attach(aModel, this);
			foreach (AcctPortfItem aItem in m_vPortfItems) aItem.Attach(aModel, this);
			foreach (AcctPortfTxn aTxn in m_vPortfTxns) aTxn.Attach(aModel, this);
			foreach (AcctAsset aAsset in m_vAssets) aAsset.Attach(aModel, this);
			m_aFiles.Attach(aModel, this);
		}
	}
}
