using AppKit;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The Mac update: installing opens the new version's download (the installer package) through the workspace.
	/// </summary>
	public class AppUpdateImpl : AppUpdate
		{
		private readonly App m_aApp;

		/// <summary>
		/// The Mac update check of the app.
		/// </summary>
		public AppUpdateImpl(App aApp) : base(aApp)
			{
			m_aApp = aApp;
			}

		/// <summary>
		/// Installs the update at the download link: opens it (the window is the one that asked).
		/// </summary>
		public void Update(NSWindow aWindow, string sUpdateUrl)
			{
			if (string.IsNullOrEmpty(sUpdateUrl))
				{
				return;
				}
			if (!m_aApp.LaunchWebPage(sUpdateUrl))
				{
				m_aApp.Logging.Message("update: can't open " + sUpdateUrl);
				}
			}
		}
	}
