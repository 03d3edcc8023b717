// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): open and save panels answered by the console's `choose /path` (1) or `cancel` (0).
using System;
using Foundation;

namespace AppKit
{
	public partial class NSSavePanel
	{
		ConsoleSession m_aHostSession;

		/// <summary>Shows the panel and runs the console until `choose /path` (Url set, returns 1) or `cancel` (returns 0).</summary>
		public virtual nint RunModal()
		{
			var aSession = new ConsoleSession { Kind = ConsoleSessionKind.Panel, Window = this, Panel = this };
			m_aHostSession = aSession;
			try
			{
				HostShow(true);
				ConsoleHost.WriteLine($"{(this is NSOpenPanel ? "open" : "save")} panel open (choose /path | cancel)");
				return ConsoleHost.Run(aSession);
			}
			finally
			{
				m_aHostSession = null;
				OrderOut(this);
			}
		}

		/// <summary>Shows the panel as a sheet of the window; the handler gets 1 after `choose /path`, 0 after `cancel`.</summary>
		public virtual void BeginSheet(NSWindow window, Action<nint> onComplete)
		{
			if (window == null) {
				nint nResult = RunModal();
				onComplete?.Invoke(nResult);
				return;
			}
			window.HostAttachSheet(this, onComplete);
			ConsoleHost.WriteLine($"{(this is NSOpenPanel ? "open" : "save")} panel open (choose /path | cancel)");
		}

		/// <summary>The console's answer: a path (chosen, 1) or null (cancelled, 0).</summary>
		internal void HostAnswer(string sPath)
		{
			if (sPath != null) {
				HostSetChosenPath(sPath);
			}
			nint nCode = sPath != null ? 1 : 0;
			if (m_aHostSession != null && !m_aHostSession.Stopped) {
				m_aHostSession.Stop(nCode);
				return;
			}
			SheetParent?.HostEndSheet(this, nCode);
		}
	}
}
