// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the console host: the command loop, nested modal sessions, output.
using System;
using System.Collections.Generic;
using System.IO;
using Foundation;

namespace AppKit
{
	/// <summary>What a console loop is waiting for.</summary>
	internal enum ConsoleSessionKind { Main, Window, Alert, Panel, Menu }

	/// <summary>One running loop: Main's, a modal window's, an alert's or a panel's.</summary>
	internal sealed class ConsoleSession
	{
		public ConsoleSessionKind Kind;
		public NSWindow Window;
		public NSAlert Alert;
		public NSSavePanel Panel;
		public NSMenu Menu;            // a menu open for a choice (PopUpMenu): the menu, the one shown now, the view
		public NSMenu CurrentMenu;
		public NSView MenuView;
		public NSMenuItem ChosenItem;
		public bool Stopped;
		public nint Result;

		/// <summary>The answer when input ends or the user quits: abort, the alert's last button, or cancel.</summary>
		public nint EndResult
		{
			get {
				switch (Kind)
				{
					case ConsoleSessionKind.Window: return -1001;   // NSModalResponse.Abort
					case ConsoleSessionKind.Alert: return 1000 + Math.Max(0, ConsoleHost.AlertButtonCount(Alert) - 1);
					case ConsoleSessionKind.Panel: return 0;
					default: return 0;
				}
			}
		}

		public void Stop(nint nResult)
		{
			if (Stopped) {
				return;
			}
			Stopped = true;
			Result = nResult;
			MainQueue.Wake();
		}
	}

	/// <summary>
	/// The console: reads commands (one per line) from NSApplication.ConsoleInput and writes to
	/// NSApplication.ConsoleOutput; Main and each modal loop run the same command loop, nested.
	/// </summary>
	internal static partial class ConsoleHost
	{
		static readonly List<ConsoleSession> s_vSessions = new List<ConsoleSession>();
		static ConsoleLineSource s_aSource;
		static TextReader s_aQuitReader;   // `quit` or Terminate ends every loop reading this input

		// ---- output ----

		public static TextWriter Out => NSApplication.ConsoleOutput ?? Console.Out;

		/// <summary>Writes one line to the console output.</summary>
		public static void WriteLine(string sLine)
		{
			TextWriter aOut = Out;
			lock (aOut)
			{
				aOut.WriteLine(sLine);
				aOut.Flush();
			}
		}

		/// <summary>Prints "? reason" (an unknown command, view, item…).</summary>
		public static void Complain(string sReason) => WriteLine("? " + sReason);

		// ---- input ----

		static TextReader _Reader() => NSApplication.ConsoleInput ?? Console.In;

		static ConsoleLineSource _Source()
		{
			TextReader aReader = _Reader();
			if (s_aSource == null || !ReferenceEquals(s_aSource.Reader, aReader)) {
				s_aSource = new ConsoleLineSource(aReader);
			}
			return s_aSource;
		}

		/// <summary>True when the input has ended (every loop then ends at once).</summary>
		static bool _InputEnded()
		{
			ConsoleLineSource aSource = _Source();
			lock (MainQueue.Gate)
			{
				return aSource.Ended;
			}
		}

		// ---- sessions ----

		public static IReadOnlyList<ConsoleSession> Sessions => s_vSessions;

		/// <summary>The innermost running session, null when none runs.</summary>
		public static ConsoleSession TopSession => s_vSessions.Count > 0 ? s_vSessions[s_vSessions.Count - 1] : null;

		/// <summary>The innermost modal session (window, alert or panel).</summary>
		public static ConsoleSession TopModalSession
		{
			get {
				for (int i = s_vSessions.Count - 1; i >= 0; i--) {
					if (s_vSessions[i].Kind != ConsoleSessionKind.Main && s_vSessions[i].Kind != ConsoleSessionKind.Menu) {
						return s_vSessions[i];
					}
				}
				return null;
			}
		}

		/// <summary>True while Main's loop runs.</summary>
		public static bool MainRunning => s_vSessions.Exists(s => s.Kind == ConsoleSessionKind.Main);

		/// <summary>Stops every loop (quit, Terminate).</summary>
		public static void QuitAll()
		{
			s_aQuitReader = _Reader();
			foreach (ConsoleSession aSession in s_vSessions) {
				aSession.Stop(aSession.EndResult);
			}
		}

		/// <summary>Forgets the sessions, the quit flag and the input (NSApplication.ResetHost).</summary>
		public static void Reset()
		{
			foreach (ConsoleSession aSession in s_vSessions.ToArray()) {
				aSession.Stop(aSession.EndResult);
			}
			s_vSessions.Clear();
			s_aQuitReader = null;
			s_aSource = null;
		}

		/// <summary>Clears the quit flag (a new Main starts).</summary>
		public static void ClearQuit() { s_aQuitReader = null; }

