using AppKit;
using Galvira.MacBackingShared;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The Mac update: installing downloads the new version's installer package, checks its signature and installs it (<see cref="NonAppStoreUpdate"/>).
	/// </summary>
	public class AppUpdateImpl : AppUpdate
		{
		/// <summary>
		/// The Mac update check of the app.
		/// </summary>
		public AppUpdateImpl(App aApp) : base(aApp)
			{
			}

		/// <summary>
		/// Installs the update at the download link (the window that asked shows the download sheet).
		/// </summary>
		public void Update(NSWindow aWindow, string sUpdateUrl)
			{
			if (string.IsNullOrEmpty(sUpdateUrl))
				{
				return;
				}
			NonAppStoreUpdate.DoUpdate(aWindow, sUpdateUrl);
			}
		}
	}
