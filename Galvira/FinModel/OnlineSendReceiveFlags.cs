using System;

namespace Galvira.FinModel
{
	/// <summary>Options of a send and receive run.</summary>
	[Flags]
	public enum OnlineSendReceiveFlags
	{
		/// <summary>Everything</summary>
		None = 0,
		/// <summary>Receive only, send no orders</summary>
		ReceiveOnly = 1,
		/// <summary>Send orders only</summary>
		SendOnly = 2
	}
}
