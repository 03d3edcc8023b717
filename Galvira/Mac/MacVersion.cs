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
		}
	}
