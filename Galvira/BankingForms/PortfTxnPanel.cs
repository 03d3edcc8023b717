using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a depot transaction (it comes from the bank): date, security, quantity, price, value, read-only.
	/// </summary>
	public class PortfTxnPanel : AcctItemPanel
	{
		/// <summary>
		/// Creates the form.
		/// </summary>
		public PortfTxnPanel() : base(typeof(AcctPortfTxn), Txt.Get("PortfTxnPanel_FormTitle"), FormMode.Show)
		{
		}

		/// <summary>
		/// Shows the object through a host.
		/// </summary>
		public static void Show(IFormHost aHost, AcctPortfTxn aObject)
		{
			if (aHost != null && aObject != null)
			{
				aHost.ShowForm(new PortfTxnPanel(), aObject, FormMode.Show);
			}
		}
	}
}
