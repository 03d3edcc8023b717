namespace Galvira.Swat
{
	/// <summary>How a wallet's device copy stands against its copy in the connected cloud.</summary>
	public enum WalletSyncState
	{
		/// <summary>No cloud connected, or its files not listed yet.</summary>
		Unknown = 0,

		/// <summary>The wallet is on this device only.</summary>
		LocalOnly,

		/// <summary>The wallet is in the cloud only.</summary>
		CloudOnly,

		/// <summary>The device copy is newer than the cloud copy.</summary>
		LocalNewer,

		/// <summary>The cloud copy is newer than the device copy.</summary>
		CloudNewer,

		/// <summary>Both copies are the same.</summary>
		SyncedWithCloud,

		/// <summary>Just uploaded over an older cloud copy.</summary>
		PushedToCloud,

		/// <summary>Just uploaded; the cloud had no copy before.</summary>
		AddedToCloud,

		/// <summary>Just downloaded; the device had no copy before.</summary>
		PulledFromCloud,

		/// <summary>Just downloaded over an older device copy.</summary>
		UpdatedFromCloud
	}
}
