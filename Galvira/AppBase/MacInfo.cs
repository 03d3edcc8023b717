namespace Galvira.AppBase
	{
	/// <summary>
	/// The macOS version the app runs on; here a current macOS (15.0.0).
	/// </summary>
	public static class MacInfo
		{
		/// <summary>Major version.</summary>
		public const int MAJOR = 15;
		/// <summary>Minor version.</summary>
		public const int MINOR = 0;
		/// <summary>Patch version.</summary>
		public const int PATCH = 0;

		/// <summary>
		/// The macOS version.
		/// </summary>
		public static System.Version SystemVersion
			{
			get { return new System.Version(MAJOR, MINOR, PATCH); }
			}

		/// <summary>
		/// True when the system is exactly this version.
		/// </summary>
		public static bool IsVersion(int nMajor, int nMinor, int nPatch)
			{
			return nMajor == MAJOR && nMinor == MINOR && nPatch == PATCH;
			}
		}
	}
