using System;

namespace Galvira.FinModel
{
	/// <summary>The kind of a row of the category totals.</summary>
	public enum CategoryTotalsItemType
	{
		/// <summary>An empty row</summary>
		PlaceholderItem = 0,
		/// <summary>The sum of a bucket</summary>
		Summary = 1,
		/// <summary>A category's total</summary>
		CategoryItem = 2,
		/// <summary>The income heading</summary>
		Income = 3,
		/// <summary>The income heading (same as Income)</summary>
		IncomeItem = Income,
		/// <summary>The expense heading</summary>
		Expense = 4,
		/// <summary>One entry under a category</summary>
		PaymtItem = 5
	}
}
