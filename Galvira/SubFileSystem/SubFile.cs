using System;
using System.Buffers.Binary;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Galvira.SubFileSystem
{
	/// <summary>
	/// The encrypted wallet container: one file holding one block of data (the banking model's JSON),
	/// encrypted with AES-GCM under a key derived from the wallet password (PBKDF2-SHA256, random salt in the header).
	/// Use: <see cref="Select"/> a file, then <see cref="Open"/> it with its password (or <see cref="Create"/> a new one),
	/// then <see cref="ReadData"/>/<see cref="WriteData"/>; <see cref="Close"/> forgets the key and the data.
	/// </summary>
	/// <remarks>
	/// File layout (little-endian): magic "GSUBFILE" (8), version (2), reserved (2), PBKDF2 iterations (4), salt (16),
	/// file id (16), SHA-256 of the password verifier (32), nonce (12), tag (16), data length (4), cipher text.
	/// The 112 header bytes are authenticated as associated data. A wrong password fails the verifier check;
	/// a verifier that matches with a failing tag means damaged data.
	/// </remarks>
	public sealed class SubFile : IDisposable
	{
		private static readonly byte[] MAGIC = Encoding.ASCII.GetBytes("GSUBFILE");
		private const ushort VERSION = 1;
		private const int HEADERSIZE = 112;
		private const int SALTSIZE = 16;
		private const int IDSIZE = 16;
		private const int NONCESIZE = 12;
		private const int TAGSIZE = 16;
		private const int KEYSIZE = 32;
		private const int DEFAULTITERATIONS = 100000;

		private readonly object m_aLock = new object();
		private string m_sFilePath;
		private bool m_fWritable;
		private byte[] m_aHeader;
		private byte[] m_aKey;
		private byte[] m_aData;


		/// <summary>A container object with no file selected.</summary>
		public SubFile()
		{
		}


		/// <summary>Path of the selected file (null before <see cref="Select"/> or <see cref="Create"/>).</summary>
		public string FilePath
		{
			get { return m_sFilePath; }
		}


		/// <summary>True once the container was opened with its password (or created) and not closed.</summary>
		public bool IsOpen
		{
			get { return m_aKey != null; }
		}


		/// <summary>The container's random id (hex), kept across password changes, renames and copies; null before Select.</summary>
		public string FileId
		{
			get { return (m_aHeader == null) ? null : Convert.ToHexString(m_aHeader, 32, IDSIZE); }
		}


		/// <summary>Selects an existing container file: checks that it exists, can be read (and written when fWritable) and has a valid header.</summary>
		/// <param name="sFilePath">Path of the wallet file</param>
		/// <param name="fWritable">Also test write access</param>
		/// <returns>OK, FileNotFound, FileDamaged or AccessDenied</returns>
		public SubFileResult Select(string sFilePath, bool fWritable)
		{
			lock (m_aLock)
			{
				_Forget();
				m_sFilePath = null;
				m_aHeader = null;

				if (String.IsNullOrEmpty(sFilePath))
				{
					return SubFileResult.FileNotFound;
				}

				byte[] aHeader;
				SubFileResult nResult = _ReadHeader(sFilePath, fWritable, out aHeader, out _);
				if (nResult != SubFileResult.OK)
				{
					return nResult;
				}

				m_sFilePath = sFilePath;
				m_fWritable = fWritable;
				m_aHeader = aHeader;
				return SubFileResult.OK;
			}
		}


		/// <summary>Opens the selected container with its password: derives the key and decrypts the data.</summary>
		/// <param name="sPassword">Wallet password</param>
		/// <returns>OK, WrongPassword, FileDamaged, FileNotFound or AccessDenied</returns>
		public SubFileResult Open(string sPassword)
		{
			lock (m_aLock)
			{
				_Forget();
				if (m_sFilePath == null)
				{
					return SubFileResult.FileNotFound;
				}

				byte[] aFile;
				SubFileResult nResult = _ReadFile(m_sFilePath, out aFile);
				if (nResult != SubFileResult.OK)
				{
					return nResult;
				}

				byte[] aKey;
				nResult = _Unlock(aFile, sPassword, out aKey);
				if (nResult != SubFileResult.OK)
				{
					return nResult;
				}

				byte[] aData;
				nResult = _Decrypt(aFile, aKey, out aData);
				if (nResult != SubFileResult.OK)
				{
					CryptographicOperations.ZeroMemory(aKey);
					return nResult;
				}

				m_aHeader = aFile.AsSpan(0, HEADERSIZE).ToArray();
				m_aKey = aKey;
				m_aData = aData;
				m_fWritable = true;
				return SubFileResult.OK;
			}
		}


		/// <summary>Creates a new container file with empty data, protected by the password, and leaves it open.</summary>
		/// <param name="sFilePath">Path of the new file (must not exist)</param>
		/// <param name="sPassword">Wallet password</param>
		/// <returns>OK, AccessDenied (also when the file exists) or FileNotFound (folder missing)</returns>
		public SubFileResult Create(string sFilePath, string sPassword)
		{
			lock (m_aLock)
			{
				_Forget();
				m_sFilePath = null;
				m_aHeader = null;

				if (String.IsNullOrEmpty(sFilePath) || File.Exists(sFilePath))
				{
					return SubFileResult.AccessDenied;
				}

				byte[] aKey;
				byte[] aHeader = _NewHeader(sPassword ?? String.Empty, RandomNumberGenerator.GetBytes(IDSIZE), out aKey);
				m_sFilePath = sFilePath;
				m_aHeader = aHeader;
				m_aKey = aKey;
				m_aData = Array.Empty<byte>();
				m_fWritable = true;

				SubFileResult nResult = _Save(m_aData);
				if (nResult != SubFileResult.OK)
				{
					_Forget();
					m_sFilePath = null;
					m_aHeader = null;
				}
				return nResult;
			}
		}


		/// <summary>Checks a password against the selected container without opening it.</summary>
		/// <param name="sPassword">Password to check</param>
		/// <returns>OK or WrongPassword (FileNotFound/FileDamaged/AccessDenied when the file cannot be read)</returns>
		public SubFileResult CheckPassword(string sPassword)
		{
			lock (m_aLock)
			{
				if (m_sFilePath == null)
				{
					return SubFileResult.FileNotFound;
				}

				byte[] aHeader = m_aHeader;
				if (!IsOpen)
				{
					SubFileResult nResult = _ReadHeader(m_sFilePath, false, out aHeader, out _);
					if (nResult != SubFileResult.OK)
					{
						return nResult;
					}
				}

				byte[] aKey;
				SubFileResult nCheck = _Unlock(aHeader, sPassword, out aKey);
				if (aKey != null)
				{
					CryptographicOperations.ZeroMemory(aKey);
				}
				return nCheck;
			}
		}


		/// <summary>The decrypted data (a copy); empty for a new wallet.</summary>
		/// <exception cref="InvalidOperationException">The container is not open</exception>
		public byte[] ReadData()
		{
			lock (m_aLock)
			{
				_EnsureOpen();
				return (byte[])m_aData.Clone();
			}
		}


		/// <summary>Replaces the data: encrypts it with a fresh nonce and rewrites the file (through a temporary file).</summary>
		/// <param name="aData">New data (null = empty)</param>
		/// <exception cref="InvalidOperationException">The container is not open</exception>
		/// <exception cref="IOException">The file could not be written</exception>
		public void WriteData(byte[] aData)
		{
			lock (m_aLock)
			{
				_EnsureOpen();
				byte[] aCopy = (aData == null) ? Array.Empty<byte>() : (byte[])aData.Clone();
				SubFileResult nResult = _Save(aCopy);
				if (nResult != SubFileResult.OK)
				{
					throw new IOException("Cannot write " + m_sFilePath + ": " + nResult);
				}
				m_aData = aCopy;
			}
		}


		/// <summary>The data read as a JSON document of type T (default(T) when the wallet holds no data yet).</summary>
		/// <param name="aOptions">Serializer options (null = defaults)</param>
		public T ReadJson<T>(JsonSerializerOptions aOptions = null)
		{
			byte[] aData = ReadData();
			if (aData.Length == 0)
			{
				return default(T);
			}
			return JsonSerializer.Deserialize<T>(aData, aOptions);
		}


		/// <summary>Writes the value as the wallet's JSON document.</summary>
		/// <param name="aValue">Value to serialize</param>
		/// <param name="aOptions">Serializer options (null = defaults)</param>
		public void WriteJson<T>(T aValue, JsonSerializerOptions aOptions = null)
		{
			WriteData(JsonSerializer.SerializeToUtf8Bytes(aValue, aOptions));
		}


		/// <summary>Re-encrypts the open container under a new password (new salt and key; file id kept).</summary>
		/// <param name="sNewPassword">New password</param>
		/// <returns>OK, or AccessDenied when the file could not be rewritten</returns>
		/// <exception cref="InvalidOperationException">The container is not open</exception>
		public SubFileResult ChangePassword(string sNewPassword)
		{
			lock (m_aLock)
			{
				_EnsureOpen();
				byte[] aOldHeader = m_aHeader;
				byte[] aOldKey = m_aKey;
				byte[] aNewKey;
				byte[] aNewHeader = _NewHeader(sNewPassword ?? String.Empty, aOldHeader.AsSpan(32, IDSIZE).ToArray(), out aNewKey);
				m_aHeader = aNewHeader;
				m_aKey = aNewKey;
				SubFileResult nResult = _Save(m_aData);
				if (nResult != SubFileResult.OK)
				{
					m_aHeader = aOldHeader;
					m_aKey = aOldKey;
					CryptographicOperations.ZeroMemory(aNewKey);
					return nResult;
				}
				CryptographicOperations.ZeroMemory(aOldKey);
				return SubFileResult.OK;
			}
		}


		/// <summary>Rewrites a (closed) container file compactly: checks its structure and drops bytes beyond its data; keeps its modification time.</summary>
		/// <param name="sFilePath">Path of the wallet file</param>
		/// <param name="nSizeBefore">File size before</param>
		/// <param name="nSizeAfter">File size after</param>
		/// <returns>OK, FileNotFound, FileDamaged or AccessDenied</returns>
		public static SubFileResult Defragment(string sFilePath, out long nSizeBefore, out long nSizeAfter)
		{
			nSizeBefore = 0;
			nSizeAfter = 0;

			byte[] aFile;
			SubFileResult nResult = _ReadFile(sFilePath, out aFile);
			if (nResult != SubFileResult.OK)
			{
				return nResult;
			}
			nSizeBefore = aFile.Length;

			int nLength = BinaryPrimitives.ReadInt32LittleEndian(aFile.AsSpan(108, 4));
			byte[] aCompact = aFile.AsSpan(0, HEADERSIZE + nLength).ToArray();
			try
			{
				DateTime aModified = File.GetLastWriteTimeUtc(sFilePath);
				_WriteAtomic(sFilePath, aCompact);
				File.SetLastWriteTimeUtc(sFilePath, aModified);
			}
			catch (Exception)
			{
				return SubFileResult.AccessDenied;
			}
			nSizeAfter = aCompact.Length;
			return SubFileResult.OK;
		}


		/// <summary>Forgets the key and the decrypted data; the file stays selected.</summary>
		public void Close()
		{
			lock (m_aLock)
			{
				_Forget();
			}
		}


		/// <summary>Same as <see cref="Close"/>.</summary>
		public void Dispose()
		{
			Close();
		}


		//----------------------------------------------------------------------
		// Support functions


		private void _EnsureOpen()
		{
			if (m_aKey == null)
			{
				throw new InvalidOperationException("The wallet is not open.");
			}
		}


		private void _Forget()
		{
			if (m_aKey != null)
			{
				CryptographicOperations.ZeroMemory(m_aKey);
			}
			if (m_aData != null)
			{
				CryptographicOperations.ZeroMemory(m_aData);
			}
			m_aKey = null;
			m_aData = null;
		}


		/// <summary>Encrypts the data under the current header and key and writes the file.</summary>
		private SubFileResult _Save(byte[] aData)
		{
			byte[] aFile = new byte[HEADERSIZE + aData.Length];
			m_aHeader.AsSpan(0, 80).CopyTo(aFile);
			byte[] aNonce = RandomNumberGenerator.GetBytes(NONCESIZE);
			aNonce.CopyTo(aFile, 80);
			BinaryPrimitives.WriteInt32LittleEndian(aFile.AsSpan(108, 4), aData.Length);
			// associated data: the header with the tag field zeroed
			byte[] aAssociated = aFile.AsSpan(0, HEADERSIZE).ToArray();
			using (AesGcm aAes = new AesGcm(m_aKey, TAGSIZE))
			{
				aAes.Encrypt(aNonce, aData, aFile.AsSpan(HEADERSIZE), aFile.AsSpan(92, TAGSIZE), aAssociated);
			}

			try
			{
				_WriteAtomic(m_sFilePath, aFile);
			}
			catch (DirectoryNotFoundException)
			{
				return SubFileResult.FileNotFound;
			}
			catch (Exception)
			{
				return SubFileResult.AccessDenied;
			}
			m_aHeader = aFile.AsSpan(0, HEADERSIZE).ToArray();
			return SubFileResult.OK;
		}


		private static void _WriteAtomic(string sFilePath, byte[] aContent)
		{
			string sTempPath = sFilePath + ".tmp";
			File.WriteAllBytes(sTempPath, aContent);
			File.Move(sTempPath, sFilePath, true);
		}


		/// <summary>A header for a new password: salt, id, verifier hash; returns the data key.</summary>
		private static byte[] _NewHeader(string sPassword, byte[] aFileId, out byte[] aKey)
		{
			byte[] aHeader = new byte[HEADERSIZE];
			MAGIC.CopyTo(aHeader, 0);
			BinaryPrimitives.WriteUInt16LittleEndian(aHeader.AsSpan(8, 2), VERSION);
			BinaryPrimitives.WriteInt32LittleEndian(aHeader.AsSpan(12, 4), DEFAULTITERATIONS);
			byte[] aSalt = RandomNumberGenerator.GetBytes(SALTSIZE);
			aSalt.CopyTo(aHeader, 16);
			aFileId.CopyTo(aHeader, 32);

			byte[] aVerifier;
			_DeriveKeys(sPassword, aSalt, DEFAULTITERATIONS, out aKey, out aVerifier);
			SHA256.HashData(aVerifier).CopyTo(aHeader, 48);
			CryptographicOperations.ZeroMemory(aVerifier);
			return aHeader;
		}


		private static void _DeriveKeys(string sPassword, byte[] aSalt, int nIterations, out byte[] aKey, out byte[] aVerifier)
		{
			byte[] aDerived = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(sPassword ?? String.Empty), aSalt, nIterations, HashAlgorithmName.SHA256, 2 * KEYSIZE);
			aKey = aDerived.AsSpan(0, KEYSIZE).ToArray();
			aVerifier = aDerived.AsSpan(KEYSIZE, KEYSIZE).ToArray();
			CryptographicOperations.ZeroMemory(aDerived);
		}


		/// <summary>Derives the key from the password and checks it against the header's verifier.</summary>
		private static SubFileResult _Unlock(byte[] aHeader, string sPassword, out byte[] aKey)
		{
			aKey = null;
			int nIterations = BinaryPrimitives.ReadInt32LittleEndian(aHeader.AsSpan(12, 4));
			byte[] aSalt = aHeader.AsSpan(16, SALTSIZE).ToArray();
			byte[] aDerivedKey;
			byte[] aVerifier;
			_DeriveKeys(sPassword, aSalt, nIterations, out aDerivedKey, out aVerifier);
			bool fMatch = CryptographicOperations.FixedTimeEquals(SHA256.HashData(aVerifier), aHeader.AsSpan(48, 32));
			CryptographicOperations.ZeroMemory(aVerifier);
			if (!fMatch)
			{
				CryptographicOperations.ZeroMemory(aDerivedKey);
				return SubFileResult.WrongPassword;
			}
			aKey = aDerivedKey;
			return SubFileResult.OK;
		}


		private static SubFileResult _Decrypt(byte[] aFile, byte[] aKey, out byte[] aData)
		{
			aData = null;
			int nLength = BinaryPrimitives.ReadInt32LittleEndian(aFile.AsSpan(108, 4));
			byte[] aAssociated = aFile.AsSpan(0, HEADERSIZE).ToArray();
			Array.Clear(aAssociated, 92, TAGSIZE);
			byte[] aPlain = new byte[nLength];
			try
			{
				using (AesGcm aAes = new AesGcm(aKey, TAGSIZE))
				{
					aAes.Decrypt(aFile.AsSpan(80, NONCESIZE), aFile.AsSpan(HEADERSIZE, nLength), aFile.AsSpan(92, TAGSIZE), aPlain, aAssociated);
				}
			}
			catch (CryptographicException)
			{
				return SubFileResult.FileDamaged;
			}
			aData = aPlain;
			return SubFileResult.OK;
		}


		private static SubFileResult _ReadFile(string sFilePath, out byte[] aFile)
		{
			aFile = null;
			try
			{
				if (!File.Exists(sFilePath))
				{
					return SubFileResult.FileNotFound;
				}
				aFile = File.ReadAllBytes(sFilePath);
			}
			catch (FileNotFoundException)
			{
				return SubFileResult.FileNotFound;
			}
			catch (DirectoryNotFoundException)
			{
				return SubFileResult.FileNotFound;
			}
			catch (Exception)
			{
				return SubFileResult.AccessDenied;
			}
			return _CheckStructure(aFile, aFile.Length);
		}


		private static SubFileResult _ReadHeader(string sFilePath, bool fWritable, out byte[] aHeader, out long nFileSize)
		{
			aHeader = null;
			nFileSize = 0;
			try
			{
				if (!File.Exists(sFilePath))
				{
					return SubFileResult.FileNotFound;
				}
				using (FileStream aStream = new FileStream(sFilePath, FileMode.Open, fWritable ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite))
				{
					nFileSize = aStream.Length;
					byte[] aBuffer = new byte[HEADERSIZE];
					int nRead = aStream.ReadAtLeast(aBuffer, HEADERSIZE, false);
					if (nRead < HEADERSIZE)
					{
						return SubFileResult.FileDamaged;
					}
					aHeader = aBuffer;
				}
			}
			catch (FileNotFoundException)
			{
				return SubFileResult.FileNotFound;
			}
			catch (DirectoryNotFoundException)
			{
				return SubFileResult.FileNotFound;
			}
			catch (Exception)
			{
				return SubFileResult.AccessDenied;
			}
			SubFileResult nResult = _CheckStructure(aHeader, nFileSize);
			if (nResult != SubFileResult.OK)
			{
				aHeader = null;
			}
			return nResult;
		}


		/// <summary>Checks magic, version, iterations and the data length against the file size.</summary>
		private static SubFileResult _CheckStructure(byte[] aHeader, long nFileSize)
		{
			if (aHeader == null || aHeader.Length < HEADERSIZE || nFileSize < HEADERSIZE)
			{
				return SubFileResult.FileDamaged;
			}
			if (!aHeader.AsSpan(0, MAGIC.Length).SequenceEqual(MAGIC))
			{
				return SubFileResult.FileDamaged;
			}
			if (BinaryPrimitives.ReadUInt16LittleEndian(aHeader.AsSpan(8, 2)) != VERSION)
			{
				return SubFileResult.FileDamaged;
			}
			int nIterations = BinaryPrimitives.ReadInt32LittleEndian(aHeader.AsSpan(12, 4));
			int nLength = BinaryPrimitives.ReadInt32LittleEndian(aHeader.AsSpan(108, 4));
			if (nIterations < 1000 || nIterations > 10000000 || nLength < 0 || HEADERSIZE + (long)nLength > nFileSize)
			{
				return SubFileResult.FileDamaged;
			}
			return SubFileResult.OK;
		}
	}
}
