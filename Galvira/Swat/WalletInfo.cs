using System;
using System.Collections.Generic;
using System.IO;
using Galvira.Forms;
using Galvira.SubFileSystem;

namespace Galvira.Swat
{
	/// <summary>
	/// One wallet of the wallet list: its file (in the wallet folder, elsewhere on the device, or only in the cloud),
	/// its sync state against the cloud, and, while open, its unlocked container (<see cref="WalletFile"/>).
	/// Instances stay the same across list refreshes (the lists compare them by reference).
	/// </summary>
	public partial class WalletInfo : IComparable<WalletInfo>
	{
		private const string TOUCHKEYPREFIX = "BankingZV.Wallet.";

		private readonly WalletManager m_aManager;
		private string m_sFilePath;
		private bool m_fExternal;
		private SubFile m_aWalletFile;
		private string m_sFileId;

		private WalletSyncState m_nTransientState;
		private DateTime m_aTransientLocalTime;
		private DateTime m_aTransientCloudTime;


		/// <summary>An entry of the manager's list.</summary>
		/// <param name="aManager">The owning manager</param>
		/// <param name="sFilePath">Full path of the device file (where it is, or would be after a pull)</param>
		/// <param name="fExternal">True for a file outside the wallet folder</param>
		internal WalletInfo(WalletManager aManager, string sFilePath, bool fExternal)
		{
			m_aManager = aManager;
			m_sFilePath = sFilePath;
			m_fExternal = fExternal;
		}


		//----------------------------------------------------------------------
		// Names and paths


		/// <summary>Full path of the device file.</summary>
		public string FilePath
		{
			get { return m_sFilePath; }
		}


		/// <summary>File name with suffix, e.g. "Wallet.swat".</summary>
		public string FileName
		{
			get { return Path.GetFileName(m_sFilePath); }
		}


		/// <summary>The name shown to the user: the file name without the wallet suffix.</summary>
		public string WalletName
		{
			get
			{
				string sFileName = FileName;
				return IsWallet ? sFileName.Substring(0, sFileName.Length - WalletManager.WalletSuffix.Length) : sFileName;
			}
		}


		/// <summary>True when the file has the wallet suffix.</summary>
		public bool IsWallet
		{
			get { return FileName.EndsWith(WalletManager.WalletSuffix, StringComparison.OrdinalIgnoreCase); }
		}


		/// <summary>True for a file outside the wallet folder (opened or created elsewhere and kept in place).</summary>
		public bool IsExternal
		{
			get { return m_fExternal; }
		}


		/// <summary>True when the file is on this device.</summary>
		public bool IsAvailable
		{
			get { return File.Exists(m_sFilePath); }
		}


		/// <summary>True when the connected cloud holds a copy.</summary>
		public bool IsCloudFile
		{
			get { return m_aManager.GetCloudFileTime(FileName).HasValue; }
		}


		/// <summary>Last write time of the device file (local time; DateTime.MinValue when it is missing).</summary>
		public DateTime ModifiedTime
		{
			get { return IsAvailable ? File.GetLastWriteTime(m_sFilePath) : DateTime.MinValue; }
		}


		/// <summary>Last write time of the device file as text (null when it is missing).</summary>
		public string LocalModifiedTimeText
		{
			get { return IsAvailable ? ModifiedTime.ToString("g") : null; }
		}


		/// <summary>Last write time of the cloud copy as text (null without one).</summary>
		public string RemoteModifiedTimeText
		{
			get
			{
				DateTime? aCloudTime = m_aManager.GetCloudFileTime(FileName);
				return aCloudTime.HasValue ? aCloudTime.Value.ToLocalTime().ToString("g") : null;
			}
		}


		/// <summary>Lines about the wallet for its list row: where it is and when it changed.</summary>
		public IEnumerable<string> InfoTexts
		{
			get
			{
				List<string> vTexts = new List<string>();
				if (m_fExternal)
				{
					vTexts.Add(Txt.Format("WalletInfo_InfoLocation", Path.GetDirectoryName(m_sFilePath)));
				}
				if (IsAvailable)
				{
					vTexts.Add(Txt.Format("WalletInfo_InfoModified", LocalModifiedTimeText));
				}
				else
				{
					vTexts.Add(Txt.Get("WalletInfo_InfoNotOnDevice"));
				}
				return vTexts;
			}
		}


		/// <summary>The key under which Face ID / Touch ID and the model keep this wallet's secrets: from the container's id, so it survives renames and password changes (null while the file is missing).</summary>
		public string TouchKeyName
		{
			get
			{
				if (m_sFileId == null)
				{
					if (m_aWalletFile != null)
					{
						m_sFileId = m_aWalletFile.FileId;
					}
					else
					{
						using (SubFile aSubFile = new SubFile())
						{
							if (aSubFile.Select(m_sFilePath, false) == SubFileResult.OK)
							{
								m_sFileId = aSubFile.FileId;
							}
						}
					}
				}
				return (m_sFileId == null) ? null : TOUCHKEYPREFIX + m_sFileId;
			}
		}


		//----------------------------------------------------------------------
		// Sync state


