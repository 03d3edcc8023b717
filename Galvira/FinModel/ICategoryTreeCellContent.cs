using System;

namespace Galvira.FinModel
{
	/// <summary>What a category tree cell shows: a label and an icon.</summary>
	public interface ICategoryTreeCellContent
	{
		/// <summary>The label.</summary>
		string Label { get; }

		/// <summary>The icon's name.</summary>
		string IconName { get; }
	}
}
