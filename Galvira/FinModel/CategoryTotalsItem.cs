using System;

namespace Galvira.FinModel
{
	/// <summary>A row of the category totals: a bucket's heading, a category's total in a bucket, one of its entries, or a sum.</summary>
	public class CategoryTotalsItem : ModelObject
	{
		/// <summary>A row.</summary>
		internal CategoryTotalsItem(CategoryTotalsItemType nType, CategoryTotalsBucket nBucket, Category aCategory, Paymt aPaymt, string sLabel, decimal dValue, int nLevel, bool fHeader, CategoryTotalsBudgetRating nRating)
		{
			ItemType = nType;
			Bucket = nBucket;
			Category = aCategory;
			Paymt = aPaymt;
			Label = sLabel;
			Value = dValue;
			Level = nLevel;
			IsHeader = fHeader;
			BudgetRating = nRating;
		}


		/// <summary>The kind of row (Income/Expense: a category of that bucket; Summary: a sum).</summary>
		public CategoryTotalsItemType ItemType { get; }

		/// <summary>The bucket the row belongs to.</summary>
		public CategoryTotalsBucket Bucket { get; }

		/// <summary>The row's category (null for headings and sums).</summary>
		public Category Category { get; }

		/// <summary>The entry of an entry row (null otherwise).</summary>
		public Paymt Paymt { get; }

		/// <summary>True for a bucket's heading.</summary>
		public bool IsHeader { get; }

		/// <summary>The row's text.</summary>
		internal string Label { get; }

		/// <summary>The row's total.</summary>
		internal decimal Value { get; }

		/// <summary>Indentation level.</summary>
		internal int Level { get; }

		/// <summary>The budget rating.</summary>
		internal CategoryTotalsBudgetRating BudgetRating { get; }


		/// <summary>True for a row with nothing in the period (a placeholder).</summary>
		public override bool IsGhost
		{
			get { return ItemType == CategoryTotalsItemType.PlaceholderItem; }
		}


		/// <summary>The cells: "CategoryTree" (label and icon), "Value", "BudgetRating", "Date", "Name".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "CategoryTree": return new CategoryTreeCellContent(new string(' ', 4 * Level) + Label, (Paymt != null) ? Paymt.IconName : (Category != null ? Category.IconName : null));
				case "Value": return (ItemType == CategoryTotalsItemType.PlaceholderItem) ? (object)null : Value;
				case "BudgetRating": return BudgetRating;
				case "Date": return Paymt?.Date;
				case "Name": return Label;
			}
			return base.GetTableValue(sColumn);
		}


		/// <summary>True when both rows stand for the same thing (same kind, bucket, category and entry).</summary>
		internal bool IsSimilar(CategoryTotalsItem aOther)
		{
			return aOther != null && aOther.ItemType == ItemType && aOther.Bucket == Bucket && aOther.Category?.FullName == Category?.FullName && aOther.Paymt == Paymt && aOther.IsHeader == IsHeader;
		}
	}
}
