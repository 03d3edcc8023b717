using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a depot transaction. Its fields are shown read-only until the lists issue brings the editor.
	/// </summary>
	public class PortfTxnPanel : ModelObjectPanel
	{
		/// <summary>
		/// Creates the form.
		/// </summary>
		public PortfTxnPanel() : base(typeof(AcctPortfTxn), Txt.Get("PortfTxnPanel_FormTitle"))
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
