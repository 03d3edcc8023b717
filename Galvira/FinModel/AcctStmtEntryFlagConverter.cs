using System;

namespace Galvira.FinModel
{
	/// <summary>The names of the statement colour flags.</summary>
	public static class AcctStmtEntryFlagConverter
	{
		/// <summary>The name of a flag (null for none).</summary>
		/// <param name="aModel">The model</param>
		/// <param name="nFlag">The flag</param>
		public static string GetDescription(Model aModel, AcctStmtEntryFlag nFlag)
		{
			return (nFlag == AcctStmtEntryFlag.None) ? null : Txt.Get("AcctStmtEntryFlag_" + nFlag.ToString());
		}
	}
}
