using Galvira.AppBase;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The mail to the support.
	/// </summary>
	public static class SupportEmail
	{
		/// <summary>
		/// A mail to the support address of the manifest with a text (and the log file attached when there is one).
		/// </summary>
		public static AppEmail CreateSupportEmail(string sBodyText)
		{
			return AppEmail.CreateSupportEmail(sBodyText, true);
		}
	}
}
