using System;

namespace Galvira.FinModel
{
	/// <summary>The small overlay drawn over an object's icon.</summary>
	public enum ModelIconOverlay
	{
		/// <summary>No overlay</summary>
		None = 0,
		/// <summary>Failed</summary>
		Failure = 1,
		/// <summary>Needs attention</summary>
		Warning = 2,
		/// <summary>Waits for send and receive</summary>
		Sync = 3,
		/// <summary>Done</summary>
		Success = 4,
		/// <summary>Has information</summary>
		Info = 5
	}
}
