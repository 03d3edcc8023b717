/*
 * Shows several settings panels in one modal window and applies or drops them together. ShowModal
 * builds the view and runs a modal loop, either as a sheet on an already open modal window or as
 * its own modal window. The constructor gives each panel a FormController on the same settings
 * object, and only one controller is visible at a time. OK validates every panel first, then
 * submits them all and counts Submitted events, closing with OK once every panel has reported.
 * _Close runs the close action at most once; after the loop ends, ShowModal unhooks the handlers
 * and destroys the panels.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
	{
	/// <summary>
	/// Shows several settings panels as one modal settings form: a bar on top switches between the panels
	/// (each in its own <see cref="FormController"/>), one OK/Cancel bar below applies or drops them all.
	/// In <see cref="FormMode.Immediate"/> each change applies at once and the bar only offers Done.
	/// </summary>
	public class FormSettingsControllerImpl : NSView
		{
		private const int WIDTH = 600;
		private const int HEIGHT = 600;
		private const int SELECTORHEIGHT = 44;
		private const int SELECTORBUTTONHEIGHT = 28;
		private const int MARGIN = 12;

		/// <summary>
		/// Parallel to m_vControllers: index i in both arrays, and selector segment i, belong to
		/// the same panel.
		/// </summary>
		private readonly FormPanelImpl[] m_vPanels;
		private readonly FormController[] m_vControllers;
		private readonly NSSegmentedControl m_aSelector;
		private readonly FormControllerButtonBarView m_aButtonBar;
		private readonly bool m_fImmediate;
		private int m_nCurrentPanel;
		/// <summary>
		/// Counts Submitted events since the last OK; the form closes only when this reaches the
		/// panel count.
		/// </summary>
		private int m_nSubmittedPanels;
		/// <summary>
		/// True only during the submit loop in ButtonBar_OK, so a panel that submits inside the
		/// loop does not close the form before the others have run.
		/// </summary>
		private bool m_fSubmitting;
		/// <summary>
		/// Makes _Close run at most once, whichever of OK, Done, Cancel or the window's close
		/// button comes first.
		/// </summary>
		private bool m_fClosed;
		/// <summary>
		/// Set by ShowModal before the loop starts; it stops the kind of modal loop the window was
		/// shown with.
		/// </summary>
		private Action<FormResult> m_fnClose;

		/// <summary>
		/// Shows the panels as one modal settings form with the caption as title, filled in from the settings object.
		/// Returns when the user closes the form; OK reads every panel out (each through its FormSubmit).
		/// </summary>
		public static void ShowModal(FormPanelImpl[] vPanels, string sCaption, object aSettingsObject, FormMode nFormMode)
			{
			if (vPanels == null || vPanels.Length == 0)
				{
				return;
				}
			var aFrame = new CGRect(0, 0, WIDTH, HEIGHT);
			var aSettings = new FormSettingsControllerImpl(vPanels, aSettingsObject, nFormMode == FormMode.Immediate, aFrame);

			var aWindow = new Galvira.Mac.Panel
				{
				AutorecalculatesKeyViewLoop = false,
				Title = sCaption ?? string.Empty,
				MinSize = new CGSize(WIDTH, 300),
				ContentView = aSettings
				};
			aWindow.StyleMask |= NSWindowStyle.Closable | NSWindowStyle.Resizable;
			aWindow.SetContentSize(aFrame.Size);

			NSApplication aApp = NSApplication.SharedApplication;
			NSWindow aParent = aApp.ModalWindow;
			if (aParent != null && aParent.IsVisible)
				{
				// a modal form is open: show the settings as its sheet
				aSettings.m_fnClose = nResult => aApp.StopModal();
				aApp.BeginSheet(aWindow, aParent);
				aApp.RunModalForWindow(aWindow);
				// The panels are destroyed once the loop ends, whatever the result, and before the
				// sheet is taken down.
				aSettings._DestroyPanels();
				aApp.EndSheet(aWindow);
				aWindow.OrderOut(aWindow);
				}
			else
				{
				aSettings.m_fnClose = nResult => aApp.StopModalWithCode((nint)(int)nResult);
				// The window's close button counts as Cancel; the handler is removed after the
				// loop, before the window is closed.
				EventHandler fnWillClose = (o, e) => aSettings._Close(FormResult.Cancel);
				aWindow.WillClose += fnWillClose;
				aApp.RunModalForWindow(aWindow);
				aWindow.WillClose -= fnWillClose;
				aSettings._DestroyPanels();
				aWindow.Close();
				}
			}

		/// <summary>
		/// Creates the view with one form controller per panel.
		/// </summary>
		private FormSettingsControllerImpl(FormPanelImpl[] vPanels, object aSettingsObject, bool fImmediate, CGRect aFrame) : base(aFrame)
			{
			m_vPanels = vPanels;
			m_fImmediate = fImmediate;
			AutoresizesSubviews = true;
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			m_aButtonBar = new FormControllerButtonBarView(aFrame.Width);
			m_aButtonBar.SetView(fImmediate ? FormControllerButtonBarView.ViewMode.Done : FormControllerButtonBarView.ViewMode.CancelOK);
			m_aButtonBar.OkButtonPressed += ButtonBar_OK;
			m_aButtonBar.DoneButtonPressed += ButtonBar_Done;
			m_aButtonBar.CancelButtonPressed += ButtonBar_Cancel;
			AddSubview(m_aButtonBar);

			// With a single panel no selector is made, and _PanelFrame lets that panel reach the
			// top of the view.
			if (vPanels.Length > 1)
				{
				m_aSelector = new NSSegmentedControl(new CGRect(MARGIN, 0, aFrame.Width - 2 * MARGIN, SELECTORBUTTONHEIGHT))
					{
					SegmentCount = vPanels.Length
					};
				for (int i = 0; i < vPanels.Length; i++)
					{
					m_aSelector.SetLabel(vPanels[i].FormTitle ?? string.Empty, i);
					}
				m_aSelector.SelectedSegment = 0;
				m_aSelector.Activated += Selector_Activated;
				AddSubview(m_aSelector);
				}

			CGRect aPanelFrame = _PanelFrame(aFrame.Size);
			FormMode nPanelMode = fImmediate ? FormMode.Immediate : FormMode.Settings;
			m_vControllers = new FormController[vPanels.Length];
			for (int i = 0; i < vPanels.Length; i++)
				{
				vPanels[i].DenyResizeWindow = true;
				var aController = new FormController(nPanelMode, vPanels[i], aPanelFrame, FormWindowType.Modal);
				aController.SetObject(aSettingsObject);
				// Only the first controller starts visible, matching SelectedSegment 0.
				aController.Hidden = i != 0;
				aController.Submitted += Controller_Submitted;
				m_vControllers[i] = aController;
				AddSubview(aController);
				}
			}

		/// <summary>
		/// Places the selector, the shown panel and the button bar.
		/// </summary>
		public override void Layout()
			{
			CGSize aSize = Bounds.Size;
			m_aButtonBar.Frame = new CGRect(0, 0, aSize.Width, FormControllerButtonBarView.BARHEIGHT);
			if (m_aSelector != null)
				{
				// This centers the button in the top band. For example, (44 + 28) / 2 = 36, so the
				// 28-high button runs from Height - 36 to Height - 8.
				m_aSelector.Frame = new CGRect(MARGIN, aSize.Height - (SELECTORHEIGHT + SELECTORBUTTONHEIGHT) / 2, aSize.Width - 2 * MARGIN, SELECTORBUTTONHEIGHT);
				}
			CGRect aPanelFrame = _PanelFrame(aSize);
			foreach (FormController aController in m_vControllers)
				{
				aController.Frame = aPanelFrame;
				}
			base.Layout();
			}

		// USER EVENTS
		// ---------------------------------------------------------------------------
		private void Selector_Activated(object sender, EventArgs e)
			{
			_ShowPanel((int)m_aSelector.SelectedSegment);
			}

		private void ButtonBar_OK(object sender, EventArgs e)
			{
			// Ends editing in the focused control so its typed value is in place before the panels
			// are validated.
			Window?.MakeFirstResponder(null);

			// every panel must be valid before any is read out
			for (int i = 0; i < m_vPanels.Length; i++)
				{
				FormComponent aErrorComponent;
				string sErrorText = m_vPanels[i].FormValidate(out aErrorComponent);
				// The first invalid panel is brought forward with its error, and nothing is
				// submitted.
				if (sErrorText != null)
					{
					_ShowPanel(i);
					aErrorComponent?.Select();
					m_vPanels[i].ShowInfo(m_vPanels[i].FormTitle, sErrorText);
					return;
					}
				}

			m_fSubmitting = true;
			m_nSubmittedPanels = 0;
			// If all three of three panels submit at once, the count reaches 3 inside this loop,
			// and the _CloseWhenSubmitted call after it closes the form.
			foreach (FormPanelImpl aPanel in m_vPanels)
				{
				aPanel.FormSubmit(false);
				}
			m_fSubmitting = false;
			_CloseWhenSubmitted();
			}

		private void ButtonBar_Done(object sender, EventArgs e)
			{
			Window?.MakeFirstResponder(null);
			_Close(FormResult.OK);
			}

		private void ButtonBar_Cancel(object sender, EventArgs e)
			{
			Window?.MakeFirstResponder(null);
			_Close(FormResult.Cancel);
			}

		private void Controller_Submitted(object sender, EventArgs e)
			{
			m_nSubmittedPanels++;
			// A panel whose Submitted event comes after the loop may be the last one, so the close
			// check is made here too.
			if (!m_fSubmitting)
				{
				// a panel that submits later (e.g. after asking the user)
				_CloseWhenSubmitted();
				}
			}

		// INTERNAL
		// ---------------------------------------------------------------------------
		private CGRect _PanelFrame(CGSize aSize)
			{
			nfloat nBottom = FormControllerButtonBarView.BARHEIGHT;
			// For a 600-high view with a selector, the panel area starts above the button bar and
			// is 600 - BARHEIGHT - 44 high; the height is clamped at 0 for very small views.
			nfloat nTop = m_aSelector != null ? SELECTORHEIGHT : 0;
			return new CGRect(0, nBottom, aSize.Width, (nfloat)Math.Max(0, (double)(aSize.Height - nBottom - nTop)));
			}

		private void _ShowPanel(int nIndex)
			{
			// Out-of-range indexes are ignored, such as -1 from a selector with no selected
			// segment.
			if (nIndex < 0 || nIndex >= m_vControllers.Length)
				{
				return;
				}
			m_nCurrentPanel = nIndex;
			for (int i = 0; i < m_vControllers.Length; i++)
				{
				m_vControllers[i].Hidden = i != nIndex;
				}
			// The selector is updated only when the panel was chosen by other means, such as OK
			// showing an invalid panel.
			if (m_aSelector != null && (int)m_aSelector.SelectedSegment != nIndex)
				{
				m_aSelector.SelectedSegment = nIndex;
				}
			m_vPanels[nIndex].SelectFormDefaultComponent();
			}

		private void _CloseWhenSubmitted()
			{
			if (m_nSubmittedPanels >= m_vPanels.Length)
				{
				_Close(FormResult.OK);
				}
			}

		private void _Close(FormResult nResult)
			{
			if (m_fClosed)
				{
				return;
				}
			m_fClosed = true;
			m_fnClose?.Invoke(nResult);
			}

		/// <summary>
		/// Unhooks every handler this view added, so nothing reaches it after the form is gone.
		/// </summary>
		private void _DestroyPanels()
			{
			m_aButtonBar.OkButtonPressed -= ButtonBar_OK;
			m_aButtonBar.DoneButtonPressed -= ButtonBar_Done;
			m_aButtonBar.CancelButtonPressed -= ButtonBar_Cancel;
			if (m_aSelector != null)
				{
				m_aSelector.Activated -= Selector_Activated;
				}
			for (int i = 0; i < m_vPanels.Length; i++)
				{
				m_vControllers[i].Submitted -= Controller_Submitted;
				// Panels that are already destroyed are skipped, so FormDestroy runs at most once
				// from here.
				if (!m_vPanels[i].WasDestroyed)
					{
					m_vPanels[i].FormDestroy();
					}
				}
			}
		}
	}
