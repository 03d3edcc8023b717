using System;
using AppKit;
using CoreGraphics;

namespace Galvira.MacBackingShared
{
	/// <summary>
	/// The bar at the bottom of the banking window that shows the state of an online exchange (hidden while there is none),
	/// with a button that opens the online traces.
	/// </summary>
	public class OnlineHiddenDocketViewController : NSViewController
	{
		/// <summary>Height of the bar.</summary>
		public const float BARHEIGHT = 32;

		private bool m_fVisible;
		private NSTextField m_aText;
		private NSButton m_aTracesButton;

		/// <summary>The bar was shown or hidden.</summary>
		public event EventHandler VisibleChanged;

		/// <summary>The user asked for the online traces.</summary>
		public event EventHandler ShowTraces;

		public override void LoadView()
		{
			var aView = new NSView(new CGRect(0, 0, 400, BARHEIGHT));
			// Stretches with the window width and keeps to the bottom through a flexible top
			// margin.
			aView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxYMargin;
			// Applies a visibility that was set before the view was loaded.
			aView.Hidden = ! m_fVisible;

			m_aText = NSTextField.CreateLabel(string.Empty);
			m_aText.Frame = new CGRect(8, 6, 280, 20);
			m_aText.AutoresizingMask = NSViewResizingMask.WidthSizable;
			aView.AddSubview(m_aText);

			m_aTracesButton = NSButton.CreateButton(Txt.Get("OnlineHiddenDocketViewController_Traces"), () => ShowTraces?.Invoke(this, EventArgs.Empty));
			m_aTracesButton.Frame = new CGRect(296, 4, 96, 24);
			// The button keeps its distance from the right edge as the bar widens, while the label
			// takes the extra width.
			m_aTracesButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
			aView.AddSubview(m_aTracesButton);

			View = aView;
		}

		/// <summary>True while the bar is shown.</summary>
		public bool Visible
		{
			get { return m_fVisible; }
			set
			{
				// An unchanged value returns early, so VisibleChanged fires only on a real change.
				if (m_fVisible == value)
				{
					return;
				}
				m_fVisible = value;
				View.Hidden = ! value;
				VisibleChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>The text of the bar (the state of the exchange).</summary>
		public string Text
		{
			// Writes are ignored while View is null, and a null text is shown as empty.
			get { return View == null ? null : m_aText.StringValue; }
			set
			{
				if (View != null)
				{
					m_aText.StringValue = value ?? string.Empty;
				}
			}
		}

		/// <summary>Shows the bar with a text.</summary>
		public void Show(string sText)
		{
			// Text is set first, so the bar already holds the new text when VisibleChanged fires.
			Text = sText;
			Visible = true;
		}

		/// <summary>Hides the bar.</summary>
		public void Hide()
		{
			Visible = false;
		}
	}
}
