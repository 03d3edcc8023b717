using Galvira.FinModel;
using Galvira.Forms;
using Galvira.StartForms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The settings forms of the banking window.
	/// </summary>
	public static class BankingPanelFactory
	{
		/// <summary>
		/// Shows the application's settings (folders, backups, cloud, security, theme).
		/// </summary>
		/// <param name="aHost">The host</param>
		public static void ShowSettings(IFormHost aHost)
		{
			StartSettings.ShowSettings(aHost);
		}

		/// <summary>
		/// Shows an account's details and settings.
		/// </summary>
		/// <param name="aHost">The host</param>
		/// <param name="aAcct">The account</param>
		public static void ShowAcctSettings(IFormHost aHost, Acct aAcct)
		{
			if (aHost == null || aAcct == null)
			{
				return;
			}
			aHost.ShowForm(new AcctSettingsPanel(false), aAcct, FormMode.EditOkCancel);
		}
	}
}
