// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Foundation
{
	/// <summary>A child process (System.Diagnostics.Process): its path, arguments and standard output pipe.</summary>
	public class NSTask : NSObject
	{
		Process m_aProcess;

		public NSTask() { }

		public virtual string LaunchPath { get; set; }
		public virtual string[] Arguments { get; set; } = new string[0];
		/// <summary>Where the output goes: an <see cref="NSPipe"/> (null: the program's own output).</summary>
		public virtual NSObject StandardOutput { get; set; }

		/// <summary>Starts the process; a path that can't be started throws, as on macOS. A macOS tool not on this machine
		/// is a host effect: printed as `run <path> <arguments>`, with empty output.</summary>
		public virtual void Launch()
		{
			if (LaunchPath != null && !File.Exists(LaunchPath)) {
				AppKit.ConsoleHost.WriteLine(string.Join(" ", new[] { "run", LaunchPath }.Concat(Arguments ?? new string[0])));
				return;
			}
			var aInfo = new ProcessStartInfo(LaunchPath ?? throw new InvalidOperationException("launch path not set"))
			{
				UseShellExecute = false,
				RedirectStandardOutput = StandardOutput is NSPipe,
			};
			foreach (string sArgument in Arguments ?? new string[0])
				aInfo.ArgumentList.Add(sArgument);
			m_aProcess = Process.Start(aInfo);
			if (StandardOutput is NSPipe aPipe)
				aPipe.ReadHandle.Source = m_aProcess.StandardOutput.BaseStream;
		}

		public virtual void WaitUntilExit() => m_aProcess?.WaitForExit();

		public static NSTask LaunchFromPath(string path, string[] arguments)
		{
			var aTask = new NSTask { LaunchPath = path, Arguments = arguments };
			aTask.Launch();
			return aTask;
		}
	}

	/// <summary>A one-way pipe; its read handle reads what the task wrote.</summary>
	public class NSPipe : NSObject
	{
		public NSPipe() { }
		public virtual NSFileHandle ReadHandle { get; } = new NSFileHandle();
	}

	/// <summary>A handle to read from (a pipe's end).</summary>
	public class NSFileHandle : NSObject
	{
		internal Stream Source { get; set; }

		/// <summary>Reads until the writer closes its end (nothing to read: empty data).</summary>
		public virtual NSData ReadDataToEndOfFile()
		{
			if (Source == null)
				return NSData.FromArray(new byte[0]);
			using var aMem = new MemoryStream();
			Source.CopyTo(aMem);
			return NSData.FromArray(aMem.ToArray());
		}
	}
}
