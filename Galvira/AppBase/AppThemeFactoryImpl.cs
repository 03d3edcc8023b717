using System;
using AppKit;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The Mac theme factory: loads a theme into the one NSColor theme object.
	/// </summary>
	public class AppThemeFactoryImpl : AppThemeFactoryImplBase
		{
		/// <summary>
		/// Loads the theme of this name, with the font scale of the settings, into the app's theme and returns that theme.
		/// </summary>
		public AppThemeImplBase<NSColor> LoadTheme(string sAssetName)
			{
			AppThemeImpl aTheme = (AppThemeImpl)AppThemeImplBase<NSColor>.Singleton;
			aTheme.LoadAsset(sAssetName, AppThemeSettings.ThemeFontScaleSetting);
			return aTheme;
			}

		/// <summary>
		/// Loads the theme of this name into the app's theme.
		/// </summary>
		public override void ApplyThemeChoice(string sAssetName)
			{
			LoadTheme(sAssetName);
			}

		/// <summary>
		/// Sets the app theme's font scale.
		/// </summary>
		public override void ApplyFontScale(double nFontScale)
			{
			AppThemeImpl aTheme = (AppThemeImpl)AppThemeImplBase<NSColor>.Singleton;
			aTheme.LoadAsset(aTheme.AssetName, nFontScale);
			}
		}
	}
