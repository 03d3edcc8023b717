using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A host that the banking forms show their panels, wizards and messages through: the banking window
	/// (<see cref="IMainWindow"/>) or a plain window (<see cref="BankingFormHost"/>).
	/// </summary>
	public interface IBankingFormHost : IFormHost
	{
	}
}
