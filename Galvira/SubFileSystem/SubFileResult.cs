namespace Galvira.SubFileSystem
{
	/// <summary>Result of selecting, opening or changing an encrypted wallet container (SubFile).</summary>
	public enum SubFileResult
	{
		/// <summary>The operation succeeded.</summary>
		OK = 0,

		/// <summary>The file (or its folder) does not exist.</summary>
		FileNotFound,

		/// <summary>The file exists but is not a readable container: bad header, truncated or altered data.</summary>
		FileDamaged,

		/// <summary>The password does not unlock the container.</summary>
		WrongPassword,

		/// <summary>The file cannot be read or written (permissions, locked, I/O error).</summary>
		AccessDenied,

		/// <summary>The wallet is in use (open) and the operation needs it closed.</summary>
		FileInUse,

		/// <summary>Face ID / Touch ID could not keep, give or remove the wallet password.</summary>
		BiometryFailed
	}
}
