/*
 * Hosts the steps of a FormWizard inside a view: a main area holding the current step's panel,
 * above a toolbar with a left and a right button. Building is deferred until the view first joins
 * a window, and it then happens only once. Each step change asks the wizard for the panel for
 * CurrentPanel, swaps it into the main area and fills it in. The panel receives this controller
 * through FormCreated. The right button submits the panel; FormSubmitted then advances or
 * finishes, and the left button goes back or cancels. ShowModal runs the whole flow in a modal
 * window and turns success into the returned FormResult.
 */
using System;


using AppKit;
using CoreGraphics;
using Galvira.Mac;

namespace Galvira.Forms
{

	public class FormWizardController : View, IFormController
	{
		#region Construction


		public FormWizardController(FormWizard aWizard, CGRect aFrame) : base(aFrame)
		{
			m_aWizard = aWizard;
			AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
			AutoresizesSubviews = true;
		}



		public void Create()
		{
			OnCreate();
			m_fCreated = true;
		}


		protected void OnCreate()
		{
			// The main area starts DEFAULTHEIGHT up from the origin, which leaves a band of
			// toolbar height for the toolbar.
			m_aMainView = new View(new CGRect(0, ShinyToolbar.DEFAULTHEIGHT, Frame.Width, Frame.Height - ShinyToolbar.DEFAULTHEIGHT));
			m_aMainView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			m_aMainView.AutoresizesSubviews = true;
			AddSubview(m_aMainView);

		  var aToolbar = new ShinyToolbar();
		  aToolbar.Width = Frame.Width;
		  aToolbar.Height = ShinyToolbar.DEFAULTHEIGHT;
		  aToolbar.HMARGIN = HMARGIN;
		  aToolbar.AutoresizesSubviews = true;
			aToolbar.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxYMargin;

			// Both buttons get a minimum width of BUTTONWIDTH (100). Their initial titles are
			// replaced per step by _UpdateButtons.
			m_aCancelButton = aToolbar.AddRightTextToolBarButton(Txt.Get("FormWizardController_Cancel"),  CancelButton_Click);
			m_aCancelButton.AddConstraint(NSLayoutConstraint.Create(m_aCancelButton, NSLayoutAttribute.Width,
           NSLayoutRelation.GreaterThanOrEqual, 1, BUTTONWIDTH));
			m_aOKButton = aToolbar.AddRightTextToolBarButton(Txt.Get("FormWizardController_Finish"), OKButton_Click);
			m_aOKButton.AddConstraint(NSLayoutConstraint.Create(m_aOKButton, NSLayoutAttribute.Width,
					NSLayoutRelation.GreaterThanOrEqual, 1, BUTTONWIDTH));
			AddSubview(aToolbar);

			_SwitchPanel();
		}




		private void OKButton_Click(object aSender, EventArgs e)
		{
			// Clearing first responder happens before any action, so edits in the current field
			// are committed before the panel is submitted or left.
			Window.MakeFirstResponder(null); // to cause any Focus leave events that need committing to chocolate so they can be validated
			m_aCurrentPanel.FormSubmit(false);
		}


		private void CancelButton_Click(object aSender, EventArgs e)
		{
			Window.MakeFirstResponder(null); // to cause any Focus leave events that need committing to chocolate so they can be validated
			// WizardBack returning true means an earlier step exists, so it is shown. At the first
			// step the left button cancels the whole wizard.
			if (m_aWizard.WizardBack())
			{
				_SwitchPanel();
			}
			else
			{
				FormCancelled();
			}
		}


		#endregion Construction



		#region NSView overrides
		/// <summary>
		/// Create needs Window, because _SwitchPanel sets the window title and resizes the window,
		/// so it runs on the first move into a window. m_fCreated stops a second build if the view
		/// is moved again.
		/// </summary>
		public override void ViewDidMoveToWindow()
		{
			base.ViewDidMoveToWindow();
			if (!m_fCreated)
			{
				Create();
			}
		}

		#endregion NSView overrides



		#region Private Member Functions

		void _SwitchPanel()
		{
			// The cast requires the wizard's CreatePanel to return a FormPanelImpl.
			m_aCurrentPanel = (FormPanelImpl)m_aWizard.CreatePanel(m_aWizard.CurrentPanel);
			ReplacePanel(m_aCurrentPanel);
			m_aCurrentPanel.UserCanDenyResizingWindow = false;

			// The panel is created at the main area's current size.
			m_aCurrentPanel.Create(true, m_aMainView.Frame.Size, new FormToolbarComponentFactory());
			m_aCurrentPanel.SetBackgroundColor(NSColor.WindowBackground);

			m_aCurrentPanel.FormEnabled = true;
			m_aCurrentPanel.FormFillIn(m_aWizard);
			m_aCurrentPanel.FormCreated(this);

			if (m_aCurrentPanel.FormTitle != null)
			{
				Window.Title = m_aCurrentPanel.FormTitle;
			}

			// Buttons are updated after FillIn, so FormAcceptable reflects the filled-in values.
			_UpdateButtons();

			m_aCurrentPanel.ResizeWindow(true);
		}


