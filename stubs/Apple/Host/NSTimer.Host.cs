// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): timers (a scheduled timer fires on the main thread when its time has come while the main queue runs) and NSThread's main-thread members.
using System;

namespace Foundation
{
	public partial class NSTimer
	{
		Action<NSTimer> m_fnHostBlock;
		bool m_fHostValid = true;

		internal bool HostScheduled;
		internal DateTime HostDue;
		internal TimeSpan HostInterval;
		internal bool HostRepeats;

		/// <summary>An unscheduled timer (NSRunLoop.AddTimer or Fire runs it).</summary>
		public NSTimer(NSDate date, TimeSpan when, Action<NSTimer> action, bool repeats)
		{
			m_fnHostBlock = action;
			HostInterval = when < TimeSpan.Zero ? TimeSpan.Zero : when;
			HostRepeats = repeats;
			HostDue = date == null ? DateTime.UtcNow + HostInterval : ((DateTime)date).ToUniversalTime();
		}

		NSTimer(double seconds, bool repeats, Action<NSTimer> block)
			: this(null, TimeSpan.FromSeconds(Math.Max(0, seconds)), block, repeats)
		{
		}

		// ---- Xamarin's factory methods ----

		public static NSTimer CreateTimer(double seconds, Action<NSTimer> block) => new NSTimer(seconds, false, block);
		public static NSTimer CreateTimer(TimeSpan when, Action<NSTimer> block) => new NSTimer(when.TotalSeconds, false, block);
		public static NSTimer CreateTimer(double interval, bool repeats, Action<NSTimer> block) => new NSTimer(interval, repeats, block);
		public static NSTimer CreateRepeatingTimer(double seconds, Action<NSTimer> block) => new NSTimer(seconds, true, block);
		public static NSTimer CreateRepeatingTimer(TimeSpan when, Action<NSTimer> block) => new NSTimer(when.TotalSeconds, true, block);

		public static NSTimer CreateScheduledTimer(double seconds, Action<NSTimer> block) => _Scheduled(new NSTimer(seconds, false, block));
		public static NSTimer CreateScheduledTimer(TimeSpan when, Action<NSTimer> block) => _Scheduled(new NSTimer(when.TotalSeconds, false, block));
		public static NSTimer CreateScheduledTimer(double interval, bool repeats, Action<NSTimer> block) => _Scheduled(new NSTimer(interval, repeats, block));
		public static NSTimer CreateRepeatingScheduledTimer(double seconds, Action<NSTimer> block) => _Scheduled(new NSTimer(seconds, true, block));
		public static NSTimer CreateRepeatingScheduledTimer(TimeSpan when, Action<NSTimer> block) => _Scheduled(new NSTimer(when.TotalSeconds, true, block));

		static NSTimer _Scheduled(NSTimer aTimer)
		{
			MainQueue.Schedule(aTimer);
			return aTimer;
		}

		// ---- state ----

		/// <summary>False after Invalidate (or after a one-shot timer fired).</summary>
		public virtual bool IsValid => m_fHostValid;

		/// <summary>The time between firings of a repeating timer, in seconds.</summary>
		public virtual double TimeInterval => HostInterval.TotalSeconds;

		/// <summary>When the timer fires next.</summary>
		public virtual NSDate FireDate
		{
			get => (NSDate)DateTime.SpecifyKind(HostDue, DateTimeKind.Utc);
			set => HostDue = value == null ? DateTime.UtcNow : ((DateTime)value).ToUniversalTime();
		}

		/// <summary>How late the timer may fire (kept, not used).</summary>
		public virtual double Tolerance { get; set; }

		/// <summary>Stops the timer: it never fires again.</summary>
		public virtual void Invalidate()
		{
			m_fHostValid = false;
			MainQueue.Unschedule(this);
		}

		/// <summary>Fires the timer now (a one-shot timer is then invalid).</summary>
		public virtual void Fire()
		{
			if (!m_fHostValid) {
				return;
			}
			if (!HostRepeats) {
				Invalidate();
			}
			m_fnHostBlock?.Invoke(this);
		}

		/// <summary>The main queue fires a due timer.</summary>
		internal void HostFire()
		{
			if (!m_fHostValid) {
				return;
			}
			if (!HostRepeats) {
				m_fHostValid = false;
			}
			m_fnHostBlock?.Invoke(this);
		}

		/// <summary>NSRunLoop.AddTimer's host: the timer is scheduled on the main queue.</summary>
		internal void HostSchedule()
		{
			if (m_fHostValid) {
				MainQueue.Schedule(this);
			}
		}
	}

	public partial class NSThread
	{
		readonly System.Threading.Thread m_aHostThread = System.Threading.Thread.CurrentThread;
		static NSThread s_aHostMain;

		/// <summary>True when the calling thread is the main thread.</summary>
		public static bool IsMain => MainQueue.IsMainThread;

		/// <summary>True when this thread is the main thread.</summary>
		public virtual bool IsMainThread
		{
			get {
				System.Threading.Thread aMain = MainQueue.MainThread;
				return aMain == null ? m_aHostThread == System.Threading.Thread.CurrentThread : aMain == m_aHostThread;
			}
		}

		/// <summary>The main thread's object.</summary>
		public static NSThread MainThread
		{
			get {
				if (MainQueue.IsMainThread) {
					return Current;
				}
				return s_aHostMain ??= new NSThread();
			}
		}
	}
}
