using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a bank contact. Its fields are shown read-only until the lists issue brings the editor.
	/// </summary>
	public class ContactPanel : ModelObjectPanel
	{
		/// <summary>
		/// Creates the form.
		/// </summary>
		public ContactPanel() : base(typeof(OnlineContact), Txt.Get("ContactPanel_FormTitle"))
		{
		}

		/// <summary>
		/// Shows the object through a host.
		/// </summary>
		public static void ShowContact(IFormHost aHost, OnlineContact aObject, FormMode nMode)
		{
			if (aHost != null && aObject != null)
			{
				aHost.ShowForm(new ContactPanel(), aObject, FormMode.Show);
			}
		}
	}
}
