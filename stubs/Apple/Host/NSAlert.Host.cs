// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): an alert's modal loop and sheet; a button click answers 1000 + its index.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public partial class NSAlert
	{
		static readonly Dictionary<NSWindow, NSAlert> s_vHostAlerts = new Dictionary<NSWindow, NSAlert>();

		readonly List<(NSButton Button, EventHandler Handler)> m_vHostHooks = new List<(NSButton, EventHandler)>();
		ConsoleSession m_aHostSession;

		/// <summary>The alert shown in the window, null when the window is not a running alert's.</summary>
		internal static NSAlert HostAlertOf(NSWindow aWindow)
		{
			if (aWindow == null) {
				return null;
			}
			return s_vHostAlerts.TryGetValue(aWindow, out NSAlert aAlert) ? aAlert : null;
		}

		internal static void HostReset()
		{
			foreach (NSAlert aAlert in new List<NSAlert>(s_vHostAlerts.Values)) {
				aAlert._HostUnhook();
			}
			s_vHostAlerts.Clear();
		}

		/// <summary>Shows the alert and runs the console until one of its buttons is clicked: 1000 + the button's index.</summary>
		public virtual nint RunModal()
		{
			_HostHook();
			var aSession = new ConsoleSession { Kind = ConsoleSessionKind.Alert, Window = Window, Alert = this };
			m_aHostSession = aSession;
			try
			{
				Window.HostShow(true);
				return ConsoleHost.Run(aSession);
			}
			finally
			{
				m_aHostSession = null;
				_HostUnhook();
				Window.OrderOut(this);
			}
		}

		/// <summary>Shows the alert as a sheet of the window (no answer is passed on).</summary>
		public virtual void BeginSheet(NSWindow window) => BeginSheetForResponse(window, null);

		/// <summary>Shows the alert as a sheet of the window; onEnded runs when a button ends it.</summary>
		public virtual void BeginSheet(NSWindow window, Action onEnded) => BeginSheetForResponse(window, onEnded == null ? (Action<nint>)null : _ => onEnded());

		/// <summary>Shows the alert as a sheet of the window; a click on a button ends it and calls back with 1000 + its index.</summary>
		public virtual void BeginSheetForResponse(NSWindow window, Action<nint> onEnded)
		{
			if (window == null) {
				nint nResult = RunModal();
				onEnded?.Invoke(nResult);
				return;
			}
			_HostHook();
			window.HostAttachSheet(Window, nCode => {
				_HostUnhook();
				onEnded?.Invoke(nCode);
			});
		}

		/// <summary>An alert with no button gets "OK"; each button's click answers the alert.</summary>
		void _HostHook()
		{
			_HostUnhook();
			if (Buttons == null || Buttons.Length == 0) {
				AddButton("OK");
			}
			NSButton[] vButtons = Buttons;
			for (int i = 0; i < vButtons.Length; i++) {
				int nIndex = i;
				EventHandler aHandler = (s, e) => _HostButtonClicked(nIndex);
				vButtons[i].Activated += aHandler;
				m_vHostHooks.Add((vButtons[i], aHandler));
			}
			s_vHostAlerts[Window] = this;
		}

		void _HostUnhook()
		{
			foreach (var aHook in m_vHostHooks) {
				aHook.Button.Activated -= aHook.Handler;
			}
			m_vHostHooks.Clear();
			s_vHostAlerts.Remove(Window);
		}

		void _HostButtonClicked(int nIndex)
		{
			nint nCode = 1000 + nIndex;
			if (m_aHostSession != null && !m_aHostSession.Stopped) {
				m_aHostSession.Stop(nCode);
				return;
			}
			Window.SheetParent?.HostEndSheet(Window, nCode);
		}
	}

	internal static partial class ConsoleHost
	{
		/// <summary>The number of buttons the alert has (for the answer when input ends: its last button).</summary>
		public static int AlertButtonCount(NSAlert aAlert) => aAlert?.Buttons?.Length ?? 0;
	}
}
