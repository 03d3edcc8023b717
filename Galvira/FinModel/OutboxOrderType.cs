using System;

namespace Galvira.FinModel
{
	/// <summary>The kind of an order waiting in the outbox.</summary>
	public enum OutboxOrderType
	{
		/// <summary>A payment</summary>
		Paymt = 0,
		/// <summary>A standing order</summary>
		Sto = 1,
		/// <summary>Deleting a standing order</summary>
		StoDelete = 2
	}
}
