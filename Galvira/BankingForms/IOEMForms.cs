using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A partner's (OEM proxy's) own menu in the banking window.
	/// </summary>
	public interface IOEMForms
	{
		/// <summary>The partner's menu for the banking window.</summary>
		CommandStrip CreateMenu(IMainWindow aMainWindow);
	}
}
