namespace Galvira.AppBase
	{
	/// <summary>
	/// The platforms the app is made for.
	/// </summary>
	public enum AppPlatform
		{
		/// <summary>macOS.</summary>
		Mac,
		/// <summary>Windows.</summary>
		Windows,
		}
	}
