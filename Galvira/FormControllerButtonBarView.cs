using System;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;

namespace Galvira
	{
	/// <summary>
	/// The button bar below a form (<see cref="Galvira.Forms.FormController"/>): Print on the left;
	/// Cancel and OK, Done, or Edit and Done on the right, as the form's mode asks (<see cref="SetView"/>).
	/// </summary>
	public class FormControllerButtonBarView : NSView
		{
		/// <summary>
		/// The sets of buttons the bar can show.
		/// </summary>
		public enum ViewMode
			{
			/// <summary>Cancel and OK.</summary>
			CancelOK,
			/// <summary>Done only.</summary>
			Done,
			/// <summary>Edit and Done.</summary>
			Edit,
			/// <summary>No buttons.</summary>
			None,
			}

		/// <summary>
		/// The height of the bar.
		/// </summary>
		public const int BARHEIGHT = 48;

		private const int HMARGIN = 20;
		private const int SPACING = 12;
		private const int BUTTONHEIGHT = 28;
		private const int MINBUTTONWIDTH = 90;

		private readonly NSButton m_aOkButton;
		private readonly NSButton m_aCancelButton;
		private readonly NSButton m_aDoneButton;
		private readonly NSButton m_aEditButton;
		private readonly NSButton m_aPrintButton;
		private ViewMode m_nViewMode = ViewMode.None;
		private bool m_fPrintEnabled;

		/// <summary>Raised when the user presses Cancel.</summary>
		public event EventHandler CancelButtonPressed;
		/// <summary>Raised when the user presses OK.</summary>
		public event EventHandler OkButtonPressed;
		/// <summary>Raised when the user presses Edit.</summary>
		public event EventHandler EditButtonPressed;
		/// <summary>Raised when the user presses Done.</summary>
		public event EventHandler DoneButtonPressed;
		/// <summary>Raised when the user presses Print.</summary>
		public event EventHandler PrintButtonPressed;

		/// <summary>
		/// Creates the bar with the given width; it sticks to the bottom of its superview.
		/// </summary>
		public FormControllerButtonBarView(nfloat nWidth) : base(new CGRect(0, 0, nWidth, BARHEIGHT))
			{
			// The width follows the superview. The flexible top margin keeps the bar at the
			// bottom.
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxYMargin;

			m_aOkButton = _CreateButton(Txt.Get("OK"), (s, e) => OkButtonPressed?.Invoke(this, EventArgs.Empty));
			// OK and Done both take Return. SetView never shows them together.
			m_aOkButton.KeyEquivalent = "\r";
			m_aCancelButton = _CreateButton(Txt.Get("Cancel"), (s, e) => CancelButtonPressed?.Invoke(this, EventArgs.Empty));
			// Escape triggers Cancel.
			m_aCancelButton.KeyEquivalent = "\u001b";
			m_aDoneButton = _CreateButton(Txt.Get("Done"), (s, e) => DoneButtonPressed?.Invoke(this, EventArgs.Empty));
			m_aDoneButton.KeyEquivalent = "\r";
			m_aEditButton = _CreateButton(Txt.Get("Edit"), (s, e) => EditButtonPressed?.Invoke(this, EventArgs.Empty));
			m_aPrintButton = _CreateButton(Txt.Get("Print"), (s, e) => PrintButtonPressed?.Invoke(this, EventArgs.Empty));

			// m_nViewMode is still None here, so Print stays hidden. SetView then sets the real
			// visibility and lays out the buttons.
			SetPrintEnabled(false);
			SetView(ViewMode.CancelOK);
			}

		/// <summary>
		/// Shows the Print button (enabled) or hides it.
		/// </summary>
		public void SetPrintEnabled(bool fEnabled)
			{
			m_fPrintEnabled = fEnabled;
			m_aPrintButton.Enabled = fEnabled;
			// Print stays hidden in mode None even when enabled. SetView recomputes this from
			// m_fPrintEnabled, so the setting survives mode changes.
			m_aPrintButton.Hidden = !fEnabled || m_nViewMode == ViewMode.None;
			}

		/// <summary>
		/// Shows the buttons of the given set and hides the others.
		/// </summary>
		public void SetView(ViewMode nViewMode)
			{
			m_nViewMode = nViewMode;
			m_aCancelButton.Hidden = nViewMode != ViewMode.CancelOK;
			m_aOkButton.Hidden = nViewMode != ViewMode.CancelOK;
			m_aDoneButton.Hidden = nViewMode != ViewMode.Done && nViewMode != ViewMode.Edit;
			m_aEditButton.Hidden = nViewMode != ViewMode.Edit;
			m_aPrintButton.Hidden = !m_fPrintEnabled || nViewMode == ViewMode.None;
			_LayoutButtons();
			}

		/// <summary>
		/// Sets the title of the button that submits or closes the form (OK and Done).
		/// </summary>
		public void SetSubmitButtonText(string sText)
			{
			// A null or empty text keeps the current title.
			if (string.IsNullOrEmpty(sText))
				{
				return;
				}
			m_aOkButton.Title = sText;
			m_aDoneButton.Title = sText;
			_LayoutButtons();
			}

		/// <summary>
		/// Sets the title of the Cancel button.
		/// </summary>
		public void SetCancelButtonText(string sText)
			{
			if (string.IsNullOrEmpty(sText))
				{
				return;
				}
			m_aCancelButton.Title = sText;
			_LayoutButtons();
			}

		/// <summary>
		/// Enables OK when the form can be accepted, disables it when not.
		/// </summary>
		public void SetAcceptable(bool fAcceptable)
			{
			// Only OK follows this; Done stays enabled.
			m_aOkButton.Enabled = fAcceptable;
			}

		/// <summary>
		/// Places the buttons for the current width.
		/// </summary>
		public override void Layout()
			{
			_LayoutButtons();
			base.Layout();
			}

		/// <summary>
		/// Removes the buttons' handlers.
		/// </summary>
		protected override void Dispose(bool fDisposing)
			{
			if (fDisposing)
				{
				// This drops the subscribers. The buttons' handlers raise these events, so a press
				// after disposal reaches nobody.
				CancelButtonPressed = null;
				OkButtonPressed = null;
				EditButtonPressed = null;
				DoneButtonPressed = null;
				PrintButtonPressed = null;
				}
			base.Dispose(fDisposing);
			}

		private NSButton _CreateButton(string sTitle, EventHandler fnActivated)
			{
			NSButton aButton = new NSButton(new CGRect(0, 0, MINBUTTONWIDTH, BUTTONHEIGHT))
				{
				Title = sTitle ?? string.Empty,
				BezelStyle = NSBezelStyle.Rounded,
				Font = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.BasicText)
				};
			aButton.SetButtonType(NSButtonType.MomentaryPushIn);
			aButton.Activated += fnActivated;
			AddSubview(aButton);
			return aButton;
			}

		private void _LayoutButtons()
			{
			// This centres the buttons vertically: (48 - 28) / 2 = 10 at the bar's height.
			nfloat nTop = (Bounds.Height - BUTTONHEIGHT) / 2;

			// right side, from the right edge: OK or Done, then Cancel or Edit
			nfloat nRight = Bounds.Width - HMARGIN;
			// The first visible button goes rightmost. Only one pair is ever visible: OK with
			// Cancel to its left, or Done with Edit to its left. Reordering this array swaps their
			// sides.
			foreach (NSButton aButton in new[] { m_aOkButton, m_aDoneButton, m_aCancelButton, m_aEditButton })
				{
				if (aButton.Hidden)
					{
					continue;
					}
				nfloat nWidth = _ButtonWidth(aButton);
				// nRight moves left by the button's width, then by SPACING (12) before the next
				// button.
				nRight -= nWidth;
				aButton.Frame = new CGRect(nRight, nTop, nWidth, BUTTONHEIGHT);
				nRight -= SPACING;
				}

			// left side: Print
			if (!m_aPrintButton.Hidden)
				{
				m_aPrintButton.Frame = new CGRect(HMARGIN, nTop, _ButtonWidth(m_aPrintButton), BUTTONHEIGHT);
				}
			}

		private static nfloat _ButtonWidth(NSButton aButton)
			{
			// The title width is padded by 4 * SPACING = 48 and never falls below 90. A 30-point
			// title gives 90; a 60-point title gives 108.
			nfloat nWidth = Galvira.Forms.Elements.TextView.WidthOfText(aButton.Title, aButton.Font) + 4 * SPACING;
			return nWidth < MINBUTTONWIDTH ? MINBUTTONWIDTH : nWidth;
			}
		}
	}
