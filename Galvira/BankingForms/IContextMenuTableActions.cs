namespace Galvira.BankingForms
{
	/// <summary>
	/// Marks a table source whose rows offer the context menu of their objects.
	/// </summary>
	public interface IContextMenuTableActions
	{
	}
}
