using AppKit;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The app's theme: the one object behind every theme name.
	/// Reach it as <c>AppTheme.Singleton</c> (or AppThemeImpl.Singleton, AppThemeImplBase&lt;NSColor&gt;.Singleton, AppThemeNS.Singleton, App.UiTheme).
	/// </summary>
	public class AppTheme : AppThemeImpl
		{
		/// <summary>
		/// The app's theme (the same as <c>Singleton</c>).
		/// </summary>
		public static AppThemeImplBase<NSColor> Get()
			{
			return Singleton;
			}

		/// <summary>
		/// Creates the theme with the theme and font scale of the settings; use <c>Singleton</c> rather than a new one.
		/// </summary>
		protected internal AppTheme()
			{
			LoadAsset(AppThemeFactoryImplBase.Singleton.GetSuggestedThemeAssetName(), AppThemeSettings.ThemeFontScaleSetting);
			}
		}
	}
