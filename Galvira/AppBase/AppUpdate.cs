using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The update check: reads the update description (an XML file) from the update URL and compares its version with the app's.
	/// The description: <c>&lt;update&gt;&lt;version/&gt;&lt;download/&gt;&lt;notes/&gt;&lt;beta&gt;…the same three…&lt;/beta&gt;&lt;/update&gt;</c> (beta optional).
	/// The URL is the setting <see cref="SETTING_UPDATEURL"/>, else the manifest's parameter "AppUpdateUrl".
	/// </summary>
	public class AppUpdate
		{
		/// <summary>
		/// The outcome of reading the update description.
		/// </summary>
		public enum DownloadUpdateResult
			{
			/// <summary>The description couldn't be read (no URL, not reachable, not understood).</summary>
			Failed,
			/// <summary>The app is up to date.</summary>
			NoUpdate,
			/// <summary>A newer version is available.</summary>
			UpdateAvailable,
			}

		/// <summary>Setting: the update description's URL (overrides the manifest's).</summary>
		public const string SETTING_UPDATEURL = "UpdateUrl";
		/// <summary>Setting: don't check for updates.</summary>
		public const string SETTING_UPDATEDISABLECHECK = "UpdateDisableCheck";
		/// <summary>Setting: ignore beta versions (on when not set).</summary>
		public const string SETTING_UPDATEIGNOREBETA = "UpdateIgnoreBeta";
		/// <summary>Setting: when the description was last read.</summary>
		public const string SETTING_UPDATELASTCHECK = "UpdateLastCheck";
		/// <summary>Manifest parameter: the update description's URL.</summary>
		public const string MANIFEST_UPDATEURL = "AppUpdateUrl";

		private static readonly TimeSpan TIMEOUT = TimeSpan.FromSeconds(30);

		private readonly App m_aApp;

		/// <summary>
		/// The update check of the app.
		/// </summary>
		public AppUpdate(App aApp)
			{
			m_aApp = aApp;
			}

		/// <summary>
		/// The update description's URL: the setting, else the manifest's.
		/// </summary>
		public string UpdateUrl
			{
			get { return m_aApp.Settings.GetValue(SETTING_UPDATEURL) ?? m_aApp.Manifest.GetAppParameter(MANIFEST_UPDATEURL); }
			}

		/// <summary>True when the user doesn't want update checks.</summary>
		public bool UpdateDisableCheck
			{
			get { return m_aApp.Settings.GetBoolValue(SETTING_UPDATEDISABLECHECK); }
			set { m_aApp.Settings.SetBoolValue(SETTING_UPDATEDISABLECHECK, value); }
			}

		/// <summary>True when beta versions are not offered (the default).</summary>
		public bool IgnoreBeta
			{
			get { return m_aApp.Settings.GetBoolValue(SETTING_UPDATEIGNOREBETA, true); }
			set { m_aApp.Settings.SetBoolValue(SETTING_UPDATEIGNOREBETA, value); }
			}

		/// <summary>When the update description was last read (DateTime.MinValue: never).</summary>
		public DateTime UpdateLastCheck
			{
			get
				{
				return DateTime.TryParse(m_aApp.Settings.GetValue(SETTING_UPDATELASTCHECK), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime aTime)
					? aTime.ToLocalTime() : DateTime.MinValue;
				}
			private set { m_aApp.Settings.SetValue(SETTING_UPDATELASTCHECK, value.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture)); }
			}

		/// <summary>The latest version (from the last description read).</summary>
		public string UpdateVersion { get; private set; }
		/// <summary>The latest version's notes.</summary>
		public string UpdateInfo { get; private set; }
		/// <summary>The latest version's download link.</summary>
		public string UpdateSetupUrl { get; private set; }
		/// <summary>True when the latest version is newer than the app.</summary>
		public bool UpdateAvailable { get; private set; }

		/// <summary>The latest beta version.</summary>
		public string BetaUpdateVersion { get; private set; }
		/// <summary>The latest beta version's notes.</summary>
		public string BetaUpdateInfo { get; private set; }
		/// <summary>The latest beta version's download link.</summary>
		public string BetaUpdateSetupUrl { get; private set; }
		/// <summary>True when a beta newer than the app and the latest version is offered and betas are not ignored.</summary>
		public bool BetaUpdateAvailable { get; private set; }

		/// <summary>
		/// Reads the update description in the background; the callback runs on the caller's synchronization context (the main thread).
		/// When the description can't be read the result is Failed, and the reason is logged.
		/// </summary>
		public void DownloadUpdateXmlAsync(Action<DownloadUpdateResult> fnOnCompletion)
			{
			SynchronizationContext aContext = SynchronizationContext.Current;
			string sUrl = UpdateUrl;

			Task.Run(async () =>
				{
				DownloadUpdateResult nResult;
				try
					{
					nResult = await _DownloadAsync(sUrl);
					}
				catch (Exception e)
					{
					m_aApp.Logging.Message("update: can't read the update description at " + sUrl + ": " + e.Message);
					nResult = DownloadUpdateResult.Failed;
					}

				if (fnOnCompletion == null)
					{
					return;
					}
				if (aContext != null)
					{
					aContext.Post(s => fnOnCompletion(nResult), null);
					}
				else
					{
					fnOnCompletion(nResult);
					}
				});
			}

		private async Task<DownloadUpdateResult> _DownloadAsync(string sUrl)
			{
			if (string.IsNullOrEmpty(sUrl))
				{
				throw new InvalidOperationException("no update URL");
				}

			string sXml;
			using (HttpClient aClient = new HttpClient { Timeout = TIMEOUT })
				{
				sXml = await aClient.GetStringAsync(sUrl);
				}

			XElement aRoot = XDocument.Parse(sXml).Root;
			if (aRoot == null || aRoot.Name.LocalName != "update")
				{
				throw new InvalidDataException("not an update description");
				}

			Version aAppVersion = _ParseVersion(m_aApp.AppBuild);

			UpdateVersion = _Text(aRoot, "version");
			UpdateSetupUrl = _Text(aRoot, "download");
			UpdateInfo = _Text(aRoot, "notes");
			Version aUpdateVersion = _ParseVersion(UpdateVersion);
			UpdateAvailable = aUpdateVersion != null && aAppVersion != null && aUpdateVersion > aAppVersion;

			XElement aBeta = aRoot.Element("beta");
			BetaUpdateVersion = aBeta == null ? null : _Text(aBeta, "version");
			BetaUpdateSetupUrl = aBeta == null ? null : _Text(aBeta, "download");
			BetaUpdateInfo = aBeta == null ? null : _Text(aBeta, "notes");
			Version aBetaVersion = _ParseVersion(BetaUpdateVersion);
			BetaUpdateAvailable = !IgnoreBeta && aBetaVersion != null && aAppVersion != null && aBetaVersion > aAppVersion
				&& (aUpdateVersion == null || aBetaVersion > aUpdateVersion);

			UpdateLastCheck = DateTime.Now;

			return UpdateAvailable || BetaUpdateAvailable ? DownloadUpdateResult.UpdateAvailable : DownloadUpdateResult.NoUpdate;
			}

		private static string _Text(XElement aParent, string sName)
			{
			string sText = aParent.Element(sName)?.Value.Trim();
			return string.IsNullOrEmpty(sText) ? null : sText;
			}

		private static Version _ParseVersion(string sVersion)
			{
			return Version.TryParse(sVersion, out Version aVersion) ? aVersion : null;
			}
		}
	}
