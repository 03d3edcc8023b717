// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the console as the biometric sensor's prompt (for the LocalAuthentication stand-in).
using System;
using System.Threading;
using Foundation;

namespace AppKit
{
	public partial class NSApplication
	{
		/// <summary>True on the main thread (and while there is none yet).</summary>
		internal static bool HostIsMainThread => MainQueue.IsMainThread;

		/// <summary>Queues work for the main thread.</summary>
		internal static void HostPostToMainThread(Action aAction) => MainQueue.Post(aAction);

		/// <summary>Takes (and clears) an answer the console or a test has already given: true `touch ok`, false `touch fail`, null none.</summary>
		internal static bool? HostTakeTouchAnswer()
		{
			lock (MainQueue.Gate)
			{
				bool? fAnswer = ConsoleTouchAnswer;
				ConsoleTouchAnswer = null;
				return fAnswer;
			}
		}

		/// <summary>
		/// The biometric prompt, on the main thread: prints it, then reads console commands (each runs as usual) until
		/// `touch ok` (true), `touch fail` (false) or `cancel` (null, fUserCancel); quit or the end of input give null.
		/// </summary>
		internal static bool? HostAskTouch(string sReason, out bool fUserCancel)
		{
			return ConsoleHost.RunTouchPrompt(sReason, out fUserCancel);
		}

		/// <summary>Runs the main thread's queue until fnDone holds, then once more.</summary>
		internal static void HostRunMainQueueUntil(Func<bool> fnDone)
		{
			MainQueue.EnterLoop();
			try
			{
				while (!fnDone())
				{
					if (!MainQueue.RunPending()) {
						Thread.Sleep(5);
					}
				}
				MainQueue.RunPending();
			}
			finally
			{
				MainQueue.LeaveLoop();
			}
		}

		/// <summary>An exception of the program's code that ran on a stand-in's thread: said on the console, as a run loop would log it.</summary>
		internal static void HostReportException(Exception ex)
		{
			ConsoleHost.WriteLine("! " + ex.GetType().Name + ": " + ex.Message);
			Console.Error.WriteLine(ex);
		}
	}

	internal static partial class ConsoleHost
	{
		/// <summary>The nested loop of a biometric prompt (see NSApplication.HostAskTouch).</summary>
		public static bool? RunTouchPrompt(string sReason, out bool fUserCancel)
		{
			MainQueue.ClaimMainThread(false);
			string sPrompt = "touch-prompt " + sReason + " (touch ok|fail, cancel)";
			WriteLine(sPrompt);
			fUserCancel = false;
			while (true)
			{
				bool? fAnswer = NSApplication.HostTakeTouchAnswer();
				if (fAnswer.HasValue) {
					return fAnswer;
				}
				if (_Quitting() || _InputEnded()) {
					return null;
				}
				NSApplication.HostLayoutPass();
				string sLine = MainQueue.RunUntilLine(_Source(), () => NSApplication.ConsoleTouchAnswer.HasValue || _Quitting());
				if (sLine == null) {
					continue;
				}
				string sTrim = sLine.Trim();
				int nSpace = sTrim.IndexOf(' ');
				string sCommand = (nSpace < 0 ? sTrim : sTrim.Substring(0, nSpace)).ToLowerInvariant();
				if (sCommand == "cancel") {
					fUserCancel = true;
					return null;
				}
				if (sCommand == "show") {
					WriteLine(sPrompt);
				}
				Execute(sLine);
			}
		}
	}
}