		/// <summary>True after `quit` (or Terminate) while the same input is read: every loop ends at once.</summary>
		static bool _Quitting() => s_aQuitReader != null && ReferenceEquals(s_aQuitReader, _Reader());

		/// <summary>Runs the command loop for the session until it is stopped, the user quits or input ends; returns its result.</summary>
		public static nint Run(ConsoleSession aSession)
		{
			MainQueue.ClaimMainThread(false);
			s_vSessions.Add(aSession);
			try
			{
				while (!aSession.Stopped)
				{
					if (_Quitting() || _InputEnded()) {
						aSession.Stop(aSession.EndResult);
						break;
					}
					NSApplication.HostLayoutPass();
					ConsoleLineSource aSource = _Source();
					string sLine = MainQueue.RunUntilLine(aSource, () => aSession.Stopped || _Quitting());
					if (aSession.Stopped) {
						break;
					}
					if (sLine == null) {
						continue;   // input ended or quit: handled at the top
					}
					Execute(sLine);
				}
			}
			finally
			{
				s_vSessions.Remove(aSession);
			}
			return aSession.Result;
		}

		/// <summary>Runs one command line.</summary>
		public static void Execute(string sLine)
		{
			if (sLine == null) {
				return;
			}
			string sTrim = sLine.Trim();
			if (sTrim.Length == 0 || sTrim.StartsWith("//", StringComparison.Ordinal)) {
				return;
			}
			int nSpace = sTrim.IndexOf(' ');
			string sCommand = (nSpace < 0 ? sTrim : sTrim.Substring(0, nSpace)).ToLowerInvariant();
			string sRest = nSpace < 0 ? string.Empty : sTrim.Substring(nSpace + 1).Trim();
			try
			{
				SendUserEvent(sCommand);
				switch (sCommand)
				{
					case "show": Show(); break;
					case "menus": Menus(); break;
					case "menu": MenuPath(sRest); break;
					case "click": Click(sRest); break;
					case "type": TypeText(sRest); break;
					case "select": Select(sRest, false); break;
					case "open": Select(sRest, true); break;
					case "rightclick": RightClick(sRest); break;
					case "pick": Pick(sRest); break;
					case "key": Key(sRest); break;
					case "choose": Choose(sRest); break;
					case "cancel": Cancel(); break;
					case "close": CloseFront(); break;
					case "touch": Touch(sRest); break;
					case "wait": Wait(sRest); break;
					case "quit": QuitAll(); break;
					default: Complain("unknown command: " + sCommand); break;
				}
			}
			catch (Exception ex)
			{
				// the program's own exception while it handled the command: say so and go on, as a run loop would log it
				WriteLine("! " + ex.GetType().Name + ": " + ex.Message);
				Console.Error.WriteLine(ex);
			}
			NSApplication.HostLayoutPass();
		}

		static void Wait(string sRest)
		{
			double dSeconds = 0.2;
			if (sRest.Length > 0 && !double.TryParse(sRest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dSeconds)) {
				Complain("not a number of seconds: " + sRest);
				return;
			}
			MainQueue.RunFor(TimeSpan.FromSeconds(Math.Max(0, dSeconds)));
		}

		static void Touch(string sRest)
		{
			switch (sRest.Trim().ToLowerInvariant())
			{
				case "ok": NSApplication.ConsoleTouchAnswer = true; break;
				case "fail": NSApplication.ConsoleTouchAnswer = false; break;
				default: Complain("touch ok|fail"); return;
			}
			NSApplication.RaiseConsoleTouch();
		}

		// ---- argument helpers ----

		/// <summary>Removes one pair of surrounding double quotes.</summary>
		public static string Unquote(string s)
		{
			s = s?.Trim() ?? string.Empty;
			if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') {
				return s.Substring(1, s.Length - 2);
			}
			return s;
		}

		/// <summary>Splits "X rest": X is a quoted text, #n, or one word.</summary>
		public static void SplitFirst(string s, out string sFirst, out string sRest)
		{
			s = s.Trim();
			if (s.StartsWith("\"", StringComparison.Ordinal)) {
				int nEnd = s.IndexOf('"', 1);
				if (nEnd > 0) {
					sFirst = s.Substring(1, nEnd - 1);
					sRest = s.Substring(nEnd + 1).TrimStart();
					return;
				}
			}
			int nSpace = s.IndexOf(' ');
			sFirst = nSpace < 0 ? s : s.Substring(0, nSpace);
			sRest = nSpace < 0 ? string.Empty : s.Substring(nSpace + 1);
		}

		/// <summary>Splits "X last": the last word off.</summary>
		public static void SplitLast(string s, out string sHead, out string sLast)
		{
			s = s.Trim();
			int nSpace = s.LastIndexOf(' ');
			sHead = nSpace < 0 ? string.Empty : Unquote(s.Substring(0, nSpace));
			sLast = nSpace < 0 ? s : s.Substring(nSpace + 1);
		}
	}
}
