using System;

namespace Galvira.FinModel
{
	/// <summary>A category tree cell: label and icon.</summary>
	public class CategoryTreeCellContent : ICategoryTreeCellContent
	{
		/// <summary>A cell.</summary>
		/// <param name="sLabel">Label</param>
		/// <param name="sIconName">Icon name</param>
		public CategoryTreeCellContent(string sLabel, string sIconName)
		{
			Label = sLabel;
			IconName = sIconName;
		}


		/// <summary>The label.</summary>
		public string Label { get; }

		/// <summary>The icon's name.</summary>
		public string IconName { get; }
	}
}
