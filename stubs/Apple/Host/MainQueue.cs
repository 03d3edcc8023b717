// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the main thread's one queue (posted work, timers, console lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Foundation
{
	/// <summary>
	/// The main thread's run loop: work posted by InvokeOnMainThread, BeginInvokeOnMainThread, the
	/// SynchronizationContext and scheduled NSTimers; the console's lines arrive through it too, so
	/// the main thread sleeps in one place and wakes for whichever comes first.
	/// </summary>
	internal static class MainQueue
	{
		static readonly object s_aGate = new object();
		static readonly Queue<Action> s_vWork = new Queue<Action>();
		static readonly List<NSTimer> s_vTimers = new List<NSTimer>();
		static Thread s_aMainThread;
		static SynchronizationContext s_aPreviousContext;
		static int s_nDepth;     // how many loops (Main, modal loops, waits) the main thread is running

		/// <summary>True on the main thread, and on any thread while no thread is the main one yet.</summary>
		public static bool IsMainThread
		{
			get { var t = s_aMainThread; return t == null || t == Thread.CurrentThread; }
		}

		/// <summary>The main thread (null until Main, Init or a modal loop has run).</summary>
		public static Thread MainThread => s_aMainThread;

		/// <summary>Makes the calling thread the main thread: always when fForce, else only when there is none or the main thread runs no loop.</summary>
		public static void ClaimMainThread(bool fForce)
		{
			Thread aCurrent = Thread.CurrentThread;
			lock (s_aGate)
			{
				if (s_aMainThread == aCurrent) {
					_InstallContext();
					return;
				}
				if (!fForce && s_aMainThread != null && s_aMainThread.IsAlive && s_nDepth > 0) {
					return;
				}
				s_aMainThread = aCurrent;
				s_nDepth = 0;
			}
			_InstallContext();
		}

		static void _InstallContext()
		{
			if (SynchronizationContext.Current is MainThreadSynchronizationContext) {
				return;
			}
			s_aPreviousContext = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
		}

		/// <summary>Forgets the main thread, the queued work and the timers (tests call this through NSApplication.ResetHost).</summary>
		public static void Reset()
		{
			lock (s_aGate)
			{
				s_vWork.Clear();
				foreach (NSTimer aTimer in s_vTimers) {
					aTimer.HostScheduled = false;
				}
				s_vTimers.Clear();
				if (s_aMainThread == Thread.CurrentThread && SynchronizationContext.Current is MainThreadSynchronizationContext) {
					SynchronizationContext.SetSynchronizationContext(s_aPreviousContext);
				}
				s_aPreviousContext = null;
				s_aMainThread = null;
				s_nDepth = 0;
			}
		}

		/// <summary>Queues work for the main thread.</summary>
		public static void Post(Action aAction)
		{
			if (aAction == null) {
				return;
			}
			lock (s_aGate)
			{
				s_vWork.Enqueue(aAction);
				Monitor.PulseAll(s_aGate);
			}
		}

		/// <summary>Runs the work on the main thread and waits for it: at once on the main thread (or when there is none yet).</summary>
		public static void Send(Action aAction)
		{
			if (aAction == null) {
				return;
			}
			if (IsMainThread) {
				aAction();
				return;
			}
			ExceptionDispatchInfo aError = null;
			int nTaken = 0;
			using (var aDone = new ManualResetEventSlim(false))
			{
				Post(() => {
					if (Interlocked.Exchange(ref nTaken, 1) != 0) {
						return;
					}
					try {
						aAction();
					}
					catch (Exception ex) {
						aError = ExceptionDispatchInfo.Capture(ex);
					}
					finally {
						aDone.Set();
					}
				});
				// if the main thread goes away (a test ended or reset the host), run the work here rather than hang
				while (!aDone.Wait(200)) {
					Thread aMain = s_aMainThread;
					if ((aMain == null || !aMain.IsAlive) && Interlocked.Exchange(ref nTaken, 1) == 0) {
						aAction();
						return;
					}
				}
			}
			aError?.Throw();
		}

		/// <summary>Adds a timer to the scheduled ones.</summary>
		public static void Schedule(NSTimer aTimer)
		{
			lock (s_aGate)
			{
				if (!s_vTimers.Contains(aTimer)) {
					s_vTimers.Add(aTimer);
				}
				aTimer.HostScheduled = true;
				Monitor.PulseAll(s_aGate);
			}
		}

		/// <summary>Removes a timer from the scheduled ones.</summary>
		public static void Unschedule(NSTimer aTimer)
		{
			lock (s_aGate)
			{
				s_vTimers.Remove(aTimer);
				aTimer.HostScheduled = false;
			}
		}

		/// <summary>Marks the start and end of a loop on the main thread.</summary>
		public static void EnterLoop() { Interlocked.Increment(ref s_nDepth); }
		public static void LeaveLoop() { Interlocked.Decrement(ref s_nDepth); }

		/// <summary>Runs all posted work and due timers once (work posted meanwhile runs too). Returns true when anything ran.</summary>
		public static bool RunPending()
		{
			bool fRan = false;
			int nGuard = 0;
			var vFired = new HashSet<NSTimer>();   // a repeating timer fires at most once per call
			while (nGuard++ < 10000)
			{
				Action aNext = null;
				NSTimer aDue = null;
				lock (s_aGate)
				{
					if (s_vWork.Count > 0) {
						aNext = s_vWork.Dequeue();
					}
					else {
						aDue = _TakeDueTimer(DateTime.UtcNow, vFired);
					}
				}
				if (aNext != null) {
					aNext();
				}
				else if (aDue != null) {
					aDue.HostFire();
				}
				else {
					break;
				}
				fRan = true;
			}
			return fRan;
		}

		static NSTimer _TakeDueTimer(DateTime dtNow, HashSet<NSTimer> vFired)
		{
			foreach (NSTimer aTimer in s_vTimers)
			{
				if (aTimer.HostDue <= dtNow && vFired.Add(aTimer)) {
					if (aTimer.HostRepeats) {
						DateTime dtNext = aTimer.HostDue + aTimer.HostInterval;
						aTimer.HostDue = dtNext > dtNow ? dtNext : dtNow + aTimer.HostInterval;
					}
					else {
						s_vTimers.Remove(aTimer);
						aTimer.HostScheduled = false;
					}
					return aTimer;
				}
			}
			return null;
		}

		static TimeSpan _UntilNextTimer(DateTime dtNow)
		{
			TimeSpan tsNext = TimeSpan.MaxValue;
			foreach (NSTimer aTimer in s_vTimers)
			{
				TimeSpan ts = aTimer.HostDue - dtNow;
				if (ts < tsNext) {
					tsNext = ts;
				}
			}
			return tsNext < TimeSpan.Zero ? TimeSpan.Zero : tsNext;
		}

		/// <summary>Runs posted work and timers for the given time.</summary>
		public static void RunFor(TimeSpan tsDuration)
		{
			DateTime dtEnd = DateTime.UtcNow + tsDuration;
			EnterLoop();
			try
			{
				while (true)
				{
					RunPending();
					lock (s_aGate)
					{
						DateTime dtNow = DateTime.UtcNow;
						if (dtNow >= dtEnd) {
							break;
						}
						if (s_vWork.Count > 0) {
							continue;
						}
						TimeSpan tsWait = dtEnd - dtNow;
						TimeSpan tsTimer = _UntilNextTimer(dtNow);
						if (tsTimer < tsWait) {
							tsWait = tsTimer;
						}
						if (tsWait > TimeSpan.Zero) {
							Monitor.Wait(s_aGate, tsWait);
						}
					}
				}
				RunPending();
			}
			finally
			{
				LeaveLoop();
			}
		}

		/// <summary>
		/// Runs posted work and timers until the line source has a line (returned) or has ended (null).
		/// </summary>
		public static string RunUntilLine(ConsoleLineSource aSource, Func<bool> fnStop)
		{
			EnterLoop();
			try
			{
				while (true)
				{
					RunPending();
					if (fnStop != null && fnStop()) {
						return null;
					}
					lock (s_aGate)
					{
						if (s_vWork.Count > 0) {
							continue;
						}
						if (aSource.TryTake(out string sLine, out bool fEnded)) {
							return sLine;
						}
						if (fEnded) {
							return null;
						}
						TimeSpan tsTimer = _UntilNextTimer(DateTime.UtcNow);
						if (tsTimer == TimeSpan.Zero) {
							continue;
						}
						if (tsTimer == TimeSpan.MaxValue) {
							Monitor.Wait(s_aGate);
						}
						else {
							Monitor.Wait(s_aGate, tsTimer > TimeSpan.FromDays(1) ? TimeSpan.FromDays(1) : tsTimer);
						}
					}
				}
			}
			finally
			{
				LeaveLoop();
			}
		}

		/// <summary>Wakes the main thread (a loop was stopped).</summary>
		public static void Wake()
		{
			lock (s_aGate)
			{
				Monitor.PulseAll(s_aGate);
			}
		}

		/// <summary>The lock that the line reader takes to hand a line over (and wake the main thread).</summary>
		internal static object Gate => s_aGate;
	}

	/// <summary>
	/// Reads one TextReader's lines on a background thread and hands them to the main thread's queue,
	/// so posted work and timers run while the console waits for the user.
	/// </summary>
	internal sealed class ConsoleLineSource
	{
		readonly Queue<string> m_vLines = new Queue<string>();
		bool m_fEnded;
		public TextReader Reader { get; }

		public ConsoleLineSource(TextReader aReader)
		{
			Reader = aReader;
			var aThread = new Thread(_Read) { IsBackground = true, Name = "console input" };
			aThread.Start();
		}

		void _Read()
		{
			while (true)
			{
				string sLine;
				try {
					sLine = Reader.ReadLine();
				}
				catch (Exception) {
					sLine = null;
				}
				lock (MainQueue.Gate)
				{
					if (sLine == null) {
						m_fEnded = true;
					}
					else {
						m_vLines.Enqueue(sLine);
					}
					Monitor.PulseAll(MainQueue.Gate);
				}
				if (sLine == null) {
					return;
				}
			}
		}

		/// <summary>True when the reader has ended and every line was taken; call with MainQueue.Gate held.</summary>
		public bool Ended => m_fEnded && m_vLines.Count == 0;

		/// <summary>Takes the next line; call with MainQueue.Gate held.</summary>
		public bool TryTake(out string sLine, out bool fEnded)
		{
			fEnded = false;
			if (m_vLines.Count > 0) {
				sLine = m_vLines.Dequeue();
				return true;
			}
			sLine = null;
			fEnded = m_fEnded;
			return false;
		}
	}

	/// <summary>The SynchronizationContext of the main thread: await continuations go to the main queue.</summary>
	internal sealed class MainThreadSynchronizationContext : SynchronizationContext
	{
		public override void Post(SendOrPostCallback d, object state) => MainQueue.Post(() => d(state));
		public override void Send(SendOrPostCallback d, object state) => MainQueue.Send(() => d(state));
		public override SynchronizationContext CreateCopy() => this;
	}

	public partial class NSObject
	{
		/// <summary>Runs the action on the main thread and waits for it (at once when called on the main thread).</summary>
		public void InvokeOnMainThread(Action action) => MainQueue.Send(action);

		/// <summary>Queues the action for the main thread and returns.</summary>
		public void BeginInvokeOnMainThread(Action action) => MainQueue.Post(action);
	}
}
