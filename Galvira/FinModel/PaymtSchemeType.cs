using System;

namespace Galvira.FinModel
{
	/// <summary>The SEPA scheme of a payment.</summary>
	public enum PaymtSchemeType
	{
		/// <summary>SEPA credit transfer</summary>
		CreditScheme = 0,
		/// <summary>SEPA direct debit</summary>
		DebitScheme = 1
	}
}
