using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The base of the banking order forms (payments, standing orders).
	/// </summary>
	public abstract class BankingPanel : FormPanelImpl
	{
	}
}
