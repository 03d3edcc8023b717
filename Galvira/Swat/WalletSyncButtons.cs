using System;

namespace Galvira.Swat
{
	/// <summary>The buttons a wallet's sync message offers.</summary>
	[Flags]
	public enum WalletSyncButtons
	{
		/// <summary>No button.</summary>
		None = 0,

		/// <summary>Upload (push) the device copy to the cloud.</summary>
		Upload = 1,

		/// <summary>Download (pull) the cloud copy to the device.</summary>
		Download = 2
	}
}
