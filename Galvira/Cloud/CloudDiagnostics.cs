using System;
using System.IO;
using Galvira.AppBase;

namespace Galvira.Cloud
{
	/// <summary>An optional log of cloud operations (a setting), kept in a file in the app data folder.</summary>
	public static class CloudDiagnostics
	{
		private const string SETTING_ENABLED = "CloudDiagnostics_Enabled";
		private const string LOGFILENAME = "CloudDiagnostics.log";
		private static readonly object g_aLock = new object();

		/// <summary>Whether cloud operations are logged.</summary>
		public static bool Enabled
		{
			get { return App.Singleton?.Settings.GetValue(SETTING_ENABLED) == Boolean.TrueString; }
			set { App.Singleton?.Settings.SetValue(SETTING_ENABLED, value ? Boolean.TrueString : null); }
		}

		/// <summary>Path of the log file.</summary>
		public static string FileName
		{
			get
			{
				string sFolder = App.Singleton?.AppDataPath;
				if (String.IsNullOrEmpty(sFolder))
				{
					sFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BankingZV");
				}
				return Path.Combine(sFolder, LOGFILENAME);
			}
		}

		/// <summary>Appends a time-stamped line to the log when enabled.</summary>
		/// <param name="sMessage">What happened</param>
		public static void Log(string sMessage)
		{
			if (!Enabled)
			{
				return;
			}
			try
			{
				lock (g_aLock)
				{
					string sFileName = FileName;
					Directory.CreateDirectory(Path.GetDirectoryName(sFileName));
					File.AppendAllText(sFileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + sMessage + Environment.NewLine);
				}
			}
			catch (Exception)
			{
				// a log that cannot be written is no reason to fail the operation
			}
		}
	}
}
