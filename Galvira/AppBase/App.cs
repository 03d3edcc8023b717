using System;
using System.IO;
using AppKit;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The app: its log and its UI theme.
	/// </summary>
	public class App
		{
		private static App g_aSingleton;

		/// <summary>
		/// The running app.
		/// </summary>
		public static App Singleton
			{
			get
				{
				if (g_aSingleton == null)
					{
					g_aSingleton = new App();
					}
				return g_aSingleton;
				}
			}

		private AppSettings m_aSettings;

		/// <summary>
		/// The app data folder: BankingZV in the user's local application data.
		/// </summary>
		public string AppDataPath
			{
			get
				{
				string sPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BankingZV");
				Directory.CreateDirectory(sPath);
				return sPath;
				}
			}

		/// <summary>
		/// The app's settings, kept in the app data folder.
		/// </summary>
		public AppSettings Settings
			{
			get { return m_aSettings ??= new AppSettings(Path.Combine(AppDataPath, "Settings.json")); }
			}

		/// <summary>
		/// Whether this is the sandboxed App Store build (a setting, off by default).
		/// </summary>
		public bool AppSandboxed
			{
			get { return Settings.GetValue("AppSandboxed") == bool.TrueString; }
			}

		/// <summary>
		/// The app's log.
		/// </summary>
		public AppLogging Logging { get; } = new AppLogging();

		/// <summary>
		/// The UI theme (the one theme object).
		/// </summary>
		public static AppThemeImplBase<NSColor> UiTheme
			{
			get { return AppThemeImplBase<NSColor>.Singleton; }
			}
		}
	}
