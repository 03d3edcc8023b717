using System;

namespace Galvira.FinModel
{
	/// <summary>The direction of a payment.</summary>
	public enum PaymtType
	{
		/// <summary>A credit transfer (money out)</summary>
		Credit = 0,
		/// <summary>A direct debit (money in)</summary>
		Debit = 1
	}
}
