using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A wizard that adds something to the wallet (a bank contact, a spooler folder).
	/// </summary>
	public abstract class NewWizard : FormWizard
	{
	}
}
