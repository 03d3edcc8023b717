using System;
using System.IO;
using System.Linq;
using System.Text;
using AppKit;
using Galvira.AppBase;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.Mac;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The forms of the model's objects, shown through a host: accounts, groups, payments, entries and the other list
	/// objects. Exchange rates, outbox orders and grabbed payees are shown read-only in a plain form; the others have
	/// forms of their own.
	/// </summary>
	public class Payments
	{
		private readonly IBankingFormHost m_aHost;

		/// <summary>
		/// Creates the forms of a host.
		/// </summary>
		/// <param name="aHost">The host the forms are shown through</param>
		public Payments(IBankingFormHost aHost)
		{
			m_aHost = aHost;
		}

		/// <summary>The host the forms are shown through.</summary>
		public IBankingFormHost FormHost
		{
			get { return m_aHost; }
		}

		// ---- accounts and groups (the account editor) ----

		/// <summary>
		/// Shows an account's details and settings (<see cref="AcctSettingsPanel"/>); read-only for FormMode.Show.
		/// </summary>
		public void ShowAcctDetails(Acct aAcct, FormMode nMode)
		{
			if (aAcct == null)
			{
				return;
			}
			// Every mode except Show opens for editing; New is not passed on.
			m_aHost.ShowForm(new AcctSettingsPanel(nMode == FormMode.Show), aAcct, nMode == FormMode.Show ? FormMode.Show : FormMode.EditOkCancel);
		}

		/// <summary>
		/// Shows a group's form (modal): a new group (not yet in the model) is added on submit; read-only for FormMode.Show.
		/// </summary>
		public void ShowGroup(AcctGroup aGroup, FormMode nMode)
		{
			if (aGroup == null)
			{
				return;
			}
			// A group without a parent opens as new whatever the mode is.
			bool fNew = aGroup.Parent == null;
			m_aHost.ShowForm(new GroupPanel(nMode == FormMode.Show), aGroup, fNew ? FormMode.New : (nMode == FormMode.Show ? FormMode.Show : FormMode.EditOkCancel));
		}

		/// <summary>
		/// Asks, then deletes the accounts (with their entries and orders) and groups (their accounts stay);
		/// the completion runs in either case.
		/// </summary>
		/// <param name="vAcctChoices">Accounts and groups to delete (other choices are skipped)</param>
		/// <param name="fnCompletion">Run after the deletion or the refusal</param>
		public void DeleteAcctChoices(AcctChoice[] vAcctChoices, Action fnCompletion)
		{
			// A null array counts as empty. Null entries and choices other than accounts and
			// groups are dropped.
			AcctChoice[] vDeletable = (vAcctChoices ?? new AcctChoice[0])
				.Where(c => c != null && (c.ChoiceType == AcctChoiceType.Acct || c.ChoiceType == AcctChoiceType.Group)).ToArray();
			if (vDeletable.Length == 0)
			{
				// The completion still runs when there is nothing to delete, so the caller always
				// goes on.
				fnCompletion?.Invoke();
				return;
			}
			string sNames = string.Join(", ", vDeletable.Select(c => c.ListPrimaryText));
			m_aHost.ShowConfirm(Txt.Get("Payments_DeleteAcctChoicesTitle"), Txt.Format("Payments_DeleteAcctChoicesQuestion", sNames),
				() =>
				{
					foreach (AcctChoice aChoice in vDeletable)
					{
						if (aChoice is Acct aAcct)
						{
							// An account or group with no model is skipped without notice.
							aAcct.Model?.Accts.Remove(aAcct);
						}
						else if (aChoice is AcctGroup aGroup)
						{
							aGroup.Model?.Groups.Remove(aGroup);
						}
					}
					// The completion runs once on either path: after the deletion here, or after
					// the refusal below.
					fnCompletion?.Invoke();
				},
				() => fnCompletion?.Invoke());
		}

		// ---- payments, standing orders and entries, and the list objects ----

		/// <summary>Shows a payment, a standing order or an entry (read-only).</summary>
		public void ShowPaymt(Paymt aPaymt)
		{
			_ShowPaymt(aPaymt, FormMode.Show);
		}

		/// <summary>Edits a payment, a standing order or an entry (a payment already sent or in the outbox is only shown).</summary>
		public void EditPaymt(Paymt aPaymt)
		{
			// Sent orders and orders waiting in the outbox open read-only. A missing model counts
			// as not in the outbox.
			bool fLocked = aPaymt is AcctPaymt aOrder && (aOrder.Sent || (aOrder.Model?.IsInOutbox(aOrder) ?? false));
			_ShowPaymt(aPaymt, fLocked ? FormMode.Show : FormMode.EditOkCancel);
		}

		/// <summary>The order form of a new payment: on submit it joins its account and waits in the outbox.</summary>
		public void NewPaymt(AcctPaymt aPaymt)
		{
			if (aPaymt != null)
			{
				OrderFormController.ShowOrderForm(new PaymtPanel(_AcctOf(aPaymt), false), aPaymt, OutboxOrderType.Paymt, OrderFormMode.New, m_aHost);
			}
		}

		/// <summary>The order form of a new standing order: on submit it joins its account and waits in the outbox.</summary>
		public void NewSto(Acct aAcct)
		{
			if (aAcct != null)
			{
				OrderFormController.ShowOrderForm(new PaymtPanel(aAcct, false), new AcctSto(aAcct), OutboxOrderType.Sto, OrderFormMode.New, m_aHost);
			}
		}

		/// <summary>Shows (FormMode.Show), edits or enters (FormMode.New, for an offline account: booked on submit) a statement entry.</summary>
		public void ShowStmtEntry(AcctStmtEntry aEntry, FormMode nMode, Acct aAcct = null)
		{
			if (aEntry != null)
			{
				// The entry's own account comes first; aAcct is used only when the entry has none.
				// Any mode except New and Show becomes EditOkCancel.
				m_aHost.ShowForm(new PaymtPanel(aEntry.Acct ?? aAcct, nMode == FormMode.Show), aEntry, nMode == FormMode.New ? FormMode.New : nMode == FormMode.Show ? FormMode.Show : FormMode.EditOkCancel);
			}
		}

		private void _ShowPaymt(Paymt aPaymt, FormMode nMode)
		{
			if (aPaymt != null)
			{
				m_aHost.ShowForm(new PaymtPanel(_AcctOf(aPaymt), nMode == FormMode.Show), aPaymt, nMode);
			}
		}

		private static Acct _AcctOf(Paymt aPaymt)
		{
			// When the payment has no account set, the account is looked up among all accounts by
			// the stored OID. For anything that is not an AcctPaymt the OID used is 0.
			long nOID = (aPaymt as AcctPaymt)?.m_nAcctOID ?? 0;
			return aPaymt.Acct ?? aPaymt.Model?.Accts.GetAccts(AcctTypes.All, true, false).FirstOrDefault(a => a.OID == nOID);
		}

		/// <summary>Shows a depot position.</summary>
		public void ShowPortfItem(AcctPortfItem aItem, FormMode nMode)
		{
			// nMode is ignored: a position is always shown read-only.
			AcctItemPanel.Show(m_aHost, aItem, FormMode.Show, Txt.Get("Payments_PortfItemTitle"));
		}

		/// <summary>Shows an exchange rate.</summary>
		public void ShowExchangeRate(ExchangeRate aRate, FormMode nMode)
		{
			// nMode is ignored here.
			_ShowReadOnly(aRate, "Payments_ExchangeRateTitle");
		}

		/// <summary>Shows or edits an asset.</summary>
		public void ShowAsset(AcctAsset aAsset, FormMode nMode)
		{
			AcctItemPanel.Show(m_aHost, aAsset, nMode, Txt.Get("Payments_AssetTitle"));
		}

		/// <summary>Shows a mandate.</summary>
		public void ShowMandate(Mandate aMandate, FormMode nMode)
		{
			ModelObjectEditPanel.Show(m_aHost, aMandate, nMode, Txt.Get("Payments_MandateTitle"));
		}

		/// <summary>Shows an account's file, edits its title; a new file (not yet added) is added to its account on OK.</summary>
		public void ShowFile(AcctFile aFile, FormMode nMode)
		{
			AcctItemPanel.Show(m_aHost, aFile, nMode, Txt.Get("Payments_FileTitle"));
		}

		/// <summary>Shows an invoice.</summary>
		public void ShowInvoice(Invoice aInvoice, FormMode nMode)
		{
			ModelObjectEditPanel.Show(m_aHost, aInvoice, nMode, Txt.Get("Payments_InvoiceTitle"));
		}

		/// <summary>Shows a category.</summary>
		public void ShowCategory(ModelObject aCategory, FormMode nMode)
		{
			// Anything that is not a Category is passed on as null.
			ModelObjectEditPanel.Show(m_aHost, aCategory as Category, nMode, Txt.Get("Payments_CategoryTitle"));
		}

		/// <summary>Shows an order of the outbox.</summary>
		public void ShowOutboxOrder(OutboxOrder aOrder)
		{
			_ShowReadOnly(aOrder, "Payments_OutboxOrderTitle");
		}

		/// <summary>Shows a paycheck.</summary>
		/// <returns>True when there was one to show</returns>
		public bool ShowPayCheck(AcctPayCheck aPayCheck)
		{
			// The panel is asked to show even a null paycheck; the result only tells whether one
			// was given.
			AcctItemPanel.Show(m_aHost, aPayCheck, FormMode.Show, Txt.Get("Payments_PayCheckTitle"));
			return aPayCheck != null;
		}

		// ---- help and mail ----

		/// <summary>
		/// Adds a help button to a view's toolbar that explains the icons of the view's payments.
		/// </summary>
		/// <param name="nViewID">The view</param>
		/// <param name="vsIconNames">The icons the view's rows may show</param>
		/// <param name="aToolBar">The view's toolbar</param>
		public void AddHelpButton(ViewID nViewID, string[] vsIconNames, ShinyToolbar aToolBar)
		{
			ToolbarButtonHelper.AddHelpButton(this, nViewID, vsIconNames, aToolBar);
		}

		/// <summary>
		/// Shows the help text of a view's payment icons.
		/// </summary>
		public void ShowPaymtIconsHelp(ViewID nViewID, string[] vsIconNames)
		{
			StringBuilder aText = new StringBuilder();
			// A null list shows an empty text.
			foreach (string sIcon in vsIconNames ?? new string[0])
			{
				// Each icon gets one line, with its text taken from the key "PaymtIcon_" plus the
				// icon name.
				aText.AppendLine(sIcon + ": " + Txt.Get("PaymtIcon_" + sIcon));
			}
			m_aHost.ShowInfo(ViewName.GetViewDisplayName(nViewID), aText.ToString());
		}

		/// <summary>
		/// Sends a mail (the host's mail, else the app's).
		/// </summary>
		/// <returns>True when the mail was handed on</returns>
		public bool SendEMail(AppEmail aEmail)
		{
			if (aEmail == null)
			{
				return false;
			}
			// A host with its own mail takes precedence over the app's mail.
			if (m_aHost is IFormSendMailHost aMailHost)
			{
				return aMailHost.SendEMail(aEmail);
			}
			return App.Singleton.LaunchEMail(aEmail);
		}

		/// <summary>
		/// Mails an online trace to the support.
		/// </summary>
		public void HelpSendTraceByEMail(OnlineTrace aTrace)
		{
			if (aTrace == null)
			{
				return;
			}
			AppEmail aEmail = AppEmail.CreateSupportEmail(aTrace.LoadTraceData().TraceText, false);
			aEmail.Subject = aTrace.Title;
			SendEMail(aEmail);
		}

		/// <summary>
		/// Saves an online trace as a text file the user picks.
		/// </summary>
		public void HelpSaveTrace(OnlineTrace aTrace)
		{
			if (aTrace == null)
			{
				return;
			}
			m_aHost.SaveFileAs(aTrace, Txt.Get("Payments_SaveTraceCaption"), Txt.Get("Payments_SaveTraceFileType"), "Trace.txt", "txt", null,
				(aStream, oTrace, sPath) =>
				{
					// The trace is written as UTF-8 without a byte order mark; a null text gives
					// an empty file.
					byte[] vBytes = Encoding.UTF8.GetBytes(((OnlineTrace)oTrace).LoadTraceData().TraceText ?? string.Empty);
					aStream.Write(vBytes, 0, vBytes.Length);
				},
				null);
		}

		/// <summary>
		/// Shows the request of a partner's link (a payment asked by a web shop): its text, read-only.
		/// </summary>
		public void ShowUrlRequest(SupaUrlRequest aRequest)
		{
			if (aRequest != null)
			{
				m_aHost.ShowInfo(Txt.Get("Payments_UrlRequestTitle"), aRequest.ToString());
			}
		}

		/// <summary>
		/// A payee from a scanned payment code: its data shown read-only.
		/// </summary>
		public void NewGrabbedPayee(PaymtGrab aGrab)
		{
			_ShowReadOnly(aGrab, "Payments_PayeeTitle");
		}

		/// <summary>
		/// A transfer from a scanned payment QR code: its data shown read-only.
		/// </summary>
		public void NewShinyRemittFromQRCode(string sQRCode)
		{
			if (!string.IsNullOrEmpty(sQRCode))
			{
				// The raw text of the QR code is shown.
				m_aHost.ShowInfo(Txt.Get("Payments_PaymtTitle"), sQRCode);
			}
		}

		private void _ShowReadOnly(object aObject, string sTitleKey)
		{
			ModelObjectPanel.ShowReadOnly(m_aHost, aObject, Txt.Get(sTitleKey));
		}
	}
}
