using System;

namespace Galvira.FinModel
{
	/// <summary>The user's flags of an account.</summary>
	[Flags]
	public enum AcctFlags
	{
		/// <summary>No flag</summary>
		None = 0,
		/// <summary>Hidden: not shown in the sidebar and the lists</summary>
		Excluded = 1,
		/// <summary>Not added to the group and all-accounts totals</summary>
		ExcludedFromSum = 2,
		/// <summary>Left out of send and receive</summary>
		OffDuty = 4,
		/// <summary>Query flag: only accounts that are not hidden</summary>
		Visible = 8
	}
}
