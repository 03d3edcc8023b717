using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Galvira.SubFileSystem;
using Galvira.Swat;

namespace Galvira.FinModel
{
	/// <summary>
	/// The banking model of one open wallet: accounts and groups with their entries, payees, payers, invoices, mandates,
	/// bank contacts, the outbox, exchange rates, categories and online traces. It is read from the wallet when it is
	/// opened and written back into it after every change (System.Text.Json), so closing the window loses nothing.
	/// </summary>
	public class Model
	{
		private static readonly JsonSerializerOptions g_aJsonOptions = new JsonSerializerOptions
		{
			WriteIndented = false,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { _KeepOnlyDataFields } }
		};

		private readonly SubFile m_aWalletFile;
		private readonly string m_sTouchKeyName;
		private ModelData m_aData;
		private readonly AcctList m_aAccts;
		private readonly AcctGroups m_aGroups;
		private readonly OnlineContacts m_aContacts;
		private readonly Categories m_aCategories;
		private readonly ModelNotifications m_aNotifications;
		private readonly AcctStmtFilters m_aFilters;
		private int m_nLoading;
		private int m_nChangeDepth;
		private bool m_fChangePending;


		/// <summary>Opens the model kept in the wallet (an empty model for a new wallet).</summary>
		/// <param name="aWalletFile">The open wallet container (WalletInfo.WalletFile)</param>
		/// <param name="sTouchKeyName">The wallet's Face ID / Touch ID key name</param>
		/// <exception cref="ArgumentNullException">The wallet is not open</exception>
		public Model(SubFile aWalletFile, string sTouchKeyName)
		{
			if (aWalletFile == null)
			{
				throw new ArgumentNullException(nameof(aWalletFile));
			}
			m_aWalletFile = aWalletFile;
			m_sTouchKeyName = sTouchKeyName;
			m_aData = aWalletFile.ReadJson<ModelData>(g_aJsonOptions) ?? new ModelData();

			m_aAccts = new AcctList(this);
			m_aGroups = new AcctGroups(this);
			m_aContacts = new OnlineContacts(this);
			m_aCategories = new Categories(this);
			m_aNotifications = new ModelNotifications(this);
			m_aFilters = new AcctStmtFilters(this);

			m_nLoading++;
			foreach (AcctGroup aGroup in m_aData.Groups) aGroup.Attach(this, m_aGroups);
			foreach (Acct aAcct in m_aData.Accts) aAcct.Attach(this, m_aAccts);
			foreach (OnlineContact aContact in m_aData.Contacts) aContact.Attach(this, m_aContacts);
			foreach (Category aCategory in m_aData.Categories) aCategory.Attach(this, m_aCategories);
			foreach (AcctStmtFilter aFilter in m_aData.Filters) aFilter.Attach(this, m_aFilters);
			foreach (Payee aPayee in m_aData.Payees) aPayee.Attach(this, m_aAccts);
			foreach (Payer aPayer in m_aData.Payers) aPayer.Attach(this, m_aAccts);
			foreach (Invoice aInvoice in m_aData.Invoices) aInvoice.Attach(this, m_aAccts);
			foreach (Mandate aMandate in m_aData.Mandates) aMandate.Attach(this, m_aAccts);
			foreach (OutboxOrder aOrder in m_aData.Outbox) aOrder.Attach(this, m_aAccts);
			foreach (ExchangeRate aRate in m_aData.ExchangeRates) aRate.Attach(this, m_aAccts);
			foreach (OnlineTrace aTrace in m_aData.Traces) aTrace.Attach(this, m_aContacts);
			m_nLoading--;
			ProduceNotifications();
		}


		/// <summary>Raised after every change of the model's data (after it was saved); the model views listen.</summary>
		internal event EventHandler Changed;


		/// <summary>The wallet's name, as the window title shows it.</summary>
		public string WalletDisplayName
		{
			get
			{
				string sName = Path.GetFileName(m_aWalletFile.FilePath ?? String.Empty);
				if (sName.EndsWith(WalletManager.WalletSuffix, StringComparison.OrdinalIgnoreCase))
				{
					sName = sName.Substring(0, sName.Length - WalletManager.WalletSuffix.Length);
				}
				return sName;
			}
		}


		/// <summary>The accounts.</summary>
		public AcctList Accts
		{
			get { return m_aAccts; }
		}


		/// <summary>The account groups.</summary>
		public AcctGroups Groups
		{
			get { return m_aGroups; }
		}


		/// <summary>The bank contacts.</summary>
		public OnlineContacts Contacts
		{
			get { return m_aContacts; }
		}


		/// <summary>The user's categories.</summary>
		public Categories Categories
		{
			get { return m_aCategories; }
		}


		/// <summary>The notifications the sidebar lists (those not dismissed).</summary>
		public ModelNotifications Notifications
		{
			get { return m_aNotifications; }
		}


