using System;

namespace Galvira.Sepa
{
	/// <summary>An IBAN (without spaces, upper case).</summary>
	public class SepaIBAN
	{
		/// <summary>An IBAN from its text (spaces dropped).</summary>
		public SepaIBAN(string sIBAN)
		{
			IBAN = (sIBAN ?? String.Empty).Replace(" ", String.Empty).ToUpperInvariant();
		}

		/// <summary>The IBAN.</summary>
		public string IBAN { get; }

		/// <summary>The IBAN.</summary>
		public override string ToString()
		{
			return IBAN;
		}
	}
}
