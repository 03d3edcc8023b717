using System;
using System.Collections;

namespace Galvira.FinModel
{
	/// <summary>Finding rows of the category totals again after they were made anew.</summary>
	public static class CategoryTotalsHelper
	{
		/// <summary>The index of the first row that stands for the same thing as the item (-1 if none).</summary>
		/// <param name="vItems">The table's rows</param>
		/// <param name="aItem">The row looked for</param>
		public static int FindFirstSimilar(IEnumerable vItems, CategoryTotalsItem aItem)
		{
			int nIndex = 0;
			foreach (object oItem in vItems)
			{
				if (aItem.IsSimilar(oItem as CategoryTotalsItem))
				{
					return nIndex;
				}
				nIndex++;
			}
			return -1;
		}
	}
}
