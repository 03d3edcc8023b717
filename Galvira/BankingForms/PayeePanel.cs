using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a payee. Its fields are shown read-only until the lists issue brings the editor.
	/// </summary>
	public class PayeePanel : ModelObjectPanel
	{
		/// <summary>
		/// Creates the form.
		/// </summary>
		public PayeePanel() : base(typeof(Payee), Txt.Get("PayeePanel_FormTitle"))
		{
		}

		/// <summary>
		/// Shows the object through a host.
		/// </summary>
		public static void ShowForm(IFormHost aHost, Payee aObject, FormMode nMode)
		{
			if (aHost != null && aObject != null)
			{
				aHost.ShowForm(new PayeePanel(), aObject, FormMode.Show);
			}
		}
	}
}
