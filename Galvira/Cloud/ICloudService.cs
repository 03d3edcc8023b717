using System;
using System.Collections.Generic;

namespace Galvira.Cloud
{
	/// <summary>A cloud storage for wallet files. Its file operations are synchronous; WalletManager runs them off the main thread.</summary>
	public interface ICloudService
	{
		/// <summary>The service's name (as listed by CloudFactory.GetSupportedCloudServiceNames).</summary>
		string Name { get; }

		/// <summary>True when the storage can be used (here: its folder exists or can be made).</summary>
		bool IsAuthorized { get; }

		/// <summary>Where the service keeps the files, for the user.</summary>
		string Location { get; }

		/// <summary>Lists the files whose names end with the suffix, with their last-write times (UTC).</summary>
		/// <param name="sSuffix">File name suffix, e.g. ".swat"</param>
		/// <exception cref="OperationCanceledException">FindAllFilesCancel was called</exception>
		Dictionary<string, DateTime> FindAllFiles(string sSuffix);

		/// <summary>Cancels a running FindAllFiles.</summary>
		void FindAllFilesCancel();

		/// <summary>Copies a device file into the cloud under the name; the cloud copy gets the device file's last-write time.</summary>
		/// <returns>The cloud copy's last-write time (UTC)</returns>
		DateTime PushFile(string sLocalFilePath, string sFileName);

		/// <summary>Copies the cloud file to the device path; the device copy gets the cloud file's last-write time.</summary>
		/// <returns>The copy's last-write time (UTC)</returns>
		DateTime PullFile(string sFileName, string sLocalFilePath);

		/// <summary>Renames a cloud file (nothing when it is missing).</summary>
		void RenameFile(string sFileName, string sNewFileName);

		/// <summary>Deletes a cloud file (nothing when it is missing).</summary>
		void DeleteFile(string sFileName);
	}
}
