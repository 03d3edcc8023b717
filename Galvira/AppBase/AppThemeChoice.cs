namespace Galvira.AppBase
	{
	/// <summary>
	/// A theme the user can choose: its asset name (kept in the settings) and the name shown.
	/// </summary>
	public class AppThemeChoice
		{
		/// <summary>Asset name of the light theme.</summary>
		public const string LIGHT = "Light";
		/// <summary>Asset name of the dark theme.</summary>
		public const string DARK = "Dark";

		/// <summary>
		/// A choice of the given asset and display name.
		/// </summary>
		public AppThemeChoice(string sAssetName, string sDisplayName)
			{
			AssetName = sAssetName;
			DisplayName = sDisplayName;
			}

		/// <summary>The theme's asset name.</summary>
		public string AssetName { get; }

		/// <summary>The theme's name as shown.</summary>
		public string DisplayName { get; }

		/// <summary>
		/// The theme used when none is chosen: the light one.
		/// </summary>
		public static string DefaultThemeAssetName
			{
			get { return LIGHT; }
			}
		}
	}
