using System;

namespace Galvira.FinModel
{
	/// <summary>Whether a file of an account is complete.</summary>
	public enum AcctFileStatus
	{
		/// <summary>Still arriving</summary>
		Incomplete = 0,
		/// <summary>Complete</summary>
		Complete = 1
	}
}
