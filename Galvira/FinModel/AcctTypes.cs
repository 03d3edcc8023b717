using System;

namespace Galvira.FinModel
{
	/// <summary>Which accounts a query returns.</summary>
	[Flags]
	public enum AcctTypes
	{
		/// <summary>No account</summary>
		None = 0,
		/// <summary>Accounts kept by hand</summary>
		Offline = 1,
		/// <summary>Accounts of a bank contact</summary>
		Online = 2,
		/// <summary>Every account</summary>
		All = Offline | Online
	}
}
