using System;
using System.IO;
using System.Runtime.CompilerServices;
using AppKit;
using Galvira.AppBase;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BankingZV.Tests
{
	/// <summary>
	/// Runs the program's code on the stand-in's console host: a fresh host, the user's answers as console lines,
	/// and the app's data and settings in a temporary folder.
	/// </summary>
	public static class TestHost
	{
		/// <summary>Runs before any test, so that no test reaches the user's own data and settings.</summary>
		[ModuleInitializer]
		internal static void Initialize()
		{
			// The per-process folder keeps separate test runs apart. The variables are set before
			// App.Singleton is first used below, so the app's data and settings land under this
			// folder.
			string sRoot = Path.Combine(Path.GetTempPath(), "BankingZV.Tests." + Environment.ProcessId);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(sRoot, "data"));
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(sRoot, "config"));
			// Update checks stay off by default; UpdateServer switches them on only while it runs
			// and off again when disposed.
			App.Singleton.Settings.SetBoolValue(AppUpdate.SETTING_UPDATEDISABLECHECK, true);	// only UpdateTests check for updates (the README's update server may be running)
		}

		static int g_nFolder;

		/// <summary>A new empty folder for one test.</summary>
		public static string NewFolder()
		{
			// The counter is not synchronized; that holds only because the assembly attribute
			// turns off parallel tests. Folders are numbered t1, t2, ...
			string sFolder = Path.Combine(Path.GetTempPath(), "BankingZV.Tests." + Environment.ProcessId, "t" + (++g_nFolder));
			return Directory.CreateDirectory(sFolder).FullName;
		}

		/// <summary>Starts a fresh host on this thread that reads the given console lines; returns what the console prints.</summary>
		public static StringWriter Start(params string[] vsCommands)
		{
			NSApplication.ResetHost();
			var aOutput = new StringWriter();
			// The trailing newline ends the last command as a full line; with no commands the host
			// reads one empty line.
			NSApplication.ConsoleInput = new StringReader(string.Join("\n", vsCommands) + "\n");
			NSApplication.ConsoleOutput = aOutput;
			return aOutput;
		}
	}
}
