using System;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The theme factory: the themes to choose from, the font scale range, and which theme the settings ask for.
	/// </summary>
	public abstract class AppThemeFactoryImplBase
		{
		private static AppThemeFactoryImpl g_aSingleton;

		/// <summary>
		/// The app's theme factory (the Mac one).
		/// </summary>
		public static AppThemeFactoryImpl Singleton
			{
			get { return g_aSingleton ??= new AppThemeFactoryImpl(); }
			}

		/// <summary>
		/// The themes to choose from: light and dark.
		/// </summary>
		public AppThemeChoice[] GetAllThemeChoices()
			{
			return new AppThemeChoice[]
				{
				new AppThemeChoice(AppThemeChoice.LIGHT, Txt.Get("AppThemeChoice_Light")),
				new AppThemeChoice(AppThemeChoice.DARK, Txt.Get("AppThemeChoice_Dark")),
				};
			}

		/// <summary>
		/// The theme the settings ask for (the default when none is chosen).
		/// </summary>
		public string GetSuggestedThemeAssetName()
			{
			return AppThemeSettings.ThemeAssetNameSetting ?? AppThemeChoice.DefaultThemeAssetName;
			}

		/// <summary>True: fonts can be scaled.</summary>
		public bool SupportsFontScale
			{
			get { return true; }
			}

		/// <summary>The smallest font scale.</summary>
		public double MinFontScale
			{
			get { return 0.8; }
			}

		/// <summary>The largest font scale.</summary>
		public double MaxFontScale
			{
			get { return 1.5; }
			}

		/// <summary>The steps of the font scale slider (0.1 apart).</summary>
		public int FontScaleTicks
			{
			get { return 8; }
			}

		/// <summary>
		/// False: a chosen theme is taken up by the start window when it becomes key again, and by the other windows at the next start.
		/// </summary>
		public bool CanApplyThemeChoice
			{
			get { return false; }
			}

		/// <summary>
		/// False: a new font scale is taken up at the next start (views size themselves when they are made).
		/// </summary>
		public bool CanApplyFontScale
			{
			get { return false; }
			}

		/// <summary>
		/// Loads the theme of this name into the app's theme.
		/// </summary>
		public abstract void ApplyThemeChoice(string sAssetName);

		/// <summary>
		/// Sets the app theme's font scale.
		/// </summary>
		public abstract void ApplyFontScale(double nFontScale);
		}
	}
