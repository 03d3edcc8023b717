namespace Galvira.Swat
{
	/// <summary>Strength of a wallet password (see WalletManager.GetPasswordRating).</summary>
	public enum WalletPasswordRating
	{
		/// <summary>Not accepted: too short or trivial.</summary>
		Bad = 0,

		/// <summary>Accepted after the user confirms: weak.</summary>
		Acceptable,

		/// <summary>Strong.</summary>
		Good
	}
}