		/// <summary>How the device copy stands against the cloud copy; after a push or pull, what it did until the files change or the cloud is listed again.</summary>
		public WalletSyncState SyncState
		{
			get
			{
				if (!m_aManager.CloudAvailable || !m_aManager.CloudFilesKnown)
				{
					return WalletSyncState.Unknown;
				}

				bool fLocal = IsAvailable;
				DateTime? aCloudTime = m_aManager.GetCloudFileTime(FileName);
				DateTime aLocalTime = fLocal ? File.GetLastWriteTimeUtc(m_sFilePath) : DateTime.MinValue;

				if (m_nTransientState != WalletSyncState.Unknown)
				{
					if (fLocal && aCloudTime.HasValue && aLocalTime == m_aTransientLocalTime && aCloudTime.Value == m_aTransientCloudTime)
					{
						return m_nTransientState;
					}
					m_nTransientState = WalletSyncState.Unknown;
				}

				if (!fLocal)
				{
					return aCloudTime.HasValue ? WalletSyncState.CloudOnly : WalletSyncState.Unknown;
				}
				if (!aCloudTime.HasValue)
				{
					return WalletSyncState.LocalOnly;
				}

				TimeSpan aDiff = aLocalTime - aCloudTime.Value;
				if (aDiff > TimeSpan.FromSeconds(2))
				{
					return WalletSyncState.LocalNewer;
				}
				if (aDiff < TimeSpan.FromSeconds(-2))
				{
					return WalletSyncState.CloudNewer;
				}
				return WalletSyncState.SyncedWithCloud;
			}
		}


		/// <summary>The sync message line for the state (null when there is nothing to say).</summary>
		public string SyncMessageText
		{
			get
			{
				switch (SyncState)
				{
					case WalletSyncState.LocalOnly: return Txt.Get("WalletInfo_SyncLocalOnly");
					case WalletSyncState.CloudOnly: return Txt.Get("WalletInfo_SyncCloudOnly");
					case WalletSyncState.LocalNewer: return Txt.Get("WalletInfo_SyncLocalNewer");
					case WalletSyncState.CloudNewer: return Txt.Get("WalletInfo_SyncCloudNewer");
					case WalletSyncState.PushedToCloud: // drop-thru
					case WalletSyncState.AddedToCloud: return Txt.Get("WalletInfo_SyncPushed");
					case WalletSyncState.PulledFromCloud: // drop-thru
					case WalletSyncState.UpdatedFromCloud: return Txt.Get("WalletInfo_SyncPulled");
				}
				return null;
			}
		}


		/// <summary>The style of the sync message line (Info while there is no message).</summary>
		public FormMessageStyle SyncMessageStyle
		{
			get
			{
				switch (SyncState)
				{
					case WalletSyncState.LocalOnly: // drop-thru
					case WalletSyncState.CloudOnly: return FormMessageStyle.Info;
					case WalletSyncState.LocalNewer: // drop-thru
					case WalletSyncState.CloudNewer: return FormMessageStyle.Warn;
					case WalletSyncState.PushedToCloud: // drop-thru
					case WalletSyncState.AddedToCloud: // drop-thru
					case WalletSyncState.PulledFromCloud: // drop-thru
					case WalletSyncState.UpdatedFromCloud: return FormMessageStyle.Success;
				}
				return FormMessageStyle.Info;	// no message (the line is hidden): a style with colours, which the start window's row sets up front
			}
		}


		/// <summary>The buttons of the sync message line.</summary>
		public WalletSyncButtons SyncMessageButtons
		{
			get
			{
				switch (SyncState)
				{
					case WalletSyncState.LocalOnly: // drop-thru
					case WalletSyncState.LocalNewer: return WalletSyncButtons.Upload;
					case WalletSyncState.CloudOnly: // drop-thru
					case WalletSyncState.CloudNewer: return WalletSyncButtons.Download;
				}
				return WalletSyncButtons.None;
			}
		}


		//----------------------------------------------------------------------
		// Open and close


		/// <summary>True while the wallet is open (unlocked).</summary>
		public bool IsOpen
		{
			get { return m_aWalletFile != null && m_aWalletFile.IsOpen; }
		}


		/// <summary>The unlocked container while the wallet is open (null otherwise): the banking model reads and writes its data here.</summary>
		public SubFile WalletFile
		{
			get { return IsOpen ? m_aWalletFile : null; }
		}


		/// <summary>Opens (unlocks) the wallet with its password; on success a backup copy is made.</summary>
		/// <param name="sPassword">Wallet password</param>
		/// <returns>OK, WrongPassword, FileDamaged, FileNotFound or AccessDenied</returns>
		public SubFileResult Open(string sPassword)
		{
			Close();
			SubFile aSubFile = new SubFile();
			SubFileResult nResult = aSubFile.Select(m_sFilePath, true);
			if (nResult == SubFileResult.OK)
			{
				nResult = aSubFile.Open(sPassword);
			}
			if (nResult != SubFileResult.OK)
			{
				aSubFile.Dispose();
				return nResult;
			}

			m_aWalletFile = aSubFile;
			m_sFileId = aSubFile.FileId;
			m_aManager.BackupWallet(this);
			return SubFileResult.OK;
		}


