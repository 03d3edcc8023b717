using System;

namespace Galvira.FinModel
{
	/// <summary>The side of the category totals.</summary>
	public enum CategoryTotalsBucket
	{
		/// <summary>Expenses</summary>
		Expense = 0,
		/// <summary>Income</summary>
		Income = 1
	}
}
