using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a payer: its name, IBAN, BIC, mandate and category.
	/// </summary>
	public class PayerPanel : ModelObjectEditPanel
	{
		/// <summary>
		/// Creates the form (FormMode.Show: read-only; New: a new payer; else edited).
		/// </summary>
		public PayerPanel(FormMode nMode) : base(typeof(Payer), Txt.Get("PayerPanel_FormTitle"), nMode)
		{
		}

		/// <summary>
		/// Shows the payer through a host: read-only, edited, or a new one (FormMode.New) added on submit.
		/// </summary>
		public static void ShowForm(IFormHost aHost, Payer aObject, FormMode nMode)
		{
			Show(aHost, aObject, nMode, Txt.Get("PayerPanel_FormTitle"));
		}
	}
}
