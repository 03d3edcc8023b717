using System;

namespace Galvira.FinModel
{
	/// <summary>Display flags of a table column (the one name of the column styles).</summary>
	[Flags]
	public enum ModelDisplayStyle
	{
		/// <summary>Plain</summary>
		None = 0,
		/// <summary>The column takes the width the window gives</summary>
		Autosizable = 1
	}
}
