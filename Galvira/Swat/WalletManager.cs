using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Galvira.AppBase;
using Galvira.Cloud;
using Galvira.SubFileSystem;

namespace Galvira.Swat
{
	/// <summary>
	/// The wallet list and its jobs: the wallet and backup folders, create, adopt, rename, delete, remove, defragment,
	/// backups, the password rules, and the cloud (connect, list, push, pull). Folders and choices are kept in App settings.
	/// Events and callbacks of asynchronous jobs arrive on the thread that started them when it has a
	/// SynchronizationContext (the main thread), else on a worker thread.
	/// </summary>
	public class WalletManager : IEnumerable<WalletInfo>
	{
		private const string SETTING_WALLETFILESPATH = "WalletManager_WalletFilesPath";
		private const string SETTING_BACKUPPATH = "WalletManager_BackupPath";
		private const string SETTING_MAXBACKUPS = "WalletManager_MaxBackups";
		private const string SETTING_LASTWALLET = "WalletManager_LastWallet";
		private const string SETTING_EXTERNALWALLETS = "WalletManager_ExternalWallets";
		private const string SETTING_CLOUDSERVICE = "WalletManager_CloudService";

		private const string WALLETSFOLDERNAME = "Wallets";
		private const string BACKUPSFOLDERNAME = "Backups";
		private const string BACKUPEXTENSION = ".bak";
		private const string BACKUPTIMEFORMAT = "yyyyMMdd-HHmmss-fff";
		private const int DEFAULTMAXBACKUPS = 10;
		private const int MAXMAXBACKUPS = 100;

		private static WalletManager g_aSingleton;

		private readonly object m_aLock = new object();
		private readonly SynchronizationContext m_aContext;
		private List<WalletInfo> m_vWallets = new List<WalletInfo>();
		private ICloudService m_aCloud;
		private Dictionary<string, DateTime> m_vCloudFiles;
		private CancellationTokenSource m_aCloudCancel;


		/// <summary>A manager: takes the thread's SynchronizationContext, reconnects the cloud service kept in settings and reads the wallet list.</summary>
		public WalletManager()
		{
			m_aContext = SynchronizationContext.Current;
			string sCloudName = _GetSetting(SETTING_CLOUDSERVICE);
			if (!String.IsNullOrEmpty(sCloudName))
			{
				m_aCloud = CloudFactory.CreateService(sCloudName);
			}
			_Refresh(false);
		}


		/// <summary>The program's manager (made on first use; tests may set it, or null to start afresh).</summary>
		public static WalletManager Singleton
		{
			get
			{
				if (g_aSingleton == null)
				{
					g_aSingleton = new WalletManager();
				}
				return g_aSingleton;
			}
			set { g_aSingleton = value; }
		}


		/// <summary>Raised (on the starting thread's context) when a push, pull or cloud listing ended; Error is set on failure, Cancelled after CloudCancel; UserState is the WalletInfo of a push or pull.</summary>
		public event AsyncCompletedEventHandler AsyncCompleted;

		/// <summary>Raised after AsyncCompleted when a cloud listing (CloudStartFindAllFiles) ended.</summary>
		public event AsyncCompletedEventHandler CloudFindAllFilesCompleted;

		/// <summary>Raised when the wallet list was read again (entries or their states may have changed).</summary>
		public event EventHandler WalletListChanged;


		//----------------------------------------------------------------------
		// Rules (static)


		/// <summary>The suffix of wallet files, with its leading dot.</summary>
		public static string WalletSuffix
		{
			get { return ".swat"; }
		}


		/// <summary>The name of the default wallet (the first one made, the one an import may replace).</summary>
		public static string WalletDefaultName
		{
			get { return "Wallet"; }
		}


		/// <summary>The least number of characters of a wallet password.</summary>
		public static int WalletPasswordMinLength
		{
			get { return 8; }
		}


		/// <summary>The hint shown where a new password is chosen.</summary>
		public static string WalletPasswordCreatePrompt
		{
			get { return Txt.Format("WalletManager_PasswordCreatePrompt", WalletPasswordMinLength); }
		}


