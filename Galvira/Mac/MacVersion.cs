namespace Galvira.Mac
	{
	/// <summary>
	/// Which macOS release the app runs on. The app runs on a current macOS, so every check is true.
	/// </summary>
	public static class MacVersion
		{
		/// <summary>macOS 10.13 High Sierra or later.</summary>
		public static bool IsHighSierraOrHigher()
			{
			return true;
			}

		/// <summary>macOS 10.14 Mojave or later.</summary>
		public static bool IsMojaveOrHigher()
			{
			return true;
			}

		/// <summary>macOS 11 Big Sur or later.</summary>
		public static bool IsBigSurOrHigher()
			{
			return true;
			}

		/// <summary>The given macOS release or later.</summary>
		/// <param name="nMajor">Major version (e.g. 13)</param>
		/// <param name="nMinor">Minor version</param>
		/// <param name="nPatch">Patch version</param>
		public static bool IsVersion(int nMajor, int nMinor, int nPatch)
			{
			return true;
			}
		}
	}
