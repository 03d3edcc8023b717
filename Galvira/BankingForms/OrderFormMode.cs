namespace Galvira.BankingForms
{
	/// <summary>
	/// How an order form opens.
	/// </summary>
	public enum OrderFormMode
	{
		/// <summary>A new order.</summary>
		New,
		/// <summary>An order to change.</summary>
		Edit,
		/// <summary>An order to look at.</summary>
		Show,
	}
}
