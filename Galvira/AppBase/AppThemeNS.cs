using AppKit;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The theme with NSColor colours, under the name the start window's welcome screen uses: the one theme object.
	/// </summary>
	public static class AppThemeNS
		{
		/// <summary>
		/// The app's theme (<see cref="AppThemeImplBase{TColor}.Singleton"/>).
		/// </summary>
		public static AppThemeImplBase<NSColor> Singleton
			{
			get { return AppThemeImplBase<NSColor>.Singleton; }
			}
		}
	}
