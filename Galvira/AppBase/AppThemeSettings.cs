namespace Galvira.AppBase
	{
	/// <summary>
	/// The theme's settings: the chosen theme and the font scale, kept in the app's settings.
	/// </summary>
	public static class AppThemeSettings
		{
		/// <summary>Setting: the chosen theme's asset name.</summary>
		public const string SETTING_THEMEASSETNAME = "ThemeAssetName";
		/// <summary>Setting: the font scale.</summary>
		public const string SETTING_THEMEFONTSCALE = "ThemeFontScale";

		/// <summary>
		/// The chosen theme's asset name, or null when none was chosen.
		/// </summary>
		public static string ThemeAssetNameSetting
			{
			get { return App.Singleton.Settings.GetValue(SETTING_THEMEASSETNAME); }
			set { App.Singleton.Settings.SetValue(SETTING_THEMEASSETNAME, string.IsNullOrEmpty(value) ? null : value); }
			}

		/// <summary>
		/// The font scale (1 = normal size; 1 when not set).
		/// </summary>
		public static double ThemeFontScaleSetting
			{
			get { return App.Singleton.Settings.GetDoubleValue(SETTING_THEMEFONTSCALE, 1.0); }
			set { App.Singleton.Settings.SetDoubleValue(SETTING_THEMEFONTSCALE, value); }
			}
		}
	}
