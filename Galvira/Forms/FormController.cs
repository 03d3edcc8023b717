/*
 * Hosts a form panel above a button bar inside one NSView and runs the form through a mode-driven
 * state machine. The constructor wires the bar's buttons and the panel's title event. The panel
 * itself is built only the first time the view joins a window; after that, joining a window again
 * or calling SetObject just refills it from Item. OK, Done and Cancel either ask the panel to
 * submit, which returns through FormSubmitted, or raise Close through CloseForm. Three static
 * helpers host the controller in a modal window or sheet, a child window, or a bare view, and
 * report a FormResult taken from the last button pressed.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;
using System;

namespace Galvira.Forms
{
	public class FormController : NSView, IFormController
	{
	    /// <summary>
	    /// The embedded panel. The static show helpers call FormDestroy on it once their window is
	    /// finished.
	    /// </summary>
	    FormPanelImpl m_aForm;
	    /// <summary>
	    /// The current mode. Only the constructor and _SetMode assign it, and _SetMode also
	    /// refreshes the buttons and the panel's enabled state.
	    /// </summary>
	    FormMode m_nMode;
	    readonly FormWindowType m_nWindowType;
	    object m_aItem;
	    /// <summary>
	    /// OK/Done set this to true and Cancel sets it to false, so FormResult reports the last of
	    /// these buttons pressed. If no button was pressed it stays false, which reads as Cancel.
	    /// </summary>
	    bool m_fOKPressed;
	    /// <summary>
	    /// Stays false until _SetUp finishes. Until then SetObject only stores the item, and _SetUp
	    /// fills it in.
	    /// </summary>
	    bool m_fFormCreated;
	    /// <summary>
	    /// CloseForm sets this and nothing in this class resets it. The show helpers read it to
	    /// raise Close again later.
	    /// </summary>
	    bool m_fNeedsToClose;
	    Galvira.FormControllerButtonBarView m_aControlBar;
	    IFormToolbarComponentFactory m_aToolBarFactory;

	    public event EventHandler Close;
	    public event EventHandler Submitted;
	    
	    /// <summary>
	    /// Hiding labels works by giving the panel a label width of 0. Immediate mode also stops
	    /// the panel from resizing the window. _Init runs last because it reads Frame.Width and
	    /// subscribes to the panel's events.
	    /// </summary>
	    public FormController(FormMode aMode, FormPanelImpl aPanel, CGRect aFrame, FormWindowType nWindowType, bool fShowLabels = true) : base(aFrame)
	    {
	        m_nWindowType = nWindowType;
	        m_aForm = aPanel;
	        if (!fShowLabels)
	        {
	            m_aForm.LabelWidth = 0;
	        }
	        m_nMode = aMode;
	        if (m_nMode == FormMode.Immediate)
	        {
	            m_aForm.DenyResizeWindow = true;
	        }
	        _Init();
	    }
	    
	    void _Init()
	    {
	        m_aControlBar = new Galvira.FormControllerButtonBarView(Frame.Width);
	        m_aControlBar.CancelButtonPressed += CancelButton_Click;
	        // OK and Done share one handler, and the current mode decides what the click does.
	        m_aControlBar.OkButtonPressed += OK_DONE_Button_Click;
	        m_aControlBar.EditButtonPressed += EditButton_Click;
	        m_aControlBar.DoneButtonPressed += OK_DONE_Button_Click;
	        m_aControlBar.PrintButtonPressed += PrintButton_Click;
	        m_aForm.FormTitleChanged += _OnTitle_DidChange;
	        AutoresizesSubviews = true;
	        AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
	    }
	    
	    public object Item => m_aItem;
	    
	    /// <summary>
	    /// Storing the item without the panel built is enough, because _SetUp calls _FillIn before
	    /// it hands the panel this controller.
	    /// </summary>
	    public void SetObject(object obj)
	    {
	        m_aItem = obj;
	        if (m_fFormCreated)
	        {
	            _FillIn();
	        }
	    }
	    
	    /// <summary>
	    /// The first call with a live panel builds the form. Later calls only refill it. Every path
	    /// that gets past the guard asks the panel to resize the window afterwards.
	    /// </summary>
	    public override void ViewDidMoveToWindow()
	    {
	        if (m_aForm == null || m_aForm.WasDestroyed)
	        {
	            return;
	        }
	        
	        if (m_fFormCreated)
	        {
	            _FillIn();
	        }
	        else
	        {
	            _SetUp();
	        }
	        
	        m_aForm.ResizeWindow(true);
	    }
	    
	    void _SetUp()
	    {
	        var fFormEnabled = FormModeHelpers.IsFormEnabledOnStartUp(m_nMode);
	        
	        // The form sits above the button bar. For example, bounds 400 high with a bar 40 high
	        // give a form 360 high at y = 40, and the bar stays at y = 0 at the bottom of this
	        // unflipped view.
	        var ntop = m_aControlBar.Frame.Height;
	        
	        // Settings and Immediate have no buttons, so the bar is hidden and the form gets the
	        // full height.
	        if (m_nMode == FormMode.Settings || m_nMode == FormMode.Immediate)
	        {
		        m_aControlBar.Hidden = true;
		        ntop = 0;
	        }
	        
	        var size = new CGSize(Bounds.Width, Bounds.Height - ntop);
	
	        AddSubview (m_aForm.FullView);
	        m_aForm.Create(fFormEnabled, size, ToolBarFactory);
	        m_aForm.FullView.SetFrameOrigin(new CGPoint(0f, ntop));

	        m_aControlBar.SetFrameOrigin (new CGPoint(0f, 0f));
	        AddSubview (m_aControlBar);
	
	        // The panel is filled before FormCreated is called, and the created flag is set before
	        // _SetMode. This lets _UpdateButtons read the panel's acceptability and button texts
	        // from a built form.
	        _FillIn();
	        m_aForm.FormCreated(this);
	
	        m_fFormCreated = true;
	        
	        _SetMode(m_nMode);
	    }

	    
        /// <summary>
        /// Clearing the first responder ends any edit in progress, so the field's value is
        /// committed before the submit. New submits with true and the other submitting modes submit
        /// with false. Show and EditDone simply close. Settings and Immediate have no case here,
        /// because their bar is hidden.
        /// </summary>
        void OK_DONE_Button_Click(object aSender, EventArgs e)
        {
            Window.MakeFirstResponder(null);
            m_fOKPressed = true;
            
            switch (m_nMode)
            {
                case FormMode.New:
                    m_aForm.FormSubmit(true);
                    break;
                case FormMode.OkCancel:
                case FormMode.Done:
                case FormMode.EditOkCancel:
                    m_aForm.FormSubmit(false);
                    break;
                case FormMode.Show:
                case FormMode.EditDone:
                    CloseForm();
                    break;       
            }
        }

        /// <summary>
        /// In EditOkCancel, Cancel does not close the form. It throws away the edits by refilling
        /// the panel from the stored item and returns to EditDone. Done, Settings and Immediate
        /// have no case, so Cancel does nothing in those modes.
        /// </summary>
        void CancelButton_Click(object sender, EventArgs e)
        {
            Window.MakeFirstResponder(null);
            m_fOKPressed = false;
            
            switch (m_nMode)
            {
                case FormMode.New:
                    CloseForm();
                    break;
                case FormMode.OkCancel:
                    CloseForm();
                    break;
                case FormMode.EditOkCancel:
                    m_aForm.FormFillIn(m_aItem);
                    _SetMode(FormMode.EditDone);
                    break;
                case FormMode.Show:
                    CloseForm();
                    break;
                case FormMode.EditDone:
                    CloseForm();
                    break;
            }
            
        }

        void EditButton_Click(object sender, EventArgs e)
        {
            Edit();
        }
        
         void PrintButton_Click(object sender, EventArgs e)
        {
            m_aForm.OnPrint(m_aItem);
        }
        
        /// <summary>
        /// Only EditDone switches to the editable EditOkCancel. Focus moves to the panel's default
        /// component in every mode.
        /// </summary>
        public void Edit()
        {
	        if (m_nMode == FormMode.EditDone)
	        {
		        _SetMode(FormMode.EditOkCancel);
	        }
	        m_aForm.SelectFormDefaultComponent();
        }

        /// <summary>
        /// The print button's enabled state comes from the panel on every refill, so it follows the
        /// current item.
        /// </summary>
        void _FillIn()
        {
	        if (m_aForm == null || m_aForm.WasDestroyed)
	        {
		        return;
	        }
	
	        m_aForm.FormFillIn(Item);
	        var canPrint = m_aForm.OnCanPrint(Item);
        	m_aControlBar.SetPrintEnabled(canPrint);
        }

        /// <summary>
        /// The text is shown as an info sheet on this view's window, and the call blocks until the
        /// sheet is dismissed. The caption is not shown.
        /// </summary>
        public void FormShowMessage(string sText, string sCaption)
        {
        	FormSheet.ShowInfo(sText, Window);
        }

        public void FormRevalidated()
        {
        	_UpdateButtons();	
        }

        /// <summary>
        /// Immediate mode has no OK button, so every change is read out of the panel right away.
        /// Other modes wait for a submit.
        /// </summary>
        public void FormModified()
        {
        	if (m_nMode == FormMode.Immediate)
        	{
                if (m_aForm != null )
                {
        		  m_aForm.FormReadOut(false);
                }
        	}
        }

        /// <summary>
        /// Submitted is raised before any mode change or close. One-shot modes close afterwards,
        /// while EditOkCancel falls back to read-only EditDone and keeps the window open.
        /// </summary>
        public void FormSubmitted()
        {
	        if(Submitted != null)
	        {
		        Submitted(this, EventArgs.Empty);
	        }

	        switch (m_nMode)
	        {
		        case FormMode.OkCancel:
		        case FormMode.Done:
		        case FormMode.New:
			        CloseForm();
			        break;
		        case FormMode.EditOkCancel:
			        _SetMode(FormMode.EditDone);
			        break;
	        }   
        }

        public void FormCancelled()
        {
        	CloseForm();	
        }

        /// <summary>
        /// Created on first read if none was set. Only the factory in place when _SetUp runs
        /// reaches the panel's Create.
        /// </summary>
        public IFormToolbarComponentFactory ToolBarFactory
        {
        	get
        	{
        		if (m_aToolBarFactory == null)
        		{
        			m_aToolBarFactory = new FormToolbarComponentFactory();
         		}
        		return m_aToolBarFactory;
        	}
        	set
        	{
        		m_aToolBarFactory=value;
        	}
        }
        
        void _UpdateButtons()
        {
            switch(m_nMode)
            {
                case FormMode.OkCancel:
                    m_aControlBar.SetView(FormControllerButtonBarView.ViewMode.CancelOK);
                    break;
                case FormMode.Done:
                    m_aControlBar.SetView(FormControllerButtonBarView.ViewMode.Done);
                    break;
                case FormMode.Show:
                    // Show reuses the Done layout with its button labelled Close. A non-empty
                    // submit text from the panel, applied below, replaces this label.
                    m_aControlBar.SetSubmitButtonText(Txt.Get("Close"));
                    m_aControlBar.SetView(FormControllerButtonBarView.ViewMode.Done);
                    break;
                case FormMode.EditDone:
                    m_aControlBar.SetView(FormControllerButtonBarView.ViewMode.Edit);
                    break;
                case FormMode.EditOkCancel:
                    m_aControlBar.SetView(FormControllerButtonBarView.ViewMode.CancelOK);
                    break;
                case FormMode.New:
                    m_aControlBar.SetView(FormControllerButtonBarView.ViewMode.CancelOK);
                    break;
                case FormMode.Settings:
                case FormMode.Immediate:
	                m_aControlBar.SetView(FormControllerButtonBarView.ViewMode.None);
	                break;
            }
            // The panel's acceptability and any non-empty custom button texts are applied after
            // the layout. An empty text keeps the bar's current label.
            m_aControlBar.SetAcceptable(m_aForm.FormAcceptable);
	        if (!string.IsNullOrEmpty(m_aForm.FormSubmitButtonText))
	        {
		        m_aControlBar.SetSubmitButtonText(m_aForm.FormSubmitButtonText);
	        }
	       
	        if (!string.IsNullOrEmpty(m_aForm.FormCancelButtonText))
	        {
		        m_aControlBar.SetCancelButtonText(m_aForm.FormCancelButtonText);
	        }
         }

        /// <summary>
        /// Show and EditDone leave the panel disabled (read-only). Every other mode handled here
        /// enables it.
        /// </summary>
        void _SetMode(FormMode nMode)
        {

            m_nMode = nMode;
            _UpdateButtons();
            
            switch(nMode)
            {
                case FormMode.OkCancel:
                    m_aForm.FormEnabled = true;
                    break;
                case FormMode.Done:
                    m_aForm.FormEnabled = true;
                    break;
                case FormMode.Show:
                    m_aForm.FormEnabled = false;
                    break;
                case FormMode.EditDone:
                    m_aForm.FormEnabled = false;
                    break;
                case FormMode.EditOkCancel:
                    m_aForm.FormEnabled = true;
                    break;
                case FormMode.New:
                    m_aForm.FormEnabled = true;
                    break;
                case FormMode.Settings:
                case FormMode.Immediate:
                    m_aForm.FormEnabled = true;
                    break;
            }
            
        }

        internal FormResult FormResult
        {
            get
            {
                return m_fOKPressed ? FormResult.OK : FormResult.Cancel;
            }
        }

        public bool NeedsToClose => m_fNeedsToClose;
        /// <summary>
        /// Dock-hosted forms have no window of their own, so title changes are ignored for them.
        /// Otherwise the window title follows the panel, and a null title becomes an empty string.
        /// </summary>
        void _OnTitle_DidChange(object sender, EventArgs e)
        {
            if (m_nWindowType == FormWindowType.Dock)
            {
                return;
            }
            
            if (Window != null)
            {
                Window.Title = m_aForm.FormTitle ?? string.Empty;
            }
        }
        
        /// <summary>
        /// The flag is set before Close is raised, so the show helpers can raise Close again later.
        /// With no subscribers, only the flag changes.
        /// </summary>
        void CloseForm()
        {
            m_fNeedsToClose = true;
	        if(Close != null)
	        {
		        Close(this, EventArgs.Empty);
	        }   	
        }

        /// <summary>
        /// Blocks until the form finishes, then passes the result to aOnCompletion. If a visible
        /// modal window already exists, the form becomes a sheet on it and runs a nested modal
        /// session. Otherwise the form runs in its own app-modal window.
        /// </summary>
        public static void ShowModal(FormMode aMode, FormPanelImpl aFormPanel, CGRect aModalFrame, object aFormObject, bool fShowLabels = true, Action<FormResult> aOnCompletion = null)
        {
            var aFormController = new FormController(aMode, aFormPanel, aModalFrame, FormWindowType.Modal, fShowLabels);
            aFormController.SetObject(aFormObject);
            
            // If a close was requested earlier, it is raised again when the window becomes key or
            // a sheet on it ends.
            var invokeClose = new EventHandler((o, e) =>
            {
                if(aFormController.NeedsToClose)
                {
                    aFormController.CloseForm();
                }
            });

            var wnd = new Galvira.Mac.Panel 
            {
                AutorecalculatesKeyViewLoop = false,
                Title = aFormPanel.FormTitle ?? string.Empty,
                MinSize = new CGSize(aModalFrame.Width, 150),
                ContentView = aFormController

            };
            // Closable and Resizable are added to the panel's style mask.
            wnd.StyleMask |= NSWindowStyle.Closable | NSWindowStyle.Resizable;
            
            wnd.SetContentSize(aModalFrame.Size);
            wnd.DidBecomeKey += invokeClose;
            wnd.DidEndSheet += invokeClose;
			
            
            if (NSApplication.SharedApplication.ModalWindow != null && NSApplication.SharedApplication.ModalWindow.IsVisible)
            {
            	var parent = NSApplication.SharedApplication.ModalWindow;
            	// In the sheet path, Close stops the nested modal loop, and the code after
            	// RunModalForWindow then tears the sheet down.
            	aFormController.Close += (o, e) =>
            	{
            		NSApplication.SharedApplication.StopModal();
            	};
            	var app = NSApplication.SharedApplication;
            	
            	app.BeginSheet(wnd, parent);
            	
                app.RunModalForWindow(wnd);
                
                wnd.DidBecomeKey -= invokeClose;
                wnd.DidEndSheet -= invokeClose;
                
                // Handlers are detached and the panel destroyed before the sheet is ended and
                // ordered out. Completion then reads FormResult from the controller.
                aFormPanel.FormDestroy();
                
                NSApplication.SharedApplication.EndSheet(wnd);
                wnd.OrderOut(wnd);
                
        		if (aOnCompletion != null)
        		{
        			aOnCompletion(aFormController.FormResult);
        		}
            }
            else
            {
            	// Close performs a window close, which fires WillClose. WillClose stops the modal
            	// loop with FormResult as its code, and RunModalForWindow returns that code. For
            	// example, pressing OK makes the loop return FormResult.OK.
            	Action<object, EventArgs> onClose = (o, e) =>
				{
					aFormController.Window.PerformClose(aFormController.Window);
				};
            	
            	aFormController.Close += (o, e) => onClose(o, e);
            	wnd.WillClose += (o, e) =>
            	{
					NSApplication.SharedApplication.StopModalWithCode((nint) (int)aFormController.FormResult);
				};
 

                FormResult nResult = (FormResult)(int) NSApplication.SharedApplication.RunModalForWindow(wnd);
                
                wnd.DidBecomeKey -= invokeClose;
                wnd.DidEndSheet -= invokeClose;
                
                // close and destroy
                if (wnd.AttachedSheet == null)
                {
                	wnd.Close();
                	aFormPanel.FormDestroy();
                }
                
        		if (aOnCompletion != null)
        		{
        			aOnCompletion(nResult);
        		}
            }


        }
        
        /// <summary>
        /// Opens a non-blocking child window centred on aParent and reports the result when that
        /// window closes.
        /// </summary>
        public static void ShowWindow(NSWindow aParent, FormMode aMode, FormPanelImpl aFormPanel, CGRect aModalFrame, object aFormObject, Action<FormResult> OnCompletion)
        {
			var aFormController = new FormController(aMode, aFormPanel, aModalFrame, FormWindowType.Window);
            aFormController.SetObject(aFormObject);
            
            Action<object, EventArgs> onClose = (o, e) =>
            {
                aFormController.Window.PerformClose(aFormController.Window);
            };
            
            aFormController.Close += (o, e) => onClose(o, e);

            // Centring example: a parent at x = 100 and 800 wide with a form 400 wide gives left =
            // 100 + (800 − 400) / 2 = 300. The vertical position is worked out the same way.
            nfloat left = aParent.Frame.X + (aParent.Frame.Width  - aModalFrame.Width) / 2;
            nfloat bottom = aParent.Frame.Y + (aParent.Frame.Height - aModalFrame.Height) / 2;

            var aPanel = new NSWindow(new CGRect(left, bottom, aModalFrame.Width, aModalFrame.Height), NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Resizable, NSBackingStore.Buffered, false) {
                AutorecalculatesKeyViewLoop = false,
                Title = aFormPanel.FormTitle ?? string.Empty,
                MinSize = new CGSize(aModalFrame.Width, 150),
                ContentView = aFormController
            };
            aPanel.StyleMask |= NSWindowStyle.Closable | NSWindowStyle.Resizable;
            
            aPanel.SetContentSize(aModalFrame.Size);
            
            // From Mojave on, the appearance always follows the theme, either Aqua or VibrantDark.
            // On older systems it is changed only for a dark theme.
            if (MacVersion.IsMojaveOrHigher())
            {
	            aPanel.Appearance = ((AppTheme)AppThemeImplBase<NSColor>.Singleton).IsLightTheme ? NSAppearance.GetAppearance(NSAppearance.NameAqua) : NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
	            aPanel.InvalidateShadow();

            }
            else if(!((AppTheme)AppThemeImplBase<NSColor>.Singleton).IsLightTheme)
            {
                aPanel.Appearance = NSAppearance.GetAppearance(NSAppearance.NameVibrantDark);
                aPanel.InvalidateShadow();
            }

            // Same close retry as in ShowModal.
            EventHandler aCheckforClosure = (o, e) =>
            {
                if (aFormController.NeedsToClose)
                {
                    aFormController.CloseForm();
                }
            };
            
            aPanel.DidBecomeKey += aCheckforClosure;
            aPanel.DidEndSheet += aCheckforClosure;

            // Closing the window is the single teardown point. It detaches the retry handler,
            // destroys the panel and reports the result.
            aPanel.WillClose += (o, e) =>
                {
                   aPanel.DidBecomeKey -= aCheckforClosure;
                   aPanel.DidEndSheet -= aCheckforClosure;
                   aFormPanel.FormDestroy();
                   
                   if (OnCompletion != null)
                   {
                       OnCompletion(aFormController.FormResult);
                   }
                };
                aParent.AddChildWindow(aPanel, NSWindowOrderingMode.Above);
        }

        /// <summary>
        /// Creates no window, so the caller must embed the returned view. The result is reported on
        /// each Close, and title changes are not forwarded.
        /// </summary>
        public static FormController ShowView (FormMode aMode, FormPanelImpl aFormPanel, CGRect aModalFrame, object aFormObject, bool fShowLabels, Action<FormResult> OnCompletion)
        {
            var aFormController = new FormController(aMode, aFormPanel, aModalFrame, FormWindowType.Dock, fShowLabels);
            aFormController.SetObject(aFormObject);
            aFormController.Close += (sender, e) =>
            {
                if (OnCompletion != null)
                {
                    OnCompletion(aFormController.FormResult);
                }
            };
            
            return aFormController;
        }
	}
}
