using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a payee: its name, IBAN, BIC, kind and category.
	/// </summary>
	public class PayeePanel : ModelObjectEditPanel
	{
		/// <summary>
		/// Creates the form (FormMode.Show: read-only; New: a new payee; else edited).
		/// </summary>
		public PayeePanel(FormMode nMode) : base(typeof(Payee), Txt.Get("PayeePanel_FormTitle"), nMode)
		{
		}

		/// <summary>
		/// Shows the payee through a host: read-only, edited, or a new one (FormMode.New) added on submit.
		/// </summary>
		public static void ShowForm(IFormHost aHost, Payee aObject, FormMode nMode)
		{
			Show(aHost, aObject, nMode, Txt.Get("PayeePanel_FormTitle"));
		}
	}
}
