using System;

namespace Galvira.FinModel
{
	/// <summary>The kind of an account choice of the sidebar: one account, a group, or all accounts (Account is the same as Acct).</summary>
	public enum AcctChoiceType
	{
		/// <summary>One account</summary>
		Acct = 0,
		/// <summary>One account (same as Acct)</summary>
		Account = Acct,
		/// <summary>A group of accounts</summary>
		Group = 1,
		/// <summary>All accounts</summary>
		All = 2,
		/// <summary>A set of selected accounts</summary>
		Set = 3
	}
}
