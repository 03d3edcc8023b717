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
		/// Adds a bank contact (FinTS). Bank access comes with the online banking: until then the user is told so.
		/// </summary>
		/// <param name="fOnboarding">True when asked from the first-start hints</param>
		public static void AddFinContact(bool fOnboarding)
		{
			_NotYetOnline();
		}

		/// <summary>
		/// Adds an EBICS bank contact. Bank access comes with the online banking: until then the user is told so.
		/// </summary>
		public static void AddNewEBICS()
		{
			_NotYetOnline();
		}

		/// <summary>
		/// Connects a spooler folder of orders. Bank access comes with the online banking: until then the user is told so.
		/// </summary>
		public static void NewSpoolerWizard()
		{
			_NotYetOnline();
		}

		/// <summary>
		/// Imports an EBICS contact from a security medium. Bank access comes with the online banking: until then the user is told so.
		/// </summary>
		/// <param name="nSecurityMediumType">The medium</param>
		public static void ImportEbicsWizard(EbicsSecurityMediumType nSecurityMediumType)
		{
			_NotYetOnline();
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

		private static void _NotYetOnline()
		{
			BankingFormsHelper.FormHost?.ShowInfo(Txt.Get("NewAcct_OnlineTitle"), Txt.Get("NewAcct_OnlineNotYet"));
		}
	}
}
