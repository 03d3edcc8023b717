namespace Galvira.AppBase
	{
	/// <summary>
	/// The app's theme: the one object behind every theme name.
	/// Reach it as <c>AppTheme.Singleton</c> (or AppThemeImpl.Singleton, AppThemeImplBase&lt;NSColor&gt;.Singleton, App.UiTheme).
	/// </summary>
	public class AppTheme : AppThemeImpl
		{
		/// <summary>
		/// Creates the theme; use <c>Singleton</c> rather than a new one.
		/// </summary>
		protected internal AppTheme()
			{
			}
		}
	}
