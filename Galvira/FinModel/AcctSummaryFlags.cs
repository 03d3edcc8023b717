using System;

namespace Galvira.FinModel
{
	/// <summary>How a summary line of a sidebar card is drawn.</summary>
	[Flags]
	public enum AcctSummaryFlags
	{
		/// <summary>Plain</summary>
		None = 0,
		/// <summary>Bold text</summary>
		Bold = 1,
		/// <summary>A negative value</summary>
		Negative = 2
	}
}
