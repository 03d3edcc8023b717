using System;

namespace Galvira.Swat
{
	/// <summary>One backup copy of a wallet in the backup folder.</summary>
	public class WalletBackupInfo
	{
		/// <summary>A backup entry.</summary>
		/// <param name="sBackupFilePath">Path of the backup file</param>
		/// <param name="sWalletFileName">File name of the wallet it copies</param>
		/// <param name="aDate">When it was made (local time)</param>
		public WalletBackupInfo(string sBackupFilePath, string sWalletFileName, DateTime aDate)
		{
			BackupFilePath = sBackupFilePath;
			WalletFileName = sWalletFileName;
			Date = aDate;
		}

		/// <summary>Path of the backup file.</summary>
		public string BackupFilePath { get; private set; }

		/// <summary>File name of the wallet it copies.</summary>
		public string WalletFileName { get; private set; }

		/// <summary>When the backup was made (local time).</summary>
		public DateTime Date { get; private set; }

		/// <summary>The list caption: date and time of the backup.</summary>
		public override string ToString()
		{
			return Date.ToString("G");
		}
	}
}