		/// <summary>True when the name can be a wallet's file name: not empty, no path separators or characters invalid in file names, no leading dot, no leading or trailing blanks, no trailing dot.</summary>
		/// <param name="sWalletName">Name without suffix</param>
		public static bool IsValidWalletName(string sWalletName)
		{
			if (String.IsNullOrWhiteSpace(sWalletName) || sWalletName.Length > 200)
			{
				return false;
			}
			if (sWalletName.Trim() != sWalletName || sWalletName.StartsWith(".") || sWalletName.EndsWith("."))
			{
				return false;
			}
			foreach (char c in sWalletName)
			{
				if (Char.IsControl(c) || "\\/:*?\"<>|".IndexOf(c) >= 0 || Array.IndexOf(Path.GetInvalidFileNameChars(), c) >= 0)
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>Rates a password: Bad (too short or too simple: refused), Acceptable (weak: the user confirms), Good.</summary>
		/// <param name="sPassword">The password (null = empty)</param>
		/// <param name="sRatingText">A line telling the strength</param>
		/// <param name="sErrorText">Why it is refused (Bad), the confirmation question (Acceptable), null (Good)</param>
		public static WalletPasswordRating GetPasswordRating(string sPassword, out string sRatingText, out string sErrorText)
		{
			int nMinLength = WalletPasswordMinLength;
			int nLength = (sPassword == null) ? 0 : sPassword.Length;
			if (nLength < nMinLength)
			{
				sRatingText = Txt.Format((nLength == 0) ? "WalletManager_PasswordRatingEmpty" : "WalletManager_PasswordRatingTooShort", nMinLength);
				sErrorText = Txt.Format("WalletManager_PasswordErrorTooShort", nMinLength);
				return WalletPasswordRating.Bad;
			}

			if (sPassword.Distinct().Count() <= 2)
			{
				sRatingText = Txt.Get("WalletManager_PasswordRatingTooSimple");
				sErrorText = Txt.Get("WalletManager_PasswordErrorTooSimple");
				return WalletPasswordRating.Bad;
			}

			int nClasses = 0;
			if (sPassword.Any(Char.IsLower)) nClasses++;
			if (sPassword.Any(Char.IsUpper)) nClasses++;
			if (sPassword.Any(Char.IsDigit)) nClasses++;
			if (sPassword.Any((c) => !Char.IsLetterOrDigit(c))) nClasses++;

			if ((nLength >= 12 && nClasses >= 3) || (nLength >= 16 && nClasses >= 2) || nLength >= 20)
			{
				sRatingText = Txt.Get("WalletManager_PasswordRatingGood");
				sErrorText = null;
				return WalletPasswordRating.Good;
			}

			sRatingText = Txt.Get("WalletManager_PasswordRatingWeak");
			sErrorText = Txt.Get("WalletManager_PasswordWeakQuestion");
			return WalletPasswordRating.Acceptable;
		}


		//----------------------------------------------------------------------
		// Folders


		/// <summary>True when wallets live in the app's private storage (sandboxed): no import/export of files.</summary>
		public bool WalletPrivateStorage
		{
			get { return App.Singleton != null && App.Singleton.AppSandboxed; }
		}


		/// <summary>The default wallet folder: "Wallets" in the app data folder.</summary>
		public string DefaultWalletFilesPath
		{
			get { return Path.Combine(_AppDataPath, WALLETSFOLDERNAME); }
		}


		/// <summary>The default backup folder: "Backups" in the app data folder.</summary>
		public string DefaultBackupPath
		{
			get { return Path.Combine(_AppDataPath, BACKUPSFOLDERNAME); }
		}


		/// <summary>True when the user chose the wallet folder.</summary>
		public bool HasUserWalletFilesPath
		{
			get { return !String.IsNullOrEmpty(_GetSetting(SETTING_WALLETFILESPATH)); }
		}


		/// <summary>True when the user chose the backup folder.</summary>
		public bool HasUserBackupPath
		{
			get { return !String.IsNullOrEmpty(_GetSetting(SETTING_BACKUPPATH)); }
		}


		/// <summary>The wallet folder (made when missing); set null (or the default) for the default. Setting it reads the list again.</summary>
		public string WalletFilesPath
		{
			get { return _GetFolder(SETTING_WALLETFILESPATH, DefaultWalletFilesPath); }
			set
			{
				_SetFolder(SETTING_WALLETFILESPATH, value, DefaultWalletFilesPath);
				RefreshWalletList();
			}
		}


		/// <summary>The backup folder (made when missing); set null (or the default) for the default.</summary>
		public string BackupPath
		{
			get { return _GetFolder(SETTING_BACKUPPATH, DefaultBackupPath); }
			set { _SetFolder(SETTING_BACKUPPATH, value, DefaultBackupPath); }
		}


		//----------------------------------------------------------------------
		// The list


		/// <summary>Number of wallets in the list.</summary>
		public int Count
		{
			get { lock (m_aLock) { return m_vWallets.Count; } }
		}


		/// <summary>True when this entry is in the list.</summary>
		/// <param name="aWalletInfo">The entry</param>
		public bool Contains(WalletInfo aWalletInfo)
		{
			lock (m_aLock)
			{
				return m_vWallets.Contains(aWalletInfo);
			}
		}


		/// <summary>The wallets, sorted by name (a snapshot).</summary>
		public IEnumerator<WalletInfo> GetEnumerator()
		{
			return _Snapshot().GetEnumerator();
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		/// <summary>Reads the list again: the wallet files in the wallet folder, the wallets kept elsewhere, and the cloud's files with no device copy; raises WalletListChanged.</summary>
		public void RefreshWalletList()
		{
			_Refresh(true);
		}


		/// <summary>A wallet by file name (with suffix; case ignored) or by full path.</summary>
		/// <param name="sFileName">File name or path</param>
		/// <returns>The entry, or null</returns>
		public WalletInfo FindWallet(string sFileName)
		{
			if (String.IsNullOrEmpty(sFileName))
			{
				return null;
			}
			if (Path.IsPathRooted(sFileName))
			{
				return _FindByPath(sFileName);
			}
			List<WalletInfo> vWallets = _Snapshot();
			return vWallets.FirstOrDefault((w) => !w.IsExternal && String.Equals(w.FileName, sFileName, StringComparison.OrdinalIgnoreCase))
				?? vWallets.FirstOrDefault((w) => String.Equals(w.FileName, sFileName, StringComparison.OrdinalIgnoreCase));
		}


		/// <summary>The default wallet (named WalletDefaultName), or null.</summary>
		public WalletInfo FindManifestWallet()
		{
			return FindWallet(WalletDefaultName + WalletSuffix);
		}


		/// <summary>The name itself when no wallet has it, else "Name 2", "Name 3"…</summary>
		/// <param name="sWalletName">Wished name (without suffix)</param>
		public string GetUniqueWalletName(string sWalletName)
		{
			if (String.IsNullOrEmpty(sWalletName))
			{
				sWalletName = WalletDefaultName;
			}
			string sFolder = WalletFilesPath;
			string sName = sWalletName;
			for (int n = 2; FindWallet(sName + WalletSuffix) != null || File.Exists(Path.Combine(sFolder, sName + WalletSuffix)); n++)
			{
				sName = sWalletName + " " + n.ToString(CultureInfo.InvariantCulture);
			}
			return sName;
		}


		/// <summary>A unique name for a new wallet, from WalletDefaultName.</summary>
		public string GetUniqueWalletDefaultName()
		{
			return GetUniqueWalletName(WalletDefaultName);
		}


		/// <summary>Keeps the wallet as the last one used (selected at the next start).</summary>
		/// <param name="aWalletInfo">The wallet (null forgets it)</param>
		public void SetLastWallet(WalletInfo aWalletInfo)
		{
			_SetSetting(SETTING_LASTWALLET, aWalletInfo?.FilePath);
		}


		/// <summary>The wallet to select: the last one used, else the default wallet, else the first; null for an empty list.</summary>
		public WalletInfo GetDefaultWallet()
		{
			string sLastPath = _GetSetting(SETTING_LASTWALLET);
			WalletInfo aWallet = String.IsNullOrEmpty(sLastPath) ? null : _FindByPath(sLastPath);
			return aWallet ?? FindManifestWallet() ?? _Snapshot().FirstOrDefault();
		}


		//----------------------------------------------------------------------
		// Wallet jobs


		/// <summary>Creates a wallet file protected by the password and returns its entry, open.</summary>
		/// <param name="sFileNameOrPath">File name with suffix (in the wallet folder) or a full path (kept there, as an external wallet)</param>
		/// <param name="sPassword">Password</param>
		/// <returns>The open wallet, or null when the file exists or cannot be written</returns>
		public WalletInfo CreateWallet(string sFileNameOrPath, string sPassword)
		{
			if (String.IsNullOrEmpty(sFileNameOrPath))
			{
				return null;
			}
			string sFilePath = Path.IsPathRooted(sFileNameOrPath) ? Path.GetFullPath(sFileNameOrPath) : Path.Combine(WalletFilesPath, sFileNameOrPath);
			if (File.Exists(sFilePath))
			{
				return null;
			}

			SubFile aSubFile = new SubFile();
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(sFilePath));
				SubFileResult nResult = aSubFile.Create(sFilePath, sPassword);
				if (nResult != SubFileResult.OK)
				{
					aSubFile.Dispose();
					_Log(new IOException("CreateWallet " + sFilePath + ": " + nResult));
					return null;
				}
			}
			catch (Exception ex)
			{
				aSubFile.Dispose();
				_Log(ex);
				return null;
			}

			if (!_IsInWalletFolder(sFilePath))
			{
				_AddExternal(sFilePath);
			}
			_Refresh(true);
			WalletInfo aWallet = _FindByPath(sFilePath);
			if (aWallet == null)
			{
				aSubFile.Dispose();
				return null;
			}
			aWallet.SetOpenFile(aSubFile);
			return aWallet;
		}


		/// <summary>Takes a wallet file opened from elsewhere into the list: used in place; copied into the wallet folder (under a unique name) when a wallet of that file name is listed already.</summary>
		/// <param name="sFilePath">Path of the file</param>
		/// <returns>The entry; null when the file is missing or not a wallet container</returns>
		public WalletInfo AdoptFile(string sFilePath)
		{
			if (String.IsNullOrEmpty(sFilePath) || !File.Exists(sFilePath))
			{
				return null;
			}
			string sFullPath = Path.GetFullPath(sFilePath);
			WalletInfo aWallet = _FindByPath(sFullPath);
			if (aWallet != null)
			{
				return aWallet;
			}

			using (SubFile aSubFile = new SubFile())
			{
				if (aSubFile.Select(sFullPath, false) != SubFileResult.OK)
				{
					return null;
				}
			}

			if (!_IsInWalletFolder(sFullPath))
			{
				if (FindWallet(Path.GetFileName(sFullPath)) != null)
				{
					string sName = GetUniqueWalletName(Path.GetFileNameWithoutExtension(sFullPath));
					string sDestPath = Path.Combine(WalletFilesPath, sName + WalletSuffix);
					try
					{
						File.Copy(sFullPath, sDestPath, false);
					}
					catch (Exception ex)
					{
						_Log(ex);
						return null;
					}
					sFullPath = sDestPath;
				}
				else
				{
					_AddExternal(sFullPath);
				}
			}
			_Refresh(true);
			return _FindByPath(sFullPath);
		}


		/// <summary>Renames the wallet's file (and its cloud copy and backups); nothing for an open wallet or a taken name.</summary>
		/// <param name="aWalletInfo">The wallet</param>
		/// <param name="sNewFileName">New file name (with suffix for a wallet)</param>
		public void RenameWallet(WalletInfo aWalletInfo, string sNewFileName)
		{
			if (aWalletInfo == null || String.IsNullOrEmpty(sNewFileName) || aWalletInfo.IsOpen)
			{
				return;
			}
			string sOldPath = aWalletInfo.FilePath;
			string sOldFileName = aWalletInfo.FileName;
			string sNewPath = Path.Combine(Path.GetDirectoryName(sOldPath), sNewFileName);
			if (sNewPath == sOldPath)
			{
				return;
			}

			try
			{
				if (aWalletInfo.IsAvailable)
				{
					File.Move(sOldPath, sNewPath);
				}

				if (CloudAuthorized && aWalletInfo.IsCloudFile)
				{
					m_aCloud.RenameFile(sOldFileName, sNewFileName);
					lock (m_aLock)
					{
						DateTime aTime = m_vCloudFiles[sOldFileName];
						m_vCloudFiles.Remove(sOldFileName);
						m_vCloudFiles[sNewFileName] = aTime;
					}
				}

				foreach (WalletBackupInfo aBackup in GetBackupInfoList(aWalletInfo))
				{
					string sBackupName = Path.GetFileName(aBackup.BackupFilePath);
					string sNewBackupName = sNewFileName + sBackupName.Substring(sOldFileName.Length);
					File.Move(aBackup.BackupFilePath, Path.Combine(Path.GetDirectoryName(aBackup.BackupFilePath), sNewBackupName));
				}

				if (aWalletInfo.IsExternal)
				{
					_RemoveExternal(sOldPath);
					_AddExternal(sNewPath);
				}
				if (_GetSetting(SETTING_LASTWALLET) == sOldPath)
				{
					_SetSetting(SETTING_LASTWALLET, sNewPath);
				}
				aWalletInfo.SetFilePath(sNewPath, aWalletInfo.IsExternal);
			}
			catch (Exception ex)
			{
				_Log(ex);
			}
			_Refresh(true);
		}


		/// <summary>True when the wallet has a copy in the connected cloud that can be deleted.</summary>
		/// <param name="aWalletInfo">The wallet</param>
		public bool CanDeleteWalletFromCloud(WalletInfo aWalletInfo)
		{
			return aWalletInfo != null && CloudAuthorized && aWalletInfo.IsCloudFile;
		}


		/// <summary>Deletes the wallet's device file and/or its cloud copy (the wallet is closed first); its backups stay.</summary>
		/// <param name="aWalletInfo">The wallet</param>
		/// <param name="fDeleteDevice">Delete the device file</param>
		/// <param name="fDeleteCloud">Delete the cloud copy</param>
		public void DeleteWallet(WalletInfo aWalletInfo, bool fDeleteDevice, bool fDeleteCloud)
		{
			if (aWalletInfo == null)
			{
				return;
			}
			aWalletInfo.Close();
			try
			{
				if (fDeleteDevice && aWalletInfo.IsAvailable)
				{
					aWalletInfo.OnDeleting();
					File.Delete(aWalletInfo.FilePath);
				}
				if (fDeleteDevice && aWalletInfo.IsExternal)
				{
					_RemoveExternal(aWalletInfo.FilePath);
				}
				if (fDeleteCloud && CanDeleteWalletFromCloud(aWalletInfo))
				{
					m_aCloud.DeleteFile(aWalletInfo.FileName);
					lock (m_aLock)
					{
						m_vCloudFiles.Remove(aWalletInfo.FileName);
					}
				}
			}
			catch (Exception ex)
			{
				_Log(ex);
			}
			_Refresh(true);
		}


		/// <summary>True when the entry can leave the list without deleting anything: a wallet kept outside the wallet folder, or a cloud copy with no device file.</summary>
		/// <param name="aWalletInfo">The wallet</param>
		public bool CanRemoveWallet(WalletInfo aWalletInfo)
		{
			return aWalletInfo != null && (aWalletInfo.IsExternal || (!aWalletInfo.IsAvailable && aWalletInfo.IsCloudFile));
		}


		/// <summary>Takes the entry off the list without deleting its file (a cloud-only entry comes back with the next cloud listing).</summary>
		/// <param name="aWalletInfo">The wallet</param>
		public void RemoveWallet(WalletInfo aWalletInfo)
		{
			if (!CanRemoveWallet(aWalletInfo))
			{
				return;
			}
			aWalletInfo.Close();
			if (aWalletInfo.IsExternal)
			{
				_RemoveExternal(aWalletInfo.FilePath);
			}
			else
			{
				lock (m_aLock)
				{
					m_vCloudFiles?.Remove(aWalletInfo.FileName);
				}
			}
			if (_GetSetting(SETTING_LASTWALLET) == aWalletInfo.FilePath)
			{
				_SetSetting(SETTING_LASTWALLET, null);
			}
			_Refresh(true);
		}


		/// <summary>Rewrites the (closed) wallet file compactly on a worker thread; the callback gets the result on the calling thread's context.</summary>
		/// <param name="aWalletInfo">The wallet</param>
		/// <param name="fnFinished">Called with the result</param>
		public void DefragWalletAsync(WalletInfo aWalletInfo, Action<WalletDefragResult> fnFinished)
		{
			SynchronizationContext aContext = SynchronizationContext.Current ?? m_aContext;
			if (aWalletInfo == null)
			{
				return;
			}
			bool fOpen = aWalletInfo.IsOpen;
			string sFilePath = aWalletInfo.FilePath;
			string sWalletName = aWalletInfo.WalletName;

			Task.Run(() =>
			{
				WalletDefragResult aResult;
				if (fOpen)
				{
					aResult = new WalletDefragResult(aWalletInfo, false, aWalletInfo.GetErrorMessage(SubFileResult.FileInUse));
				}
				else
				{
					long nSizeBefore;
					long nSizeAfter;
					SubFileResult nResult = SubFile.Defragment(sFilePath, out nSizeBefore, out nSizeAfter);
					aResult = (nResult == SubFileResult.OK)
						? new WalletDefragResult(aWalletInfo, true, Txt.Format("WalletManager_DefragSuccess", sWalletName, nSizeBefore, nSizeAfter))
						: new WalletDefragResult(aWalletInfo, false, aWalletInfo.GetErrorMessage(nResult));
				}
				_Post(aContext, () => fnFinished?.Invoke(aResult));
			});
		}


		//----------------------------------------------------------------------
		// Backups


		/// <summary>How many backups are kept per wallet (0 = none; at most 100).</summary>
		public int MaxBackups
		{
			get
			{
				int nValue;
				if (!Int32.TryParse(_GetSetting(SETTING_MAXBACKUPS), NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
				{
					nValue = DEFAULTMAXBACKUPS;
				}
				return Math.Clamp(nValue, 0, MAXMAXBACKUPS);
			}
			set { _SetSetting(SETTING_MAXBACKUPS, Math.Clamp(value, 0, MAXMAXBACKUPS).ToString(CultureInfo.InvariantCulture)); }
		}


		/// <summary>The wallet's backups, newest first (never null).</summary>
		/// <param name="aWalletInfo">The wallet</param>
		public WalletBackupInfo[] GetBackupInfoList(WalletInfo aWalletInfo)
		{
			List<WalletBackupInfo> vBackups = new List<WalletBackupInfo>();
			string sFolder = (aWalletInfo == null) ? null : BackupPath;
			if (sFolder == null || !Directory.Exists(sFolder))
			{
				return vBackups.ToArray();
			}

			string sPrefix = aWalletInfo.FileName + ".";
			foreach (string sPath in Directory.EnumerateFiles(sFolder))
			{
				string sName = Path.GetFileName(sPath);
				if (!sName.StartsWith(sPrefix, StringComparison.Ordinal) || !sName.EndsWith(BACKUPEXTENSION, StringComparison.Ordinal))
				{
					continue;
				}
				string sStamp = sName.Substring(sPrefix.Length, sName.Length - sPrefix.Length - BACKUPEXTENSION.Length);
				DateTime aDate;
				if (DateTime.TryParseExact(sStamp, BACKUPTIMEFORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out aDate))
				{
					vBackups.Add(new WalletBackupInfo(sPath, aWalletInfo.FileName, aDate));
				}
			}
			return vBackups.OrderByDescending((b) => b.Date).ToArray();
		}


		/// <summary>Deletes a backup file.</summary>
		/// <param name="aBackupInfo">The backup</param>
		public void DeleteBackup(WalletBackupInfo aBackupInfo)
		{
			if (aBackupInfo != null && File.Exists(aBackupInfo.BackupFilePath))
			{
				File.Delete(aBackupInfo.BackupFilePath);
			}
		}


		/// <summary>Copies the backup over the wallet file (which then counts as changed now).</summary>
		/// <param name="aWalletInfo">The (closed) wallet</param>
		/// <param name="aBackupInfo">The backup</param>
		/// <exception cref="InvalidOperationException">The wallet is open</exception>
		/// <exception cref="FileNotFoundException">The backup is missing</exception>
		/// <exception cref="InvalidDataException">The backup is not a readable wallet</exception>
		public void RestoreWalletFromBackup(WalletInfo aWalletInfo, WalletBackupInfo aBackupInfo)
		{
			if (aWalletInfo == null || aBackupInfo == null)
			{
				throw new ArgumentNullException((aWalletInfo == null) ? nameof(aWalletInfo) : nameof(aBackupInfo));
			}
			if (aWalletInfo.IsOpen)
			{
				throw new InvalidOperationException(aWalletInfo.GetErrorMessage(SubFileResult.FileInUse));
			}
			if (!File.Exists(aBackupInfo.BackupFilePath))
			{
				throw new FileNotFoundException(null, aBackupInfo.BackupFilePath);
			}
			using (SubFile aSubFile = new SubFile())
			{
				SubFileResult nResult = aSubFile.Select(aBackupInfo.BackupFilePath, false);
				if (nResult != SubFileResult.OK)
				{
					throw new InvalidDataException(aWalletInfo.GetErrorMessage(nResult));
				}
			}

			string sFilePath = aWalletInfo.FilePath;
			string sTempPath = sFilePath + ".tmp";
			Directory.CreateDirectory(Path.GetDirectoryName(sFilePath));
			File.Copy(aBackupInfo.BackupFilePath, sTempPath, true);
			File.Move(sTempPath, sFilePath, true);
			File.SetLastWriteTimeUtc(sFilePath, DateTime.UtcNow);
			_Refresh(true);
		}


		/// <summary>Copies the wallet file into the backup folder and drops the oldest copies beyond MaxBackups (errors are logged).</summary>
		/// <param name="aWalletInfo">The wallet</param>
		internal void BackupWallet(WalletInfo aWalletInfo)
		{
			int nMaxBackups = MaxBackups;
			if (nMaxBackups <= 0 || aWalletInfo == null || !aWalletInfo.IsAvailable)
			{
				return;
			}
			try
			{
				string sFolder = BackupPath;
				string sName = aWalletInfo.FileName + "." + DateTime.Now.ToString(BACKUPTIMEFORMAT, CultureInfo.InvariantCulture) + BACKUPEXTENSION;
				File.Copy(aWalletInfo.FilePath, Path.Combine(sFolder, sName), false);
				foreach (WalletBackupInfo aOld in GetBackupInfoList(aWalletInfo).Skip(nMaxBackups))
				{
					DeleteBackup(aOld);
				}
			}
			catch (Exception ex)
			{
				_Log(ex);
			}
		}


		//----------------------------------------------------------------------
		// Cloud


		/// <summary>The connected cloud service (null when none).</summary>
		public ICloudService Cloud
		{
			get { return m_aCloud; }
		}


		/// <summary>True when a cloud service is connected.</summary>
		public bool CloudAvailable
		{
			get { return m_aCloud != null; }
		}


		/// <summary>True when a cloud service is connected and usable.</summary>
		public bool CloudAuthorized
		{
			get { return m_aCloud != null && m_aCloud.IsAuthorized; }
		}


		/// <summary>True once the connected cloud's files were listed.</summary>
		public bool CloudFilesKnown
		{
			get { lock (m_aLock) { return m_aCloud != null && m_vCloudFiles != null; } }
		}


		/// <summary>The cloud copy's last-write time (UTC), or null when the cloud has none (or is not listed).</summary>
		/// <param name="sFileName">File name</param>
		public DateTime? GetCloudFileTime(string sFileName)
		{
			lock (m_aLock)
			{
				DateTime aTime;
				if (m_aCloud != null && m_vCloudFiles != null && sFileName != null && m_vCloudFiles.TryGetValue(sFileName, out aTime))
				{
					return aTime;
				}
				return null;
			}
		}


		/// <summary>Connects a cloud service (kept in settings) and optionally lists its files.</summary>
		/// <param name="aService">The service (null disconnects)</param>
		/// <param name="fFindAllFiles">Start CloudStartFindAllFiles</param>
		public void ConnectCloud(ICloudService aService, bool fFindAllFiles)
		{
			if (aService == null)
			{
				RemoveCloudService();
				return;
			}
			CloudCancel();
			lock (m_aLock)
			{
				m_aCloud = aService;
				m_vCloudFiles = null;
			}
			_SetSetting(SETTING_CLOUDSERVICE, aService.Name);
			_ClearTransientStates();
			_Refresh(true);
			if (fFindAllFiles)
			{
				CloudStartFindAllFiles();
			}
		}


		/// <summary>Disconnects the cloud service.</summary>
		public void RemoveCloudService()
		{
			CloudCancel();
			lock (m_aLock)
			{
				m_aCloud = null;
				m_vCloudFiles = null;
			}
			_SetSetting(SETTING_CLOUDSERVICE, null);
			_ClearTransientStates();
			_Refresh(true);
		}


		/// <summary>Starts listing the cloud's wallet files; AsyncCompleted, then CloudFindAllFilesCompleted follow (the list is read again before).</summary>
		/// <returns>False when no cloud is connected or another cloud job runs</returns>
		public bool CloudStartFindAllFiles()
		{
			ICloudService aCloud = m_aCloud;
			CancellationTokenSource aCancel;
			if (aCloud == null || !_BeginCloudJob(out aCancel))
			{
				return false;
			}
			SynchronizationContext aContext = SynchronizationContext.Current ?? m_aContext;

			Task.Run(() =>
			{
				Dictionary<string, DateTime> vFiles = null;
				Exception aError = null;
				bool fCancelled = false;
				try
				{
					vFiles = aCloud.FindAllFiles(WalletSuffix);
					aCancel.Token.ThrowIfCancellationRequested();
				}
				catch (OperationCanceledException)
				{
					fCancelled = true;
				}
				catch (Exception ex)
				{
					aError = ex;
					CloudDiagnostics.Log("FindAllFiles failed: " + ex.Message);
				}

				_Post(aContext, () =>
				{
					_EndCloudJob(aCancel);
					if (vFiles != null && !fCancelled && _SetCloudFiles(aCloud, vFiles))
					{
						_ClearTransientStates();
						_Refresh(true);
					}
					AsyncCompletedEventArgs aArgs = new AsyncCompletedEventArgs(aError, fCancelled, null);
					AsyncCompleted?.Invoke(this, aArgs);
					CloudFindAllFilesCompleted?.Invoke(this, aArgs);
				});
			});
			return true;
		}


		/// <summary>Starts uploading the wallet's device file to the cloud; AsyncCompleted follows (UserState: the wallet), then WalletListChanged.</summary>
		/// <param name="aWalletInfo">The wallet</param>
		/// <returns>Started, or Failed (no cloud, no device file, another cloud job runs)</returns>
		public CloudSyncState CloudStartPushFile(WalletInfo aWalletInfo)
		{
			ICloudService aCloud = m_aCloud;
			CancellationTokenSource aCancel;
			if (aWalletInfo == null || aCloud == null || !aWalletInfo.IsAvailable || !_BeginCloudJob(out aCancel))
			{
				return CloudSyncState.Failed;
			}
			SynchronizationContext aContext = SynchronizationContext.Current ?? m_aContext;
			string sFilePath = aWalletInfo.FilePath;
			string sFileName = aWalletInfo.FileName;

			Task.Run(() =>
			{
				Dictionary<string, DateTime> vFiles = null;
				bool fExisted = false;
				DateTime aCloudTime = default(DateTime);
				Exception aError = null;
				bool fCancelled = false;
				try
				{
					fExisted = aCloud.FindAllFiles(WalletSuffix).ContainsKey(sFileName);
					aCancel.Token.ThrowIfCancellationRequested();
					aCloudTime = aCloud.PushFile(sFilePath, sFileName);
					vFiles = aCloud.FindAllFiles(WalletSuffix);
				}
				catch (OperationCanceledException)
				{
					fCancelled = true;
				}
				catch (Exception ex)
				{
					aError = ex;
					CloudDiagnostics.Log("PushFile failed: " + ex.Message);
				}

				_Post(aContext, () =>
				{
					_EndCloudJob(aCancel);
					if (aError == null && !fCancelled && _SetCloudFiles(aCloud, vFiles))
					{
						aWalletInfo.SetTransientState(fExisted ? WalletSyncState.PushedToCloud : WalletSyncState.AddedToCloud, aCloudTime);
					}
					AsyncCompleted?.Invoke(this, new AsyncCompletedEventArgs(aError, fCancelled, aWalletInfo));
					_Refresh(true);
				});
			});
			return CloudSyncState.Started;
		}


		/// <summary>Starts downloading the wallet's cloud copy over its device file (a backup of the device file is made first); AsyncCompleted follows (UserState: the wallet), then WalletListChanged.</summary>
		/// <param name="aWalletInfo">The (closed) wallet</param>
		/// <returns>Started, or Failed (no cloud, no cloud copy, wallet open, another cloud job runs)</returns>
		public CloudSyncState CloudStartPullFile(WalletInfo aWalletInfo)
		{
			ICloudService aCloud = m_aCloud;
			CancellationTokenSource aCancel;
			if (aWalletInfo == null || aCloud == null || !aWalletInfo.IsCloudFile || aWalletInfo.IsOpen || !_BeginCloudJob(out aCancel))
			{
				return CloudSyncState.Failed;
			}
			SynchronizationContext aContext = SynchronizationContext.Current ?? m_aContext;
			string sFilePath = aWalletInfo.FilePath;
			string sFileName = aWalletInfo.FileName;
			bool fExisted = aWalletInfo.IsAvailable;
			BackupWallet(aWalletInfo);

			Task.Run(() =>
			{
				Dictionary<string, DateTime> vFiles = null;
				DateTime aCloudTime = default(DateTime);
				Exception aError = null;
				bool fCancelled = false;
				try
				{
					aCancel.Token.ThrowIfCancellationRequested();
					aCloudTime = aCloud.PullFile(sFileName, sFilePath);
					vFiles = aCloud.FindAllFiles(WalletSuffix);
				}
				catch (OperationCanceledException)
				{
					fCancelled = true;
				}
				catch (Exception ex)
				{
					aError = ex;
					CloudDiagnostics.Log("PullFile failed: " + ex.Message);
				}

				_Post(aContext, () =>
				{
					_EndCloudJob(aCancel);
					if (aError == null && !fCancelled && _SetCloudFiles(aCloud, vFiles))
					{
						aWalletInfo.SetTransientState(fExisted ? WalletSyncState.UpdatedFromCloud : WalletSyncState.PulledFromCloud, aCloudTime);
					}
					AsyncCompleted?.Invoke(this, new AsyncCompletedEventArgs(aError, fCancelled, aWalletInfo));
					_Refresh(true);
				});
			});
			return CloudSyncState.Started;
		}


		/// <summary>Cancels the running cloud job (its AsyncCompleted reports Cancelled when it had not done its work yet).</summary>
		public void CloudCancel()
		{
			CancellationTokenSource aCancel;
			lock (m_aLock)
			{
				aCancel = m_aCloudCancel;
			}
			try
			{
				aCancel?.Cancel();
			}
			catch (ObjectDisposedException)
			{
				// the job just ended
			}
			m_aCloud?.FindAllFilesCancel();
		}


		//----------------------------------------------------------------------
		// Support functions


		private static string _AppDataPath
		{
			get
			{
				string sPath = App.Singleton?.AppDataPath;
				if (String.IsNullOrEmpty(sPath))
				{
					sPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BankingZV");
				}
				return sPath;
			}
		}


		private static string _GetSetting(string sKey)
		{
			return App.Singleton?.Settings.GetValue(sKey);
		}


		private static void _SetSetting(string sKey, string sValue)
		{
			App.Singleton?.Settings.SetValue(sKey, sValue);
		}


		private static void _Log(Exception ex)
		{
			App.Singleton?.Logging.Exception(ex, nameof(WalletManager));
		}


		private static void _Post(SynchronizationContext aContext, Action fnAction)
		{
			if (aContext != null)
			{
				aContext.Post((o) => fnAction(), null);
			}
			else
			{
				fnAction();
			}
		}


		private static string _GetFolder(string sSettingKey, string sDefaultPath)
		{
			string sPath = _GetSetting(sSettingKey);
			if (String.IsNullOrEmpty(sPath))
			{
				sPath = sDefaultPath;
			}
			try
			{
				Directory.CreateDirectory(sPath);
			}
			catch (Exception ex)
			{
				_Log(ex);
			}
			return sPath;
		}


		private static void _SetFolder(string sSettingKey, string sPath, string sDefaultPath)
		{
			if (String.IsNullOrEmpty(sPath) || _SamePath(sPath, sDefaultPath))
			{
				sPath = null;
			}
			else
			{
				sPath = Path.GetFullPath(sPath);
			}
			_SetSetting(sSettingKey, sPath);
		}


		private static bool _SamePath(string sPath1, string sPath2)
		{
			if (sPath1 == null || sPath2 == null)
			{
				return false;
			}
			char[] aSeparators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
			return String.Equals(Path.GetFullPath(sPath1).TrimEnd(aSeparators), Path.GetFullPath(sPath2).TrimEnd(aSeparators), StringComparison.Ordinal);
		}


		private bool _IsInWalletFolder(string sFilePath)
		{
			return _SamePath(Path.GetDirectoryName(Path.GetFullPath(sFilePath)), WalletFilesPath);
		}


		private List<WalletInfo> _Snapshot()
		{
			lock (m_aLock)
			{
				return new List<WalletInfo>(m_vWallets);
			}
		}


		private WalletInfo _FindByPath(string sFilePath)
		{
			return _Snapshot().FirstOrDefault((w) => _SamePath(w.FilePath, sFilePath));
		}


		private static List<string> _GetExternals()
		{
			string sValue = _GetSetting(SETTING_EXTERNALWALLETS);
			return String.IsNullOrEmpty(sValue)
				? new List<string>()
				: sValue.Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
		}


		private static void _SetExternals(List<string> vPaths)
		{
			_SetSetting(SETTING_EXTERNALWALLETS, (vPaths.Count == 0) ? null : String.Join("\n", vPaths));
		}


		private static void _AddExternal(string sFilePath)
		{
			List<string> vPaths = _GetExternals();
			if (!vPaths.Any((s) => _SamePath(s, sFilePath)))
			{
				vPaths.Add(Path.GetFullPath(sFilePath));
				_SetExternals(vPaths);
			}
		}


		private static void _RemoveExternal(string sFilePath)
		{
			List<string> vPaths = _GetExternals();
			if (vPaths.RemoveAll((s) => _SamePath(s, sFilePath)) > 0)
			{
				_SetExternals(vPaths);
			}
		}


		/// <summary>Reads the list again, keeping the entries that stay.</summary>
		private void _Refresh(bool fRaiseEvent)
		{
			string sFolder = WalletFilesPath;
			List<KeyValuePair<string, bool>> vEntries = new List<KeyValuePair<string, bool>>();

			try
			{
				foreach (string sPath in Directory.EnumerateFiles(sFolder))
				{
					if (sPath.EndsWith(WalletSuffix, StringComparison.OrdinalIgnoreCase))
					{
						vEntries.Add(new KeyValuePair<string, bool>(Path.GetFullPath(sPath), false));
					}
				}
			}
			catch (Exception ex)
			{
				_Log(ex);
			}

			foreach (string sPath in _GetExternals())
			{
				if (!vEntries.Any((e) => _SamePath(e.Key, sPath)))
				{
					vEntries.Add(new KeyValuePair<string, bool>(sPath, !_IsInWalletFolder(sPath)));
				}
			}

			List<string> vCloudNames;
			lock (m_aLock)
			{
				vCloudNames = (m_aCloud != null && m_vCloudFiles != null) ? m_vCloudFiles.Keys.ToList() : new List<string>();
			}
			foreach (string sCloudName in vCloudNames)
			{
				if (!vEntries.Any((e) => String.Equals(Path.GetFileName(e.Key), sCloudName, StringComparison.OrdinalIgnoreCase)))
				{
					vEntries.Add(new KeyValuePair<string, bool>(Path.Combine(sFolder, sCloudName), false));
				}
			}

			lock (m_aLock)
			{
				List<WalletInfo> vWallets = new List<WalletInfo>();
				foreach (KeyValuePair<string, bool> aEntry in vEntries)
				{
					WalletInfo aWallet = m_vWallets.FirstOrDefault((w) => _SamePath(w.FilePath, aEntry.Key));
					if (aWallet == null)
					{
						aWallet = new WalletInfo(this, aEntry.Key, aEntry.Value);
					}
					else
					{
						aWallet.SetExternal(aEntry.Value);
					}
					vWallets.Add(aWallet);
				}
				vWallets.Sort((a, b) => a.CompareTo(b));
				m_vWallets = vWallets;
			}

			if (fRaiseEvent)
			{
				WalletListChanged?.Invoke(this, EventArgs.Empty);
			}
		}


		private void _ClearTransientStates()
		{
			foreach (WalletInfo aWallet in _Snapshot())
			{
				aWallet.ClearTransientState();
			}
		}


		/// <summary>Keeps a cloud listing when it comes from the service still connected.</summary>
		private bool _SetCloudFiles(ICloudService aCloud, Dictionary<string, DateTime> vFiles)
		{
			lock (m_aLock)
			{
				if (aCloud != m_aCloud || vFiles == null)
				{
					return false;
				}
				m_vCloudFiles = new Dictionary<string, DateTime>(vFiles, StringComparer.OrdinalIgnoreCase);
				return true;
			}
		}


		private bool _BeginCloudJob(out CancellationTokenSource aCancel)
		{
			lock (m_aLock)
			{
				if (m_aCloudCancel != null)
				{
					aCancel = null;
					return false;
				}
				aCancel = new CancellationTokenSource();
				m_aCloudCancel = aCancel;
				return true;
			}
		}


		private void _EndCloudJob(CancellationTokenSource aCancel)
		{
			lock (m_aLock)
			{
				if (m_aCloudCancel == aCancel)
				{
					m_aCloudCancel = null;
				}
			}
			aCancel.Dispose();
		}
	}
}
