using System;
using System.IO;
using Galvira.AppBase;
using Galvira.FinModel;
using Galvira.SubFileSystem;
using Galvira.Swat;

namespace Galvira.FinModelClient
{
	/// <summary>
	/// The command mode (<c>-Cmd</c>): works on one wallet without the window.
	/// Command line: <c>-Cmd -Wallet NameOrPath -Password Password</c>. The wallet is a name in the wallet folder
	/// (the suffix may be left out) or a full path. It sends and receives with all bank contacts of the wallet
	/// (their PINs kept in the wallet) and saves it.
	/// </summary>
	public class ModelConsole : IDisposable
	{
		/// <summary>Success.</summary>
		public const int RC_OK = 0;
		/// <summary>The command line lacks <c>-Wallet</c> or <c>-Password</c>.</summary>
		public const int RC_USAGE = 1;
		/// <summary>The wallet could not be opened (wrong password, damaged file, no access).</summary>
		public const int RC_OPENFAILED = 2;
		/// <summary>The wallet could not be created.</summary>
		public const int RC_CREATEFAILED = 3;
		/// <summary>The model could not be read from or written to the wallet.</summary>
		public const int RC_MODELFAILED = 4;
		/// <summary>Send and receive failed for a contact (refused log-in or order, no PIN kept, no bank folder).</summary>
		public const int RC_ONLINEFAILED = 5;

		private WalletInfo m_aWalletInfo;
		private Model m_aModel;

		/// <summary>
		/// Creates the console; nothing is open yet.
		/// </summary>
		public ModelConsole()
		{
		}

		/// <summary>
		/// The model opened by <see cref="OpenOrCreate"/>, else null.
		/// </summary>
		public Model Model
		{
			get { return m_aModel; }
		}

		/// <summary>
		/// Opens the wallet that the command line names (<c>-Wallet</c>) with its password (<c>-Password</c>),
		/// creating it when it doesn't exist, and opens its model.
		/// </summary>
		/// <param name="vArgs">The command line</param>
		/// <returns>0 on success, else one of the RC_ codes</returns>
		public int OpenOrCreate(AppArgs vArgs)
		{
			string sWallet = vArgs.GetOption("-Wallet");
			string sPassword = vArgs.GetOption("-Password");
			if (string.IsNullOrEmpty(sWallet) || sPassword == null)
			{
				Console.Error.WriteLine("usage: -Cmd -Wallet NameOrPath -Password Password");
				return RC_USAGE;
			}
			if (!sWallet.EndsWith(WalletManager.WalletSuffix, StringComparison.OrdinalIgnoreCase))
			{
				sWallet += WalletManager.WalletSuffix;
			}

			WalletManager aManager = WalletManager.Singleton;
			aManager.RefreshWalletList();
			WalletInfo aWalletInfo = aManager.FindWallet(Path.IsPathRooted(sWallet) ? Path.GetFullPath(sWallet) : sWallet);
			if (aWalletInfo == null)
			{
				aWalletInfo = aManager.CreateWallet(sWallet, sPassword);
				if (aWalletInfo == null)
				{
					Console.Error.WriteLine("cannot create the wallet " + sWallet);
					return RC_CREATEFAILED;
				}
				Console.Error.WriteLine("created the wallet " + aWalletInfo.FilePath);
			}
			else
			{
				SubFileResult nResult = aWalletInfo.Open(sPassword);
				if (nResult != SubFileResult.OK)
				{
					Console.Error.WriteLine(aWalletInfo.GetErrorMessage(nResult));
					return RC_OPENFAILED;
				}
			}
			m_aWalletInfo = aWalletInfo;

			try
			{
				m_aModel = new Model(aWalletInfo.WalletFile, aWalletInfo.TouchKeyName);
			}
			catch (Exception ex)
			{
				App.Singleton.Logging.Exception(ex, nameof(OpenOrCreate));
				Console.Error.WriteLine("cannot read the model: " + ex.Message);
				return RC_MODELFAILED;
			}
			return RC_OK;
		}

		/// <summary>
		/// Runs the command on the open wallet: send and receive with all its bank contacts (progress on standard output,
		/// errors on standard error), then the model is saved back into the wallet.
		/// </summary>
		/// <param name="vArgs">The command line</param>
		/// <returns>0 on success, else one of the RC_ codes</returns>
		public int Execute(AppArgs vArgs)
		{
			if (m_aModel == null)
			{
				return RC_MODELFAILED;
			}
			int nRC = RC_OK;
			try
			{
				if (m_aModel.Contacts.Count == 0)
				{
					Console.WriteLine("The wallet has no bank contact: nothing to send or receive.");
				}
				else
				{
					OnlineResult aResult = OnlineBanking.SendReceive(m_aModel, m_aModel.Contacts, null, OnlineSendReceiveFlags.None, null, new ConsoleDocket());
					foreach (string sError in aResult.Errors)
					{
						Console.Error.WriteLine(sError);
					}
					nRC = aResult.Ok ? RC_OK : RC_ONLINEFAILED;
				}
				m_aModel.Save();
			}
			catch (Exception ex)
			{
				App.Singleton.Logging.Exception(ex, nameof(Execute));
				Console.Error.WriteLine("cannot save the model: " + ex.Message);
				return RC_MODELFAILED;
			}
			return nRC;
		}

		/// <summary>
		/// Closes the model and the wallet.
		/// </summary>
		public void Dispose()
		{
			m_aModel = null;
			if (m_aWalletInfo != null)
			{
				m_aWalletInfo.Close();
				m_aWalletInfo = null;
			}
		}
	}
}
