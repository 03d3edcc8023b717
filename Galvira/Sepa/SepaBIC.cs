using System;

namespace Galvira.Sepa
{
	/// <summary>A BIC (upper case; empty when none is given).</summary>
	public class SepaBIC
	{
		/// <summary>A BIC from its text.</summary>
		public SepaBIC(string sBIC)
		{
			BIC = (sBIC ?? String.Empty).Trim().ToUpperInvariant();
		}

		/// <summary>The BIC.</summary>
		public string BIC { get; }

		/// <summary>The BIC.</summary>
		public override string ToString()
		{
			return BIC;
		}
	}
}
