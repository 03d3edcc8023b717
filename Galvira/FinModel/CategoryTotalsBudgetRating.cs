using System;

namespace Galvira.FinModel
{
	/// <summary>How a category's total stands against its budget.</summary>
	public enum CategoryTotalsBudgetRating
	{
		/// <summary>No budget</summary>
		None = 0,
		/// <summary>Within the budget</summary>
		UnderBudget = 1,
		/// <summary>Within the budget (same as UnderBudget)</summary>
		BelowBudget = UnderBudget,
		/// <summary>Over the budget</summary>
		OverBudget = 2,
		/// <summary>Over the budget (same as OverBudget)</summary>
		AboveBudget = OverBudget,
		/// <summary>Far over the budget</summary>
		FarOverBudget = 3,
		/// <summary>Far over the budget (same as FarOverBudget)</summary>
		FarAboveBudget = FarOverBudget
	}
}
