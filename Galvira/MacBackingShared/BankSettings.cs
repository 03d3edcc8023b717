/*
 * Exposes window-layout preferences as static properties that read and write named entries in the
 * application's shared settings store, falling back to built-in defaults when an entry is absent.
 */
using Galvira.AppBase;

namespace Galvira.MacBackingShared
{
	internal static class BankSettings
	{
		/// <summary>
		/// The store is fetched once here, so App.Singleton must already exist when any property is
		/// first used.
		/// </summary>
		static BankSettings()
		{
			g_aSettings = App.Singleton.Settings;
		}

		#region Internal functions

		internal static bool FullScreenMode
		{
			get
			{
				return g_aSettings.GetBoolValue("FullScreenMode", false);
			}
			set
			{
				g_aSettings.SetBoolValue("FullScreenMode", value);
			}
		}

		internal static int AccountVSplitPosition
		{
			get
			{
				return g_aSettings.GetIntValue("AccountVSplitPosition", 400);
			}
			set
			{
				g_aSettings.SetIntValue("AccountVSplitPosition", value);
			}
		}

		internal static int MainHSplitPosition
		{
			get
			{
				return g_aSettings.GetIntValue("MainHSplitPosition", 400);
			}
			set
			{
				g_aSettings.SetIntValue("MainHSplitPosition", value);
			}
		}
		#endregion

		#region Private members

		private static AppSettings g_aSettings;

		#endregion

	} // end class
} // end namespace
