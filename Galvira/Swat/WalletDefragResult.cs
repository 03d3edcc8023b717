namespace Galvira.Swat
{
	/// <summary>The outcome of WalletManager.DefragWalletAsync.</summary>
	public class WalletDefragResult
	{
		/// <summary>A result.</summary>
		/// <param name="aWallet">The wallet</param>
		/// <param name="fSuccess">True when the file was rewritten</param>
		/// <param name="sResultDisplayText">Text for the user</param>
		public WalletDefragResult(WalletInfo aWallet, bool fSuccess, string sResultDisplayText)
		{
			Wallet = aWallet;
			Success = fSuccess;
			ResultDisplayText = sResultDisplayText;
		}

		/// <summary>The defragmented wallet.</summary>
		public WalletInfo Wallet { get; private set; }

		/// <summary>True when the file was rewritten.</summary>
		public bool Success { get; private set; }

		/// <summary>What happened, for the user.</summary>
		public string ResultDisplayText { get; private set; }
	}
}
