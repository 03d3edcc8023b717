using System;

namespace Galvira.FinModel
{
	/// <summary>Where a table starts when it is shown.</summary>
	public enum TableScrollPosition
	{
		/// <summary>At the first row</summary>
		Top = 0,
		/// <summary>At the last row</summary>
		Bottom = 1
	}
}
