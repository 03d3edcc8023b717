using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a payer. Its fields are shown read-only until the lists issue brings the editor.
	/// </summary>
	public class PayerPanel : ModelObjectPanel
	{
		/// <summary>
		/// Creates the form.
		/// </summary>
		public PayerPanel() : base(typeof(Payer), Txt.Get("PayerPanel_FormTitle"))
		{
		}

		/// <summary>
		/// Shows the object through a host.
		/// </summary>
		public static void ShowForm(IFormHost aHost, Payer aObject, FormMode nMode)
		{
			if (aHost != null && aObject != null)
			{
				aHost.ShowForm(new PayerPanel(), aObject, FormMode.Show);
			}
		}
	}
}
