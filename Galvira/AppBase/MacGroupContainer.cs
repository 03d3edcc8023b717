using System.IO;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The Mac's shared folders: the app group container (where the older app kept its settings) and the iCloud Drive folder.
	/// Both are settings, absent by default (no such folders here).
	/// </summary>
	public static class MacGroupContainer
		{
		/// <summary>Setting: the app group container folder.</summary>
		public const string SETTING_GROUPCONTAINERPATH = "MacGroupContainerPath";
		/// <summary>Setting: the iCloud Drive folder.</summary>
		public const string SETTING_ICLOUDFOLDERPATH = "ICloudFolderPath";
		/// <summary>Manifest parameter: the help page about iCloud Drive.</summary>
		public const string MANIFEST_ICLOUDFOLDERHELPLINK = "ICloudFolderHelpLink";
		/// <summary>The settings file of the app group, in the container's preferences.</summary>
		public const string SETTINGSFILENAME = "group.com.galvira.banking.plist";

		/// <summary>
		/// The app group's settings file (a property list), or null when there is no group container.
		/// </summary>
		public static string SettingsPath
			{
			get
				{
				string sContainer = App.Singleton.Settings.GetValue(SETTING_GROUPCONTAINERPATH);
				return string.IsNullOrEmpty(sContainer) ? null : Path.Combine(sContainer, "Library", "Preferences", SETTINGSFILENAME);
				}
			}

		/// <summary>
		/// The iCloud Drive folder, or null when there is none.
		/// </summary>
		public static string ICloudFolderPath
			{
			get
				{
				string sPath = App.Singleton.Settings.GetValue(SETTING_ICLOUDFOLDERPATH);
				return string.IsNullOrEmpty(sPath) ? null : sPath;
				}
			}

		/// <summary>
		/// The help page about iCloud Drive (the manifest's), or null.
		/// </summary>
		public static string ICloudFolderHelpLink
			{
			get { return App.Singleton.Manifest.GetAppParameter(MANIFEST_ICLOUDFOLDERHELPLINK); }
			}

		/// <summary>
		/// Opens the help page about iCloud Drive.
		/// </summary>
		public static void OpenICloudFolderHelpLink()
			{
			App.Singleton.LaunchWebPage(ICloudFolderHelpLink);
			}
		}
	}
