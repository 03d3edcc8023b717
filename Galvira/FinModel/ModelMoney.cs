using System;

namespace Galvira.FinModel
{
	/// <summary>An amount with its currency.</summary>
	public class ModelMoney
	{
		/// <summary>An amount in a currency.</summary>
		internal ModelMoney(decimal dValue, string sCurrency)
		{
			Value = dValue;
			Currency = sCurrency;
		}


		/// <summary>The amount.</summary>
		public decimal Value { get; }

		/// <summary>ISO code of the currency.</summary>
		public string Currency { get; }
	}
}
