using System;

namespace Galvira.FinModel
{
	/// <summary>The kind of a file kept with an account.</summary>
	public enum AcctFileType
	{
		/// <summary>Any file</summary>
		All = 0,
		/// <summary>A PDF document</summary>
		PDF = 1,
		/// <summary>A zipped PDF document</summary>
		Zipped_PDF = 2,
		/// <summary>An office document</summary>
		Office = 3,
		/// <summary>A zip archive</summary>
		Zipped = 4,
		/// <summary>A SEPA XML file</summary>
		SEPA = 5
	}
}
