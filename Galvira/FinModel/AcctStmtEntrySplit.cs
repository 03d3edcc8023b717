using System;

namespace Galvira.FinModel
{
	/// <summary>How a statement row is drawn within a split (None and Undetermined are the same).</summary>
	[Flags]
	public enum AcctStmtEntrySplit
	{
		/// <summary>Not part of a split</summary>
		None = 0,
		/// <summary>Not part of a split (same as None)</summary>
		Undetermined = None,
		/// <summary>The row holding the split</summary>
		Master = 0x100,
		/// <summary>One part of a split</summary>
		Part = 0x200
	}
}
