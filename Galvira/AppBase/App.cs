using System;
using System.IO;
using System.Reflection;
using AppKit;
using Galvira.AppBase.Apple;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The app: its command line, settings, log, manifest, licence, updates, paths, platform and UI theme.
	/// Main sets the running app with <see cref="SetAppSingleton"/>; without that (tests) <see cref="Singleton"/> makes the Mac app itself.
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
					g_aSingleton = new AppImpl();
					}
				return g_aSingleton;
				}
			}

		/// <summary>
		/// Sets the running app and the assembly that the program was started from (its version is the app's build).
		/// </summary>
		public static void SetAppSingleton(AppImpl aApp, Assembly aEntryAssembly)
			{
			if (aEntryAssembly != null)
				{
				aApp.m_aEntryAssembly = aEntryAssembly;
				}
			g_aSingleton = aApp;
			}

		private Assembly m_aEntryAssembly = typeof(App).Assembly;
		private AppArgs m_aArgs;
		private AppSettings m_aSettings;
		private AppProxySettings m_aProxySettings;
		private AppLogging m_aLogging;
		private AppManifest m_aManifest;
		private AppLicense m_aLicense;
		private AppUpdate m_aUpdate;

		/// <summary>
		/// The process's command line.
		/// </summary>
		public AppArgs Args
			{
			get { return m_aArgs ??= new AppArgs(Environment.GetCommandLineArgs()); }
			}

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
		/// The user's documents folder.
		/// </summary>
		public string MyDocumentsPath
			{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
			}

		/// <summary>
		/// The folder the program runs from.
		/// </summary>
		public string AppPath
			{
			get { return Path.GetDirectoryName(Path.GetFullPath(AppContext.BaseDirectory)); }
			}

		/// <summary>
		/// The app's settings, kept in the app data folder.
		/// </summary>
		public AppSettings Settings
			{
			get { return m_aSettings ??= new AppSettings(Path.Combine(AppDataPath, "Settings.json")); }
			}

		/// <summary>
		/// The HTTP proxy settings.
		/// </summary>
		public AppProxySettings ProxySettings
			{
			get { return m_aProxySettings ??= new AppProxySettings(Settings); }
			}

		/// <summary>
		/// The app's log: a log file in the app data folder, and standard error.
		/// </summary>
		public AppLogging Logging
			{
			get { return m_aLogging ??= new AppLogging(Path.Combine(AppDataPath, "BankingZV.log")); }
			}

		/// <summary>
		/// The manifest: names, links, texts and parameters shipped with the program.
		/// </summary>
		public AppManifest Manifest
			{
			get { return m_aManifest ??= AppManifest.Load(Path.Combine(AppContext.BaseDirectory, AppManifest.FILENAME)); }
			}

		/// <summary>
		/// The licence of this install.
		/// </summary>
		public AppLicense License
			{
			get { return m_aLicense ??= new AppLicense(Manifest, Settings); }
			}

		/// <summary>
		/// The update check.
		/// </summary>
		public AppUpdate Update
			{
			get { return m_aUpdate ??= CreateUpdate(); }
			}

		/// <summary>
		/// Creates the update check of this platform.
		/// </summary>
		protected virtual AppUpdate CreateUpdate()
			{
			return new AppUpdate(this);
			}

		/// <summary>
		/// Whether this is the sandboxed App Store build (a setting, off by default).
		/// </summary>
		public bool AppSandboxed
			{
			get { return Settings.GetBoolValue(SETTING_APPSANDBOXED); }
			}

		/// <summary>
		/// Setting: true for the sandboxed App Store build.
		/// </summary>
		public const string SETTING_APPSANDBOXED = "AppSandboxed";

		/// <summary>
		/// True when the app updates itself (not the App Store build, and an update URL is known).
		/// </summary>
		public bool SupportsUpdates
			{
			get { return !AppSandboxed && !string.IsNullOrEmpty(Update.UpdateUrl); }
			}

		/// <summary>
		/// The platform the app runs on.
		/// </summary>
		public virtual AppPlatform Platform
			{
			get { return AppPlatform.Mac; }
			}

		/// <summary>
		/// True when the app runs on the given platform.
		/// </summary>
		public bool IsPlatform(AppPlatform nPlatform)
			{
			return Platform == nPlatform;
			}

		/// <summary>
		/// The name of the operating system.
		/// </summary>
		public virtual string PlatformName
			{
			get { return Platform.ToString(); }
			}

		/// <summary>
		/// The version of the operating system.
		/// </summary>
		public virtual string PlatformVersion
			{
			get { return Environment.OSVersion.Version.ToString(); }
			}

		/// <summary>
		/// The app's version (major.minor.build of the entry assembly).
		/// </summary>
		public string AppBuild
			{
			get
				{
				Version aVersion = m_aEntryAssembly.GetName().Version ?? new Version(1, 0, 0);
				return aVersion.ToString(3);
				}
			}

		/// <summary>
		/// The caption of the app's windows: the app's full name.
		/// </summary>
		public string Caption
			{
			get { return Manifest.AppFullName; }
			}

		/// <summary>
		/// The last URL that was handed to the app (e.g. a cloud service's sign-in answer).
		/// </summary>
		public Uri UrlRequest { get; set; }

		/// <summary>
		/// Opens a web page in the browser. False when there is no page or it can't be opened.
		/// </summary>
		public virtual bool LaunchWebPage(string sUrl)
			{
			return false;
			}

		/// <summary>
		/// Dials a phone number. False when the number can't be dialled.
		/// </summary>
		public virtual bool LaunchPhoneDialer(string sPhoneNumber)
			{
			return false;
			}

		/// <summary>
		/// Hands an e-mail to the mail program. False when it can't be sent.
		/// </summary>
		public virtual bool LaunchEMail(AppEmail aEmail)
			{
			return false;
			}

		/// <summary>
		/// The shop of the given class name where a licence is bought, or null when there is none.
		/// </summary>
		public IAppLicenseShop CreateShop(string sShopClassName)
			{
			if (sShopClassName == nameof(AppLicenseWebShop))
				{
				string sShopLink = Manifest.GetAppParameter(AppLicenseWebShop.MANIFEST_SHOPLINK);
				if (!string.IsNullOrEmpty(sShopLink))
					{
					return new AppLicenseWebShop(this, sShopLink);
					}
				}
			return null;
			}

		/// <summary>
		/// The UI theme (the one theme object).
		/// </summary>
		public static AppThemeImplBase<NSColor> UiTheme
			{
			get { return AppThemeImplBase<NSColor>.Singleton; }
			}
		}
	}
