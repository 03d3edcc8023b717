using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Galvira.AppBase;

namespace Galvira.Cloud
{
	/// <summary>
	/// The cloud service of this program: its storage is a folder (a setting; by default "Cloud" in the app data folder),
	/// e.g. a folder that a sync client mirrors. Push and pull copy files and carry their last-write times over,
	/// so that equal times mean equal copies.
	/// </summary>
	public sealed class CloudFolderService : ICloudService
	{
		/// <summary>The service's name.</summary>
		public const string SERVICENAME = "Cloud Folder";

		private const string SETTING_FOLDERPATH = "CloudFolderService_FolderPath";
		private const string DEFAULTFOLDERNAME = "Cloud";

		private CancellationTokenSource m_aFindAllCancel;


		/// <summary>The cloud folder: the user's choice, else "Cloud" in the app data folder.</summary>
		public static string FolderPath
		{
			get
			{
				string sPath = App.Singleton?.Settings.GetValue(SETTING_FOLDERPATH);
				if (String.IsNullOrEmpty(sPath))
				{
					sPath = DefaultFolderPath;
				}
				return sPath;
			}
			set
			{
				string sPath = String.IsNullOrEmpty(value) || value == DefaultFolderPath ? null : value;
				App.Singleton?.Settings.SetValue(SETTING_FOLDERPATH, sPath);
			}
		}


		/// <summary>The default cloud folder: "Cloud" in the app data folder.</summary>
		public static string DefaultFolderPath
		{
			get
			{
				string sAppData = App.Singleton?.AppDataPath;
				if (String.IsNullOrEmpty(sAppData))
				{
					sAppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BankingZV");
				}
				return Path.Combine(sAppData, DEFAULTFOLDERNAME);
			}
		}


		/// <summary>The service's name.</summary>
		public string Name
		{
			get { return SERVICENAME; }
		}


		/// <summary>True when the cloud folder exists or can be made.</summary>
		public bool IsAuthorized
		{
			get
			{
				try
				{
					Directory.CreateDirectory(FolderPath);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}


		/// <summary>The cloud folder.</summary>
		public string Location
		{
			get { return FolderPath; }
		}


		/// <summary>Lists the folder's files ending with the suffix, with their last-write times (UTC).</summary>
		public Dictionary<string, DateTime> FindAllFiles(string sSuffix)
		{
			CancellationTokenSource aCancel = new CancellationTokenSource();
			m_aFindAllCancel = aCancel;
			try
			{
				string sFolder = FolderPath;
				CloudDiagnostics.Log("FindAllFiles " + sFolder);
				Directory.CreateDirectory(sFolder);
				Dictionary<string, DateTime> vFiles = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
				foreach (string sFilePath in Directory.EnumerateFiles(sFolder))
				{
					aCancel.Token.ThrowIfCancellationRequested();
					string sFileName = Path.GetFileName(sFilePath);
					if (sFileName.EndsWith(sSuffix, StringComparison.OrdinalIgnoreCase))
					{
						vFiles[sFileName] = File.GetLastWriteTimeUtc(sFilePath);
					}
				}
				aCancel.Token.ThrowIfCancellationRequested();
				CloudDiagnostics.Log("FindAllFiles found " + vFiles.Count);
				return vFiles;
			}
			finally
			{
				Interlocked.CompareExchange(ref m_aFindAllCancel, null, aCancel);
				aCancel.Dispose();
			}
		}


		/// <summary>Cancels a running FindAllFiles.</summary>
		public void FindAllFilesCancel()
		{
			try
			{
				m_aFindAllCancel?.Cancel();
			}
			catch (ObjectDisposedException)
			{
				// it just ended
			}
		}


		/// <summary>Copies the device file into the folder (through a temporary file) with the device file's time.</summary>
		public DateTime PushFile(string sLocalFilePath, string sFileName)
		{
			CloudDiagnostics.Log("PushFile " + sLocalFilePath + " -> " + sFileName);
			Directory.CreateDirectory(FolderPath);
			return _CopyWithTime(sLocalFilePath, _GetPath(sFileName));
		}


		/// <summary>Copies the folder's file to the device path (through a temporary file) with the cloud file's time.</summary>
		public DateTime PullFile(string sFileName, string sLocalFilePath)
		{
			CloudDiagnostics.Log("PullFile " + sFileName + " -> " + sLocalFilePath);
			string sFolder = Path.GetDirectoryName(sLocalFilePath);
			if (!String.IsNullOrEmpty(sFolder))
			{
				Directory.CreateDirectory(sFolder);
			}
			return _CopyWithTime(_GetPath(sFileName), sLocalFilePath);
		}


		/// <summary>Renames a file in the folder.</summary>
		public void RenameFile(string sFileName, string sNewFileName)
		{
			string sPath = _GetPath(sFileName);
			if (File.Exists(sPath))
			{
				CloudDiagnostics.Log("RenameFile " + sFileName + " -> " + sNewFileName);
				File.Move(sPath, _GetPath(sNewFileName));
			}
		}


		/// <summary>Deletes a file in the folder.</summary>
		public void DeleteFile(string sFileName)
		{
			string sPath = _GetPath(sFileName);
			if (File.Exists(sPath))
			{
				CloudDiagnostics.Log("DeleteFile " + sFileName);
				File.Delete(sPath);
			}
		}


		//----------------------------------------------------------------------
		// Support functions


		private static string _GetPath(string sFileName)
		{
			if (String.IsNullOrEmpty(sFileName) || sFileName != Path.GetFileName(sFileName))
			{
				throw new ArgumentException("Not a file name: " + sFileName);
			}
			return Path.Combine(FolderPath, sFileName);
		}


		private static DateTime _CopyWithTime(string sSourcePath, string sDestPath)
		{
			DateTime aTime = File.GetLastWriteTimeUtc(sSourcePath);
			string sTempPath = sDestPath + ".tmp";
			File.Copy(sSourcePath, sTempPath, true);
			File.SetLastWriteTimeUtc(sTempPath, aTime);
			File.Move(sTempPath, sDestPath, true);
			File.SetLastWriteTimeUtc(sDestPath, aTime);
			return aTime;
		}
	}
}
