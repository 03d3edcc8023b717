using System;

namespace Galvira.FinModel
{
	/// <summary>The balance an account's sidebar card shows.</summary>
	public class AcctSummaryBalance
	{
		/// <summary>A balance.</summary>
		internal AcctSummaryBalance(ModelMoney aAmount)
		{
			Amount = aAmount;
		}


		/// <summary>The balance and its currency.</summary>
		public ModelMoney Amount { get; }
	}
}
