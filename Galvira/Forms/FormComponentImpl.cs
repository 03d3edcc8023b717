/*
 * Base class for native AppKit form components. A subclass builds its control and calls
 * SetComponentView, which wraps the control, a label, optional mandatory and accessory buttons and
 * a read-only view in one FormComponentView. Later label, visibility, enabled, validation and
 * layout calls all work on that stored view, so SetComponentView must run first. Text-field
 * subclasses register their field through SetupEditTextEvents, so each edit passes through
 * TextInput; m_fReplacing stops the component from filtering its own write-back a second time.
 * Dispose unhooks these handlers and detaches the wrapper view.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using Galvira.AppBase;

namespace Galvira.Forms
{
	public abstract class FormComponentImpl : FormComponent, IFormComponentLayout
	{
		/// <summary>
		/// Set by SetUpMandatoryButton; while it is null, UpdateValidation does nothing and no
		/// click handler is attached.
		/// </summary>
		private NSButton                 m_aMandatoryButton;
		/// <summary>
		/// Registered by SetupEditTextEvents and kept so Dispose can unhook its Changed and
		/// EditingEnded handlers; stays null for components that do not edit through a plain
		/// NSTextField.
		/// </summary>
		private NSTextField              m_aEditText;
		/// <summary>
		/// True while this class itself is writing into m_aEditText, so the Changed event raised by
		/// that write does not run TextInput again.
		/// </summary>
		private bool					 m_fReplacing;
		private FormComponentView        m_aFormComponentView;
		
		private bool m_fIsResponsibleForLayout = true;

		/// <summary>
		/// Unscaled base for MinHeight; the theme's font scaling is applied on each read.
		/// </summary>
		private nfloat m_nMinDefaultHeight = 24;
 
		//====================================================================================================
		// Constructor & Destructor
		//====================================================================================================

		public FormComponentImpl(FormPanelImpl aPanel) : base(aPanel)
		{
		}

        public virtual nfloat MinHeight => (nfloat)AppTheme.Singleton.ScaleToFontScale((double)m_nMinDefaultHeight);

        public virtual bool HasReadOnlyView => true;

		/// <summary>
		/// Only an NSTextField read-only view receives Text, with null turned into an empty string;
		/// any other view type is left as it is.
		/// </summary>
		public virtual void SetReadOnlyValue(NSView aReadOnly)
		{
			NSTextField aTextField = aReadOnly as NSTextField;
			if (aTextField != null)
				aTextField.StringValue = Text != null ? Text : string.Empty;
		}

		public void SetComponentView(NSView aControl, NSButton aMandatoryButton=null, NSButton aAccessoryButton=null, NSView aReadOnlyView=null)
		{
			// When the component wants a read-only view and the caller supplied none, a
			// selectable, left-aligned label in the primary text colour is made here.
			if(this.HasReadOnlyView==true && aReadOnlyView==null)
				{
					// Create a standard read only text field
					NSTextField aReadOnlyTextView = ElementFactory.CreateLabel(string.Empty, false); 
					aReadOnlyTextView.TextColor = AppTheme.Singleton.ShinyColorTextPrimary;
					aReadOnlyTextView.Selectable = true;
					aReadOnlyTextView.Alignment = NSTextAlignment.Left;
					aReadOnlyView = aReadOnlyTextView;
				}

			FormComponentView aFormComponentView;
			// The label slot always starts as an empty label; its text is filled in later by
			// OnLabelChanged, and it starts hidden while Label is null.
			aFormComponentView = new FormComponentView(FormComponentFactoryImpl.CreateLabel(string.Empty, true), aControl, aMandatoryButton);
			aFormComponentView.Label.Hidden = this.Label == null;
			aFormComponentView.AutoresizingMask = NSViewResizingMask.WidthSizable;

			if (aAccessoryButton != null)
				aFormComponentView.SetRightAccessoryView(aAccessoryButton);
			if (aReadOnlyView != null)
				aFormComponentView.SetReadOnlyView(aReadOnlyView);

			FormComponentView = aFormComponentView;	
		}
		
		protected NSButton CreateMandatoryButton()
		{
			return FormComponentFactoryImpl.CreateManadatoryButton();
		}		

		/// <summary>
		/// A null caption returns null rather than an empty label.
		/// </summary>
		protected NSTextField CreateLabel(string sLabel)
		{
			if (sLabel == null)
				return null;
			
			return FormComponentFactoryImpl.CreateLabel(sLabel, true);
		}

		protected NSButton CreateAccessoryButton(FormAccessory nFormAccessory)
		{	
			// FormAccessory.None yields no button, so SetComponentView adds no right accessory
			// view.
			if (nFormAccessory == FormAccessory.None)
				return null;

			// Create an attribute button
			NSImage aAttribImage = FormIconsSourceCollection.Singleton.GetImage(nFormAccessory);
			
			return CreateAccessoryButton(aAttribImage);
		}

		protected NSButton CreateAccessoryButton(NSImage aImage)
		{
			return FormComponentFactoryImpl.CreateAccessoryButton(aImage);
		}
						
//		//====================================================================================================
//		// IDisposable interface
//		//====================================================================================================

		protected override void Dispose(bool fDisposing)
		{
			if (m_aMandatoryButton != null)
				{
				m_aMandatoryButton.Activated -= MandatoryButton_Clicked;
				}
			
			if(this.m_aEditText!=null)
				{
				this.m_aEditText.Changed -= this.EditText_AfterTextChanged;
				this.m_aEditText.EditingEnded -= this.EditText_FocusChange;
				this.m_aEditText = null;
				}
			
			if(m_aFormComponentView!=null)
				{
				m_aFormComponentView.RemoveFromSuperview();
				m_aFormComponentView = null;
				}
			
			base.Dispose(fDisposing);
		}

//		//====================================================================================================
//		// FormComponent
//		//====================================================================================================

		/// <summary>
		/// Gets a value indicating whether you can add a colon to the label text.
		/// </summary>
		public virtual bool CanLabelAddColon
		{
			get
				{
				return true;
				}
		}

		/// <summary>
		/// Gets a value indicating whether empty label text should be hidden or preserve the display space.
		/// </summary>
		public virtual bool HideEmptyLabel
		{
			get
				{
				return false;
				}
		}

		/// <summary>
		/// Hides the label and returns without calling the base when Label is null, or when it is
		/// empty and HideEmptyLabel is set. Otherwise the label is shown, its text is formatted,
		/// and then base notification and accessibility run.
		/// </summary>
		protected override void OnLabelChanged(EventArgs e)
		{		
			string sLabel = Label != null ? Label : string.Empty;

			NSTextField aLabel = GetLabel();
			if (aLabel == null)
				return;

			// With HideEmptyLabel false, an empty label stays visible with empty text.
			if (this.Label == null || (this.HideEmptyLabel && string.IsNullOrEmpty(this.Label)))
				{
				aLabel.Hidden = true;
				return;
				}
			else
				{
				aLabel.Hidden = false;
				// Default style adds a colon only when one is missing, so "Name" becomes "Name:"
				// and "Name:" is kept as it is; MappingTable appends an arrow. Any other layout
				// style leaves the label text unchanged.
				if (this.CanLabelAddColon && sLabel.Length > 0)
					{
					switch (this.LayoutStyle)
						{
						case FormComponentLayoutStyle.Default:
							if (sLabel[sLabel.Length - 1] != ':')
								aLabel.StringValue = sLabel + ":";
							else
								aLabel.StringValue = sLabel;
							break;

						case FormComponentLayoutStyle.MappingTable:
							aLabel.StringValue = sLabel + "    ➔";
							break;
						}
					}
				else
					{
					aLabel.StringValue = sLabel != null ? sLabel : string.Empty;
					}
				}
			
			base.OnLabelChanged(e);
			this.SetAccessibilty();
		}

		/// <summary>
		/// Subscribes to per-edit changes and end of editing; Dispose relies on the stored field to
		/// remove both handlers.
		/// </summary>
		protected void SetupEditTextEvents(NSTextField aEditText)
		{
			m_aEditText = aEditText;
			m_aEditText.Changed += this.EditText_AfterTextChanged;
			m_aEditText.EditingEnded += this.EditText_FocusChange;
		}

		/// <summary>
		/// Passes the field text and caret position to TextInput, writes the result back with null
		/// turned into an empty string, and puts the caret at the returned position as an empty
		/// selection. The read-only view and accessibility are refreshed on every change, including
		/// changes made during write-back.
		/// </summary>
		private void EditText_AfterTextChanged(object sender, EventArgs e)
		{
			if (m_fReplacing == false)
				{
				m_fReplacing = true;
								
				int nPosition = 0;
				// CurrentEditor exists only while the field is being edited; without it TextInput
				// gets position 0 and no caret is restored.
				if (m_aEditText.CurrentEditor != null)
					{
					nPosition = (int)m_aEditText.CurrentEditor.SelectedRange.Location;
					// The cast requires the concrete component to derive from
					// FormTextBaseComponent; otherwise it throws InvalidCastException.
					string sOut = ((FormTextBaseComponent)this).TextInput(m_aEditText.StringValue, ref nPosition);
					m_aEditText.StringValue = sOut != null ? sOut : string.Empty;
					m_aEditText.CurrentEditor.SelectedRange = new NSRange(nPosition, 0);
					}
				else
					{
					string sOut = ((FormTextBaseComponent)this).TextInput(m_aEditText.StringValue, ref nPosition);
					m_aEditText.StringValue = sOut != null ? sOut : string.Empty;
					}

				m_fReplacing = false;
				}

			// Reads m_aFormComponentView, so SetComponentView must already have run.
			this.SetReadOnlyValue(m_aFormComponentView.ReadOnlyView);	

			this.SetAccessibilty();
		}

		/// <summary>
		/// Used by derived classes that use a standard NSTextField for editing.
		/// </summary>
		/// <param name="sInputText"></param>
		public void SetEditTextInput(string sInputText)
		{
			// Raising m_fReplacing around the write keeps a programmatic value from being filtered
			// by TextInput; with no registered field, only accessibility is updated.
			if (m_aEditText != null)
				{
				m_fReplacing = true;

				m_aEditText.StringValue = sInputText != null ? sInputText : string.Empty;

				SetReadOnlyValue(m_aFormComponentView.ReadOnlyView);

				m_fReplacing = false;
				}

			this.SetAccessibilty();
		}

		private void EditText_FocusChange(object sender, EventArgs e)
		{
			((FormTextBaseComponent)this).LooseFocus();
		}

		/// <summary>
		/// Copies the label's displayed text onto the control's accessibility label and removes the
		/// label from the accessibility tree. Nothing happens until both are non-null, and
		/// GetControl returns null here, so subclasses must override it.
		/// </summary>
		protected virtual void SetAccessibilty()
        {
			NSTextField aLabel = GetLabel();
			NSView aControl = GetControl();
			if (aLabel == null || aControl == null)
				return;

			aControl.AccessibilityLabel = aLabel.StringValue;
			aLabel.AccessibilityElement = false;
			aLabel.AccessibilityDisclosed = false;
		}

		public FormComponentView FormComponentView
		{
			get
				{
				return m_aFormComponentView;
				}
			set
				{
				m_aFormComponentView = value;
				}
		}

		/// <summary>
		/// A null button is stored and gets no handler.
		/// </summary>
		protected void SetUpMandatoryButton(NSButton aButton)
		{
			m_aMandatoryButton = aButton;
			if(aButton != null) 
				m_aMandatoryButton.Activated += this.MandatoryButton_Clicked;
		}

		/// <summary>
		/// Valid hides the button and clears its tooltip. The two failure states show it with the
		/// error text as tooltip and a 16x16 alert icon; other values leave it unchanged.
		/// </summary>
		public override void UpdateValidation(FormComponentValidation nValidation, string sErrorText)
		{			
			if (m_aMandatoryButton == null)
				return;
					
			switch (nValidation)
				{
				case FormComponentValidation.Valid:
					m_aMandatoryButton.Hidden = true;
					m_aMandatoryButton.ToolTip = string.Empty;
					break;

				case FormComponentValidation.MissingMandatory:
					m_aMandatoryButton.Hidden = false;
					m_aMandatoryButton.ToolTip = sErrorText != null ? sErrorText : string.Empty;
					m_aMandatoryButton.Image = Galvira.Mac.Image.Resize(FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", "AlertMandatory"), new CGSize(16,16));
					break;

				case FormComponentValidation.InvalidContent:
					m_aMandatoryButton.Hidden = false;
					m_aMandatoryButton.ToolTip = sErrorText != null ? sErrorText : string.Empty;
					m_aMandatoryButton.Image = Galvira.Mac.Image.Resize(FormIconsSourceCollection.Singleton.GetImage("FormImages.bin", "AlertInvalid"), new CGSize(16,16));
					break;
				}
		}

		/// <summary>
		/// A null ErrorText shows nothing; otherwise the text appears in a popover on the right
		/// edge of the clicked button, which must be an NSButton.
		/// </summary>
		protected virtual void OnMandatoryClicked(object sender)
		{
			string sMandatoryText = ErrorText;
			if (sMandatoryText == null)
				return;

			NSButton aButton = (NSButton)sender;
			NSPopover aPopover = PopoverHelper.GetMandatoryPopover(sMandatoryText);
			aPopover.Show(new CGRect(), aButton, NSRectEdge.MaxXEdge);
		}

		/// <summary>
		/// The wrapper is hidden before the base runs, and the form is laid out last, so layout
		/// sees the new visibility.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (m_aFormComponentView != null)
				m_aFormComponentView.Hidden = !this.Visible;
			base.OnVisibleChanged(e);
			this.Form.Layout();
		}

		public bool IsResponsibleForLayout
		{
			get { return m_fIsResponsibleForLayout; }
			set { m_fIsResponsibleForLayout = value; }
		}

		public virtual nfloat GetComponentHeight()
		{
			// Returns 0 before SetComponentView has run.
			if(m_aFormComponentView!=null)
				return m_aFormComponentView.GetComponentHeight();

			return 0;
		}

        protected override void OnEnabledChanged(EventArgs e)
        {
            // The read-only text is refreshed before the mode switch, so a control that becomes
            // disabled shows its current value.
            if (m_aFormComponentView != null && HasReadOnlyView)
            {
                SetReadOnlyValue(m_aFormComponentView.ReadOnlyView);

                m_aFormComponentView.SetReadOnlyMode(!this.EffectiveEnabled);
                
            }
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Takes width, height and Y from aRect but always pins X to 0, then flags the view for
        /// layout and redraw.
        /// </summary>
        public virtual void SetComponentFrame(CGRect aRect)
        {
			if(this.m_aFormComponentView!=null)
                {
                    this.m_aFormComponentView.SetFrameSize(new CGSize(aRect.Width, aRect.Height));
                    this.m_aFormComponentView.SetFrameOrigin(new CGPoint(0,aRect.Y));
                    this.m_aFormComponentView.NeedsLayout = true;
                    this.m_aFormComponentView.NeedsDisplay = true;
                }
		}
		
		/// <summary>
		/// Default key-view hooks do nothing; components with focusable controls override them to
		/// join the tab chain.
		/// </summary>
		public virtual void InitKeyView()
		{

		}

		public virtual NSView GetKeyView()
		{
			return null;
		}

		public virtual void SetNextKeyView(NSView aView)
		{}

		public virtual NSButton GetAccessoryButton()
		{
			return null;
		}
		
		/// <summary>
		/// Null until SetComponentView has stored a view.
		/// </summary>
		public virtual NSTextField GetLabel()
		{
			return FormComponentView?.Label;
		}

		public virtual NSView GetControl()
		{
			return null;
		}

		#region *** Actions ***

		private void MandatoryButton_Clicked(object sender, EventArgs e)
		{
			this.OnMandatoryClicked(sender);
		}
		
#endregion

	}
}
