using System;

namespace Galvira.FinModel
{
	/// <summary>The colour flag of a statement entry (None and NoFlag are the same).</summary>
	public enum AcctStmtEntryFlag
	{
		/// <summary>No flag</summary>
		None = 0,
		/// <summary>No flag (same as None)</summary>
		NoFlag = None,
		/// <summary>Red</summary>
		Red = 1,
		/// <summary>Orange</summary>
		Orange = 2,
		/// <summary>Yellow</summary>
		Yellow = 3,
		/// <summary>Green</summary>
		Green = 4,
		/// <summary>Blue</summary>
		Blue = 5,
		/// <summary>Purple</summary>
		Purple = 6,
		/// <summary>Gray</summary>
		Gray = 7
	}
}