		/// <summary>
		/// Removes every existing subview before adding the new panel, so only one step's view is
		/// ever shown.
		/// </summary>
		void ReplacePanel(FormPanelImpl aPanel)
		{
			foreach (var aSub in m_aMainView.Subviews)
			{
				aSub.RemoveFromSuperview();
			}
			m_aMainView.AddSubview(aPanel.FullView);
		}


		/// <summary>
		/// A button whose kind is Null is hidden. The right button is enabled only while the panel
		/// is acceptable, and FormRevalidated re-runs this check.
		/// </summary>
		void _UpdateButtons()
		{
			m_aCancelButton.Title = _GetButtonText(m_aCurrentPanel.FormWizardLeftButton);
			m_aCancelButton.Hidden = (m_aCurrentPanel.FormWizardLeftButton == FormWizardButton.Null);
			m_aOKButton.Title = _GetButtonText(m_aCurrentPanel.FormWizardRightButton);
			m_aOKButton.Hidden = (m_aCurrentPanel.FormWizardRightButton == FormWizardButton.Null);
			m_aOKButton.Enabled = m_aCurrentPanel.FormAcceptable;
		}


		/// <summary>
		/// Any other value, including Null, gives empty text.
		/// </summary>
		private string _GetButtonText(FormWizardButton nButton)
		{
			switch (nButton)
			{

				case FormWizardButton.Cancel:
					return Txt.Get("FormWizardController_Cancel");

				case FormWizardButton.Back:
					return Txt.Get("FormWizardController_Back");

				case FormWizardButton.Next:
					return Txt.Get("FormWizardController_Next");

				case FormWizardButton.Finish:
					return Txt.Get("FormWizardController_Finish");
			}
			return string.Empty;
		}


		/// <summary>
		/// Raises FinishedForm. ShowModal's handler closes the window in response.
		/// </summary>
		void Finish()
		{
			if (FinishedForm != null)
			{
				FinishedForm(this, EventArgs.Empty);
			}
		}

		#endregion Private Member Functions



		#region IFormController Members

		public void FormShowMessage(string sText, string sCaption)
		{
			FormSheet.ShowInfo(sText, Window);
		}


		public void FormRevalidated()
		{
			if (m_aCurrentPanel != null)
			{
				_UpdateButtons();
			}
		}


		public void FormModified()
		{
		}


		/// <summary>
		/// WizardNext returning false means the last step was submitted. The wizard is then
		/// confirmed, and success is recorded before Finish triggers the window close.
		/// </summary>
		public void FormSubmitted()
		{
			if (m_aWizard.WizardNext())
			{
				_SwitchPanel();
			}
			else
			{
				m_aWizard.WizardOK();
				m_fSuccess = true;
				Finish();
			}
		}


		/// <summary>
		/// m_fSuccess stays false on this path, so ShowModal returns 0.
		/// </summary>
		public void FormCancelled()
		{
			m_aWizard.WizardCancel();
			Finish();
		}

		#endregion


		#region Public Member Functions

		/// <summary>
		/// The flow runs as follows: Finish raises FinishedForm, which calls PerformClose.
		/// WillClose then stops the modal loop with 1 on success and 0 otherwise, and that code
		/// comes back from RunModalForWindow and is cast to FormResult. The window's minimum width
		/// is the requested width, and its minimum height is 150.
		/// </summary>
		public static FormResult ShowModal(FormWizard aFormWizard, CGSize aSize, string sTitle)
		{
			var aWizard = new FormWizardController(aFormWizard, new CGRect(CGPoint.Empty, aSize));
			aWizard.AutoresizesSubviews = true;
			aWizard.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;

			aWizard.FinishedForm += (e,o)	=> 
			{
				aWizard.Window.PerformClose(aWizard.Window);
			};

			var aWindow = new Panel();
			aWindow.Title = sTitle;
			aWindow.MinSize = new CGSize(aSize.Width, 150);
			aWindow.StyleMask |= NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable;
			aWindow.SetContentSize(aSize);
			aWindow.ContentView = aWizard;

			aWindow.WillClose += (e, o) =>
			{
			  NSApplication.SharedApplication.StopModalWithCode(aWizard.m_fSuccess? 1: 0);

			};
			int value = (int)NSApplication.SharedApplication.RunModalForWindow(aWindow);
			aWindow.Close();
			return (FormResult)value;
		}



		#endregion Public Member Functions



		#region Public Events

		/// <summary>
		/// A public delegate field, not an event, so any holder can assign or invoke it directly.
		/// </summary>
		public EventHandler FinishedForm;

		#endregion Public Events



		#region Private Member Variables

		const float VMARGIN = 16;
		const float HMARGIN = 16;
		const float HEIGHTHEADER = 24;
		const float PADDING = 8;
		const float BUTTONWIDTH = 100;


		FormWizard m_aWizard;
		FormPanelImpl m_aCurrentPanel;
		/// <summary>
		/// Set once Create has run, so ViewDidMoveToWindow builds the view only one time.
		/// </summary>
		bool m_fCreated;
		bool m_fSuccess;

		NSButton m_aOKButton;
		NSButton m_aCancelButton;

		View m_aMainView;

		#endregion Private Member Variables
	}
}