		/// <summary>Closes the wallet: forgets its key and data; when it was open, the list is read again (its file has changed), which raises WalletListChanged.</summary>
		public void Close()
		{
			SubFile aSubFile = m_aWalletFile;
			m_aWalletFile = null;
			if (aSubFile != null)
			{
				aSubFile.Dispose();
				m_aManager.RefreshWalletList();
			}
		}


		/// <summary>Re-encrypts the open wallet under a new password, then closes it (Face ID / Touch ID, if active, keeps the new password).</summary>
		/// <param name="sNewPassword">New password</param>
		/// <returns>True on success; false when the wallet was not open or could not be rewritten</returns>
		public bool ChangePasswordAndClose(string sNewPassword)
		{
			if (!IsOpen)
			{
				return false;
			}
			SubFileResult nResult = m_aWalletFile.ChangePassword(sNewPassword);
			if (nResult == SubFileResult.OK)
			{
				_OnPasswordChanged(sNewPassword);
			}
			Close();
			return nResult == SubFileResult.OK;
		}


		/// <summary>The text for a result of Open and the other container operations (null for OK).</summary>
		/// <param name="nResult">The result</param>
		public string GetErrorMessage(SubFileResult nResult)
		{
			switch (nResult)
			{
				case SubFileResult.OK: return null;
				case SubFileResult.FileNotFound: return Txt.Format("WalletInfo_ErrorFileNotFound", WalletName);
				case SubFileResult.FileDamaged: return Txt.Format("WalletInfo_ErrorFileDamaged", WalletName);
				case SubFileResult.WrongPassword: return Txt.Format("WalletInfo_ErrorWrongPassword", WalletName);
				case SubFileResult.AccessDenied: return Txt.Format("WalletInfo_ErrorAccessDenied", WalletName);
				case SubFileResult.FileInUse: return Txt.Format("WalletInfo_ErrorFileInUse", WalletName);
				case SubFileResult.BiometryFailed: return Txt.Format("WalletInfo_ErrorBiometryFailed", WalletName);
			}
			return Txt.Format("WalletInfo_ErrorUnknown", WalletName);
		}


		/// <summary>List order: by wallet name (case ignored), then path.</summary>
		/// <param name="aOther">The other wallet</param>
		public int CompareTo(WalletInfo aOther)
		{
			if (aOther == null)
			{
				return 1;
			}
			int nResult = String.Compare(WalletName, aOther.WalletName, StringComparison.CurrentCultureIgnoreCase);
			return (nResult != 0) ? nResult : String.CompareOrdinal(m_sFilePath, aOther.m_sFilePath);
		}


		/// <summary>The wallet name.</summary>
		public override string ToString()
		{
			return WalletName;
		}


		//----------------------------------------------------------------------
		// For the manager and the Touch ID part


		/// <summary>Checks a password without opening the wallet (or against the open one).</summary>
		internal SubFileResult CheckPassword(string sPassword)
		{
			if (IsOpen)
			{
				return m_aWalletFile.CheckPassword(sPassword);
			}
			using (SubFile aSubFile = new SubFile())
			{
				SubFileResult nResult = aSubFile.Select(m_sFilePath, false);
				if (nResult == SubFileResult.OK)
				{
					m_sFileId = aSubFile.FileId;
					nResult = aSubFile.CheckPassword(sPassword);
				}
				return nResult;
			}
		}


		/// <summary>Takes a newly created, open container.</summary>
		internal void SetOpenFile(SubFile aSubFile)
		{
			Close();
			m_aWalletFile = aSubFile;
			m_sFileId = aSubFile?.FileId;
		}


		/// <summary>Moves the entry to a new path (after a rename).</summary>
		internal void SetFilePath(string sFilePath, bool fExternal)
		{
			m_sFilePath = sFilePath;
			m_fExternal = fExternal;
		}


		/// <summary>Sets whether the entry lies outside the wallet folder.</summary>
		internal void SetExternal(bool fExternal)
		{
			m_fExternal = fExternal;
		}


		/// <summary>Shows what a push or pull did, while the device and cloud times stay as they are now.</summary>
		internal void SetTransientState(WalletSyncState nState, DateTime aCloudTime)
		{
			m_nTransientState = nState;
			m_aTransientLocalTime = IsAvailable ? File.GetLastWriteTimeUtc(m_sFilePath) : DateTime.MinValue;
			m_aTransientCloudTime = aCloudTime;
		}


		/// <summary>Drops the push/pull state (a fresh cloud listing decides again).</summary>
		internal void ClearTransientState()
		{
			m_nTransientState = WalletSyncState.Unknown;
		}


		/// <summary>The device file is about to be deleted: drop its Face ID / Touch ID password.</summary>
		internal void OnDeleting()
		{
			_OnDeleting();
		}


		/// <summary>Implemented by the Touch ID part: keeps the new password where Face ID / Touch ID holds one.</summary>
		partial void _OnPasswordChanged(string sNewPassword);


		/// <summary>Implemented by the Touch ID part: removes the Face ID / Touch ID password.</summary>
		partial void _OnDeleting();
	}
}
