namespace Galvira.FinModel
{
	/// <summary>
	/// An order that an order form submits (a payment, a standing order): it goes to the outbox and is sent with send and receive.
	/// The banking window passes them on to the order form.
	/// </summary>
	public interface ISubmitOrder
	{
	}
}
