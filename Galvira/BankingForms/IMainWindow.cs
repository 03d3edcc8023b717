using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The banking window as its menus and commands see it: a form host with the window's own jobs.
	/// </summary>
	public interface IMainWindow : IBankingFormHost, IFormHost
	{
		/// <summary>Closes the banking window (and with it the wallet).</summary>
		void CommandAppLogout();

		/// <summary>Quits the application.</summary>
		void CommandAppExit();

		/// <summary>Shows a view in the detail area.</summary>
		void CommandNavigate(ViewID nViewID);

		/// <summary>Shows the settings.</summary>
		void CommandShowSettings();

		/// <summary>Shows the editor of accounts and groups.</summary>
		void CommandEditAcctList();

		/// <summary>Shows the licence panel, or the store when the App Store sells the licence.</summary>
		void CommandShowLicenseWindow();

		/// <summary>Shows the online traces.</summary>
		void ShowOnlineTraces();

		/// <summary>Adds an offline account.</summary>
		void NewAccount();

		/// <summary>Adds a bank contact (FinTS).</summary>
		void NewFinContact(bool fOnboarding = false);

		/// <summary>Adds an EBICS bank contact.</summary>
		void NewEBICSContact();
	}
}
