using Galvira.FinModel;
using Galvira.EBICS;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Adding accounts to the wallet: an offline account (kept by hand), and bank contacts whose accounts arrive with
	/// send and receive.
	/// </summary>
	public static class NewAcct
	{
		/// <summary>
		/// Asks for an offline account (name, IBAN, currency, opening balance) and adds it to the open wallet.
		/// </summary>
		public static void AddNewAcct()
		{
			IBankingFormHost aHost = BankingFormsHelper.FormHost;
			Model aModel = ModelSession.Singleton?.Model;
			if (aHost == null || aModel == null)
			{
				return;
			}
			aHost.ShowForm(new NewAcctPanel(), aModel, Galvira.Forms.FormMode.New);
		}

		/// <summary>
		/// Adds a bank contact (FinTS): asks for its bank code, login and PIN, logs in and receives its accounts.
		/// </summary>
		/// <param name="fOnboarding">True when asked from the first-start hints</param>
		public static void AddFinContact(bool fOnboarding)
		{
			_AddContact(false);
		}

		/// <summary>
		/// Adds an EBICS bank contact: asks for its host, partner and user id and password, logs in and receives its accounts.
		/// </summary>
		public static void AddNewEBICS()
		{
			_AddContact(true);
		}

		/// <summary>
		/// Connects a spooler folder of orders: the replacement bank has none, so the user is told so.
		/// </summary>
		public static void NewSpoolerWizard()
		{
			BankingFormsHelper.FormHost?.ShowInfo(Txt.Get("NewAcct_OnlineTitle"), Txt.Get("NewAcct_NoSpooler"));
		}

		/// <summary>
		/// Imports an EBICS contact from a security medium: the medium's keys stand in the bank's folder here, so the
		/// EBICS contact's data is asked as for a new EBICS contact.
		/// </summary>
		/// <param name="nSecurityMediumType">The medium</param>
		public static void ImportEbicsWizard(EbicsSecurityMediumType nSecurityMediumType)
		{
			_AddContact(true);
		}

		/// <summary>
		/// Shows a wizard that adds something to the wallet.
		/// </summary>
		/// <param name="aWizard">The wizard</param>
		public static void ShowNewWizard(NewWizard aWizard)
		{
			IBankingFormHost aHost = BankingFormsHelper.FormHost;
			if (aHost != null && aWizard != null)
			{
				aHost.ShowWizard(aWizard);
			}
		}

		private static void _AddContact(bool fEbics)
		{
			IBankingFormHost aHost = BankingFormsHelper.FormHost;
			Model aModel = ModelSession.Singleton?.Model;
			if (aHost == null || aModel == null || Banking.InProgress(aHost))
			{
				return;
			}
			OnlineContactPanel aPanel = new OnlineContactPanel(fEbics);
			aHost.ShowForm(aPanel, aModel, Galvira.Forms.FormMode.New);
			Banking._ShowErrors(aHost, aPanel.Result);
		}
	}
}
