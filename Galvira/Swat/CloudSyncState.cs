namespace Galvira.Swat
{
	/// <summary>Whether a cloud push or pull could be started (its end is reported by WalletManager.AsyncCompleted).</summary>
	public enum CloudSyncState
	{
		/// <summary>The transfer runs; AsyncCompleted follows.</summary>
		Started = 0,

		/// <summary>The transfer could not start (no cloud, wallet missing or open, another transfer running).</summary>
		Failed
	}
}
