using System;

namespace Galvira.FinModel
{
	/// <summary>The OEM edition the program runs as: none here (no OEM name, no OEM code).</summary>
	public static class ModelOEM
	{
		/// <summary>The OEM's name (null: the program's own edition).</summary>
		public static string OEMName
		{
			get { return null; }
		}


		/// <summary>The OEM's extra code, created by Main when an OEM edition runs (null here).</summary>
		public static object OEMProxy { get; set; }


		/// <summary>True when the OEM edition offers the accounting service (not here).</summary>
		public static bool SupportsAccountingService
		{
			get { return false; }
		}


		/// <summary>True when the edition leaves out EBICS (not here).</summary>
		public static bool NoEBICS
		{
			get { return false; }
		}


		/// <summary>True when payees show no avatar pictures (not here).</summary>
		public static bool NoAvatar
		{
			get { return false; }
		}
	}
}