		/// <summary>The saved statement filters and the presets.</summary>
		public AcctStmtFilters Filters
		{
			get { return m_aFilters; }
		}


		/// <summary>Adds an account kept by hand (offline), in no group, with its opening balance; saves the model.</summary>
		/// <param name="sName">Account name (required)</param>
		/// <param name="sIBAN">IBAN (may be empty)</param>
		/// <param name="sCurrency">ISO currency code (empty = EUR)</param>
		/// <param name="dOpeningBalance">Balance before the first entry</param>
		/// <returns>The new account</returns>
		/// <exception cref="ArgumentException">The name is empty</exception>
		public Acct AddOfflineAcct(string sName, string sIBAN, string sCurrency, decimal dOpeningBalance)
		{
			if (String.IsNullOrWhiteSpace(sName))
			{
				throw new ArgumentException("The account needs a name.", nameof(sName));
			}
			Acct aAcct = new Acct(sName.Trim(), sIBAN, sCurrency, dOpeningBalance);
			m_aData.Accts.Add(aAcct);
			aAcct.Attach(this, m_aAccts);
			OnModified();
			ProduceNotifications();
			return aAcct;
		}


		/// <summary>Makes the notifications again from the model's state (e.g. after a licence change).</summary>
		public void ProduceNotifications()
		{
			m_aNotifications.Produce();
		}


		/// <summary>Deletes a file the model made (e.g. a temporary preview) if it exists; errors are ignored.</summary>
		/// <param name="sFilePath">Path of the file</param>
		public void DeleteFile(string sFilePath)
		{
			try
			{
				if (!String.IsNullOrEmpty(sFilePath) && File.Exists(sFilePath))
				{
					File.Delete(sFilePath);
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}


		//----------------------------------------------------------------------
		// For the model's classes


		/// <summary>Puts payments into the outbox (those not already there); they wait until send and receive sends them.</summary>
		internal void SubmitOrders(IEnumerable<AcctPaymt> vPaymts)
		{
			BeginChange();
			foreach (AcctPaymt aPaymt in vPaymts)
			{
				if (IsInOutbox(aPaymt) || aPaymt.Acct == null)
				{
					continue;
				}
				OutboxOrder aOrder = new OutboxOrder(aPaymt);
				m_aData.Outbox.Add(aOrder);
				aOrder.Attach(this, m_aAccts);
			}
			OnModified();
			EndChange();
			ProduceNotifications();
		}


		/// <summary>True when the payment waits in the outbox.</summary>
		internal bool IsInOutbox(AcctPaymt aPaymt)
		{
			return m_aData.Outbox.Any(o => o.PaymtOID == aPaymt.OID);
		}


		/// <summary>The model's document.</summary>
		internal ModelData Data
		{
			get { return m_aData; }
		}


		/// <summary>The wallet's Face ID / Touch ID key name.</summary>
		internal string TouchKeyName
		{
			get { return m_sTouchKeyName; }
		}


		/// <summary>A new object id.</summary>
		internal long NewOID()
		{
			m_aData.LastOID++;
			return m_aData.LastOID;
		}


		/// <summary>Starts a change of several objects: saved once at the outermost EndChange.</summary>
		internal void BeginChange()
		{
			m_nChangeDepth++;
		}


		/// <summary>Ends a change started with BeginChange.</summary>
		internal void EndChange()
		{
			if (m_nChangeDepth > 0)
			{
				m_nChangeDepth--;
			}
			if (m_nChangeDepth == 0 && m_fChangePending)
			{
				OnModified();
			}
		}


		/// <summary>Saves the model into the wallet and tells the views (not while reading; once at the end of a change).</summary>
		internal void OnModified()
		{
			if (m_nLoading > 0)
			{
				return;
			}
			if (m_nChangeDepth > 0)
			{
				m_fChangePending = true;
				return;
			}
			m_fChangePending = false;
			Save();
			Changed?.Invoke(this, EventArgs.Empty);
		}


		/// <summary>The model objects keep only their data fields in the wallet (marked JsonInclude); their computed properties are left out.</summary>
		private static void _KeepOnlyDataFields(JsonTypeInfo aTypeInfo)
		{
			if (aTypeInfo.Kind != JsonTypeInfoKind.Object || !typeof(ModelObject).IsAssignableFrom(aTypeInfo.Type))
			{
				return;
			}
			for (int i = aTypeInfo.Properties.Count - 1; i >= 0; i--)
			{
				if (!(aTypeInfo.Properties[i].AttributeProvider is FieldInfo))
				{
					aTypeInfo.Properties.RemoveAt(i);
				}
			}
		}


		/// <summary>Writes the model into the wallet now (while the wallet is open); every change is saved anyway.</summary>
		public void Save()
		{
			if (m_aWalletFile.IsOpen)
			{
				m_aWalletFile.WriteJson(m_aData, g_aJsonOptions);
			}
		}
	}
}
