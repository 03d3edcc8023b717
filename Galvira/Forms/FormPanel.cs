using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using Galvira.Printing;

namespace Galvira.Forms
{
	/// <summary>
	/// Implements an abstract form panel object.
	/// </summary>
	/// 
	public abstract class FormPanel : IFormHost, IFormMessageBox
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// 
		protected FormPanel()
		{
		}

		/// <summary>
		/// Identifies the host's component factory.
		/// </summary>
		/// 
		public static IFormComponentFactory FormComponentFactory
		{
			// One factory is shared by all panels. It must be set before any Add...Component call,
			// because those calls dereference it.
			get { return g_aComponentFactory; }
			set { g_aComponentFactory = value; }
		}

		/// <summary>
		/// Gets the form controller.
		/// </summary>
		/// 
		public IFormController FormController
		{
			get { return m_aController; }
		}

		/// <summary>
		/// Gets an array of the form components.
		/// </summary>
		/// 
		public FormComponent[] FormComponents
		{
			// Returns a copy, so changing the array does not change the panel.
			get { return m_vFormComponents.ToArray(); }
		}

		/// <summary>
		/// Gets the number of form components.
		/// </summary>
		/// 
		public int FormComponentCount
		{
			get { return m_vFormComponents.Count; }
		}

		/// <summary>
		/// Gets the form object.
		/// </summary>
		/// 
		public object FormObject
		{
			get { return m_aObject; }
		}

		/// <summary>
		/// Gets or sets form title icon name.
		/// </summary>
		/// 
		public string FormIconName
		{
			get { return m_sIconName; }
			set
			{
				if (value != m_sIconName)
				{
					m_sIconName = value;
					OnFormIconNameChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Occurs when the form icon's name changes.
		/// </summary>
		/// 
		public event EventHandler FormIconNameChanged;
		
		/// <summary>
		/// Gets or sets form title.
		/// </summary>
		/// 
		public string FormTitle
		{
			get { return m_sTitle; }
			set
			{
				if (value != m_sTitle)
				{
					m_sTitle = value;
					OnFormTitleChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Occurs when the form title changes.
		/// </summary>
		/// 
		public event EventHandler FormTitleChanged;
		
		/// <summary>
		/// Gets or sets the width hint for the form panel.
		/// </summary>
		/// 
		public FormWidthHint FormWidthHint
		{
			get { return m_nWidthHint; }
			set { m_nWidthHint = value; }
		}
		
		/// <summary>
		/// Gets or sets on whether the form is enabled for user actions.
		/// </summary>
		/// 
		public bool FormEnabled
		{
			get
			{
				return m_fEnabled;
			}
			set
			{
				// OnFormEnable runs before m_fEnabled changes, so overrides still see the old
				// FormEnabled. Components are then notified and the toolbar visibility change is
				// announced, since that visibility depends on FormEnabled. On enabling, the
				// default component is selected.
				if (m_fEnabled == value) return;

				this.OnFormEnable(value);
				
				m_fEnabled = value;
				
				foreach (FormComponent aFormComponent in m_vFormComponents)
				{
					aFormComponent.FormEnabledChanged();
				}
				this.OnFormToolbarVisibleChanged(EventArgs.Empty);

				if (m_fEnabled)
				{
					SelectFormDefaultComponent();
				}
			}
		}
		
		/// <summary>
		/// Gets whether the form is in a valid state to be accepted by the user.
		/// </summary>
		/// 
		public bool FormAcceptable
		{
			get
			{
				return m_fAcceptable;
			}
			private set
			{
				if (value != m_fAcceptable)
				{
					m_fAcceptable = value;
					OnFormAcceptableChanged(EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Occurs when the form's acceptability changes.
		/// </summary>
		/// 
		public event EventHandler FormAcceptableChanged;

		/// <summary>
		/// Occurs when the visibility of the form toolbar changes.
		/// </summary>
		/// 
		public event EventHandler FormToolbarVisibleChanged;

		/// <summary>
		/// Occurs when a form component has been modified.
		/// </summary>
		/// 
		public event EventHandler FormModified;

		/// <summary>
		/// Occurs after the form has been submitted.
		/// </summary>
		/// 
		public event EventHandler<FormPanelEventArgs> FormSubmitted;

		/// <summary>
		/// Occurs when the form is destroyed.
		/// </summary>
		/// 
		public event EventHandler FormDestroyed;
		
		/// <summary>
		/// Gets whether the form is currently filling-in controls.
		/// </summary>
		/// 
		public bool FormFillingIn
		{
			// The panel also counts as filling in until FormCreated runs. This suppresses
			// validation and modification notices during construction.
			get { return m_nFillingIn > 0 || !m_fCreated; }
		}
		
		/// <summary>
		/// Marks the beginning of a fill-in transaction.
		/// </summary>
		/// 
		public void FormBeginFillingIn()
		{
			// Nestable counter. Every begin needs a matching end.
			m_nFillingIn++;
		}
		
		/// <summary>
		/// Marks the end of a fill-in transaction.
		/// </summary>
		/// 
		public void FormEndFillingIn()
		{
			// Only the end that brings the counter back to 0 revalidates, once for the whole
			// transaction.
			if (--m_nFillingIn == 0)
			{
				FormRevalidateComponents();
			}
		}
		
		/// <summary>
		/// Protocol method to notify the panel of its controller has been set. Called by a controller after
		/// the panel is created.
		/// </summary>
		/// 
		public void FormCreated(IFormController aController)
		{
			m_aController = aController;
			// Must be set before revalidating, because otherwise FormFillingIn is still true and
			// revalidation returns at once.
			m_fCreated = true;

			FormRevalidateComponents();
			SelectFormDefaultComponent();
		}
		
		/// <summary>
		/// Protocol method called by a controller to fill the controls with their initial values from
		/// the form object.
		/// </summary>
		/// 
		public void FormFillIn(object aObject)
		{
			// The object is stored before OnFormFillIn so that overrides, FormReadOut and
			// FormValidate all work on the same object. Bracketing the fill-in avoids one
			// revalidation per component and ends with a single revalidation.
			m_aObject = aObject;

			FormBeginFillingIn();
			OnFormFillIn(aObject);
			FormEndFillingIn();
		}
		
		/// <summary>
		/// Protocol method called by a controller to read in the values of the controls into the form object.
		/// </summary>
		/// 
		public void FormReadOut(bool fAddObject)
		{
			OnFormReadOut(m_aObject);

			foreach (FormComponent aComponent in m_vFormComponents)
			{
				// Only enabled and visible components are told their value was used, which is the
				// same set that validation checks.
				if (aComponent.Enabled && aComponent.Visible)
				{
					aComponent.OnValueUsed();
				}
			}
			
			if (fAddObject)
			{
				OnFormAddObject(m_aObject);
			}
		}
		
		/// <summary>
		/// Revalidates all controls on the panel and determines whether the panel is acceptable.
		/// </summary>
		/// 
		public void FormRevalidateComponents()
		{
			// Skipped while filling in or before creation. FormEndFillingIn and FormCreated call
			// it again afterwards.
			if (this.FormFillingIn) return;
			
			// FormAcceptable needs every mandatory field filled and then OnFormAcceptable to
			// agree. Invalid content in a non-empty field marks the component but leaves
			// FormAcceptable untouched.
			bool fMandatoryCheck = true;
			
			foreach (FormComponent aComponent in m_vFormComponents)
			{
				FormComponentValidation nValidation = FormComponentValidation.Valid;
				string sErrorText = null;

				// Hidden or disabled components are reset to Valid with no error text.
				if (aComponent.Enabled && aComponent.Visible)
				{
					if (!aComponent.Validate())
					{
						nValidation = FormComponentValidation.InvalidContent;
						sErrorText = aComponent.ErrorText;

						// A mandatory field counts as missing only when Validate failed and Text
						// is empty.
						if (aComponent.Mandatory && string.IsNullOrEmpty(aComponent.Text))
						{
							fMandatoryCheck = false;	// Missing mandatory field
							nValidation = FormComponentValidation.MissingMandatory;
						}
					}
				}

				aComponent.UpdateValidation(nValidation, sErrorText);
			}

			if (fMandatoryCheck)
			{
				fMandatoryCheck = this.OnFormAcceptable();
			}

			this.FormAcceptable = fMandatoryCheck;
			
			if (this.m_aController != null)
			{
				this.m_aController.FormRevalidated();
			}
		}
		
		/// <summary>
		/// May be called by a form component when its value has been changed, but not by the user.
		/// </summary>
		/// 
		public void FormComponentValueChanged(FormComponent aComponent)
		{
			// Changes made during fill-in are ignored entirely: there is no revalidation, no
			// controller notice and no FormModified event.
			if (!this.FormFillingIn)
			{
				FormRevalidateComponents();

				if (this.m_aController != null)
				{
					this.m_aController.FormModified();
				}

				OnFormModified(EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Validates the form, returning an string describing the reason whey it's not valid, or null if valid.
		/// </summary>
		/// 
		public string FormValidate(out FormComponent aErrorComponent)
		{
			// Builds one line per failing enabled and visible component, prefixed with the
			// component name when it has one, followed by the panel's own message. Example:
			// "Amount: Required". Returns null only when nothing was appended. aErrorComponent is
			// the first failing component.
			StringBuilder aErrorText = new StringBuilder();
			
			aErrorComponent = null;
			
			foreach (FormComponent aComponent in m_vFormComponents)
			{
				if (aComponent.Enabled && aComponent.Visible)
				{
					if (!aComponent.Validate())
					{
						if (!string.IsNullOrEmpty(aComponent.Name))
						{
							aErrorText.Append(aComponent.Name + ": ");
						}
						aErrorText.AppendLine(aComponent.ErrorText);
						
						if (aErrorComponent == null)
						{
							aErrorComponent = aComponent;
						}
					}
				}
			}
			
			string sMessageText = OnFormValidate(m_aObject);
			if (sMessageText != null)
			{
				aErrorText.AppendLine(sMessageText);
			}

			if (aErrorText.Length > 0)
				return aErrorText.ToString();
			
			return null;
		}
		
		/// <summary>
		/// Submits the form to the controller, after doing a read out of all the viable components. Called by a UI.
		/// </summary>
		/// 
		public void FormSubmit(bool fAddObject)
		{
			// On failure the first failing component is selected and the text is shown. On success
			// OnFormSubmit receives the controller's FormSubmitted as the close action, so the
			// controller must already be set by FormCreated.
			FormComponent aErrorComponent = null;
			string sErrorText = this.FormValidate(out aErrorComponent);

			if (sErrorText != null)
			{
				if (aErrorComponent != null)
				{
					aErrorComponent.Select();
				}

				ShowInfo(null, sErrorText, null);
			}
			else
			{
				OnFormSubmit(m_aObject, fAddObject, m_aController.FormSubmitted);
			}
		}
		
		/// <summary>
		/// Convenience method.
		/// </summary>
		/// 
		public void FormSubmit()
		{
			FormSubmit(false);
		}

		/// <summary>
		/// Cancels the form, called by the user. Might be the user can also close the form normally.
		/// </summary>
		/// 
		public void FormCancel()
		{
			// Requires a controller, so it only works between FormCreated and FormDestroy.
			m_aController.FormCancelled();
		}
		
		/// <summary>
		/// Destroys the form.
		/// </summary>
		/// 
		public void FormDestroy()
		{
			// OnFormDestroy runs first, while the components still exist. The components are then
			// disposed and the panel state is reset to its pre-creation values. FormDestroyed is
			// raised once and its handlers are cleared, so a second destroy raises nothing.
			this.OnFormDestroy();
			
			foreach (FormComponent aComponent in m_vFormComponents)
			{
				aComponent.Dispose();
			}
			m_vFormComponents.Clear();

			foreach (FormToolbarComponent aComponent in m_vToolbarComponents)
			{
				aComponent.Dispose();
			}
			m_vToolbarComponents.Clear();

			m_aController = null;
			m_fCreated = false;
			m_fEnabled = false;
			m_fAcceptable = false;
			m_fInCheckBoxGroup = false;
			m_nGridColumns = 0;
			m_nGridBaseIndex = 0;
			m_nFillingIn = 0;
			m_aObject = null;
			m_aDefaultComponent = null;
			
			if (this.FormDestroyed != null)
			{
				this.FormDestroyed(this, EventArgs.Empty);
				this.FormDestroyed = null;
			}
		}
		
		public FormComponent FormComponentFindByTag(object aTag)
		{
			if (aTag == null)
				return null;

			foreach (FormComponent aComponent in m_vFormComponents)
			{
				// Compares with the tag's Equals. A component with a null tag never matches.
				if (aComponent.Tag != null && aComponent.Tag.Equals(aTag))
					return aComponent;
			}

			return null;
		}
		
		protected void SetDefaultComponent(FormComponent aComponent)
		{
			m_aDefaultComponent = aComponent;
		}
		
		/// <summary>
		/// Returns the preferred default if it is still visible, enabled and selectable. Otherwise
		/// it returns the first such component in the order added, or null if there is none.
		/// </summary>
		protected FormComponent GetDefaultComponent()
		{
			Func<FormComponent, bool> __IsSelectable = (aComponent) =>
			{
				return aComponent != null && aComponent.Visible && aComponent.Enabled && aComponent.Selectable;
			};
			
			FormComponent aSelectableComponent = m_aDefaultComponent;

			if (!__IsSelectable(aSelectableComponent))
			{
				aSelectableComponent = null;
				foreach (FormComponent aComponent in m_vFormComponents)
				{
					if (__IsSelectable(aComponent))
					{
						aSelectableComponent = aComponent;
						break;
					}
				}
			}

			return aSelectableComponent;
		}

		public void SelectFormDefaultComponent()
		{
			// Does nothing while the form is disabled.
			if (this.FormEnabled)
			{
				FormComponent aSelectableComponent = this.GetDefaultComponent();

				if (aSelectableComponent != null)
				{
					aSelectableComponent.Select();
				}
			}
		}

		public void SelectNextComponent(FormComponent aComponent)
		{
			if (this.FormEnabled)
			{
				FormComponent aSelectableComponent = this._GetNextSelectableComponent(aComponent);
	
				if (aSelectableComponent != null)
				{
					aSelectableComponent.Select();
				}
			}
		}

		/// <summary>
		/// Called when the form icon name changes.
		/// </summary>
		/// 
		protected virtual void OnFormIconNameChanged(EventArgs e)
		{
			if (this.FormIconNameChanged != null)
			{
				this.FormIconNameChanged(this, e);
			}
		}
		
		protected virtual void OnFormTitleChanged(EventArgs e)
		{
			if (this.FormTitleChanged != null)
			{
				this.FormTitleChanged(this, e);
			}
		}

		/// <summary>
		/// Called when there's a change to the form acceptability.
		/// </summary>
		/// 
		protected virtual void OnFormAcceptableChanged(EventArgs e)
		{
			if (this.FormAcceptableChanged != null)
			{
				this.FormAcceptableChanged(this, e);
			}
		}
		
		/// <summary>
		/// Called when there's a change to the form toolbar visibility.
		/// </summary>
		/// 
		protected virtual void OnFormToolbarVisibleChanged(EventArgs e)
		{
			if (this.FormToolbarVisibleChanged != null)
			{
				this.FormToolbarVisibleChanged(this, e);
			}
		}

		/// <summary>
		/// Invoked when a form component has been modified by the user.
		/// </summary>
		/// 
		protected virtual void OnFormModified(EventArgs e)
		{
			if (this.FormModified != null)
			{
				this.FormModified(this, e);
			}
		}

		/// <summary>
		/// Gets the button to show on the left side of a wizard page.
		/// </summary>
		/// 
		public virtual FormWizardButton FormWizardLeftButton
		{
			get
			{
				FormWizard aWizard = m_aObject as FormWizard;
				if (aWizard != null)
				{
					// Back only when the wizard has panel history, and Cancel on its first page.
					if (aWizard.PanelHistoryCount > 0)
						return FormWizardButton.Back;
					else
						return FormWizardButton.Cancel;
				}
				return FormWizardButton.Cancel;
			}
		}

		/// <summary>
		/// Gets the button to show on the right side of a wizard page.
		/// </summary>
		/// 
		public virtual FormWizardButton FormWizardRightButton
		{
			get { return FormWizardButton.Next; }
		}

		public virtual string FormSubmitButtonText
		{
			get { return null; }
		}

		public virtual string FormCancelButtonText
		{
			get { return null; }
		}

		public virtual bool FormPrintable(object aObject)
		{
			return false;
		}

		public virtual ReportPageFormat FormPageFormat
		{
			get { return ReportPageFormat.DefaultPortraitA4; }
		}

		public virtual ReportDocument FormCreateReport(object aObject)
		{
			return null;
		}

		protected virtual void OnFormDestroy()
		{
		}

		protected virtual void OnFormFillIn(object aObject)
		{
		}

		protected virtual void OnFormReadOut(object aObject)
		{
		}

		protected virtual void OnFormAddObject(object aObject)
		{
		}

		protected virtual string OnFormValidate(object aObject)
		{
			return null;
		}

		/// <summary>
		/// Default order: read the values out, close the form, then raise FormSubmitted. An
		/// override decides itself whether and when to call fnCloseForm.
		/// </summary>
		protected virtual void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			FormReadOut(fAddObject);
			fnCloseForm();

			if (this.FormSubmitted != null)
			{
				this.FormSubmitted(this, new FormPanelEventArgs(aObject));
			}
		}

		protected virtual bool OnFormAcceptable()
		{
			return true;
		}

		protected virtual void OnFormEnable(bool fEnable)
		{
		}

		public virtual void ShowSelection(string sTitle, IFormSelectorItem[] vItems, FormComponent aSender, Action<int> fnSelectionCallback)
		{
			FormPanel aSelectionPanel = new FormSelectionPanel(sTitle, vItems, fnSelectionCallback);
			ShowForm(aSelectionPanel, (object)null, FormMode.OkCancel);
		}

		protected virtual void BeginCheckBoxGroup()
		{
			m_fInCheckBoxGroup = true;
		}

		protected virtual void EndCheckBoxGroup()
		{
			m_fInCheckBoxGroup = false;
		}

		internal virtual bool InCheckBoxGroup
		{
			get { return m_fInCheckBoxGroup; }
		}

		protected virtual void BeginGrid(int nColumns)
		{
			// The grid position is derived from how many components were added since BeginGrid.
			// Example: BeginGrid(3) with 5 components already added gives, after 4 more, column (9
			// - 5) % 3 = 1 and row (9 - 5) / 3 = 1.
			m_nGridColumns = nColumns;
			m_nGridBaseIndex = m_vFormComponents.Count;
		}

		protected virtual void EndGrid()
		{
			m_nGridColumns = 0;
			m_nGridBaseIndex = 0;
		}

		internal int CurrentGridColumn
		{
			get
			{
				// -1 outside a grid.
				if (m_nGridColumns == 0)
					return -1;
				return (m_vFormComponents.Count - m_nGridBaseIndex) % m_nGridColumns;
			}
		}

		internal int CurrentGridRow
		{
			get
			{
				if (m_nGridColumns == 0)
					return -1;
				return (m_vFormComponents.Count - m_nGridBaseIndex) / m_nGridColumns;
			}
		}

		public virtual void NextColumn()
		{
		}

		public FormComponent AddHeader(string sHeader)
		{
			return g_aComponentFactory.AddHeader(this, sHeader);
		}

		protected FormComponent AddSmallText(string sText, FormTextAlignment nAlignment)
		{
			return g_aComponentFactory.AddSmallText(this, sText, nAlignment);
		}

		protected FormComponent AddSmallText(string sText)
		{
			return AddSmallText(sText, FormTextAlignment.Left);
		}

		protected FormComponent AddDivider()
		{
			return g_aComponentFactory.AddDivider(this);
		}

		protected FormBannerComponent AddBannerComponent()
		{
			return g_aComponentFactory.AddBannerComponent(this);
		}

		protected FormStaticComponent AddStaticComponent(string sLabel = null, string sText = null)
		{
			return g_aComponentFactory.AddStaticComponent(this, sLabel, sText);
		}

		protected FormTextComponent AddTextComponent(string sLabel, FormTextInputMode nInputMode = FormTextInputMode.Text, FormAccessory nAccessory = FormAccessory.None)
		{
			return g_aComponentFactory.AddTextComponent(this, sLabel, nInputMode, nAccessory);
		}

		protected FormTextComponent AddMultilineTextComponent(string sLabel)
		{
			return g_aComponentFactory.AddMultilineTextComponent(this, sLabel);
		}

		protected FormTextComponent AddTeletypeTextComponent()
		{
			return g_aComponentFactory.AddTeletypeTextComponent(this);
		}

		protected FormPasswordComponent AddPasswordComponent(string sLabel)
		{
			return g_aComponentFactory.AddPasswordComponent(this, sLabel);
		}

		protected FormPasswordRevealerComponent AddPasswordRevealerComponent(string sLabel, FormAccessory nAccessory = FormAccessory.None)
		{
			return g_aComponentFactory.AddPasswordRevealerComponent(this, sLabel, nAccessory);
		}

		protected FormDecimalComponent AddDecimalComponent(string sLabel)
		{
			return g_aComponentFactory.AddDecimalComponent(this, sLabel);
		}

		protected FormCheckBoxComponent AddCheckBoxComponent(string sLabel, string sCheckBoxText)
		{
			return g_aComponentFactory.AddCheckBoxComponent(this, sLabel, sCheckBoxText);
		}

		protected FormDateComponent AddDatePickerComponent(string sLabel)
		{
			return g_aComponentFactory.AddDatePickerComponent(this, sLabel);
		}

		protected FormSelectorComponent AddSelectorComponent(string sLabel = null)
		{
			return g_aComponentFactory.AddSelectorComponent(this, sLabel);
		}

		protected FormListBoxComponent AddListBoxComponent(string sLabel)
		{
			return g_aComponentFactory.AddListBoxComponent(this, sLabel);
		}

		protected FormButtonComponent AddButtonComponent(string sLabel, string sButtonText)
		{
			return g_aComponentFactory.AddButtonComponent(this, sLabel, sButtonText);
		}

		protected FormActionButtonComponent AddActionButtonComponent()
		{
			return g_aComponentFactory.AddActionButtonComponent(this);
		}

		protected FormNotificationComponent AddNotificationComponent()
		{
			return g_aComponentFactory.AddNotificationComponent(this);
		}

		protected FormSeekBarComponent AddSeekBarComponent(string sLabel = null)
		{
			return g_aComponentFactory.AddSeekBarComponent(this, sLabel);
		}

		protected FormFilePickerComponent AddFilePickerComponent(string sLabel)
		{
			return g_aComponentFactory.AddFilePickerComponent(this, sLabel);
		}

		protected FormFolderPickerComponent AddFolderPickerComponent(string sLabel = null)
		{
			return g_aComponentFactory.AddFolderPickerComponent(this, sLabel);
		}

		protected FormFileSaveComponent AddFileSaveComponent(string sLabel)
		{
			return g_aComponentFactory.AddFileSaveComponent(this, sLabel);
		}

		protected FormCalcPadComponent AddCalcPadComponent(string sLabel)
		{
			return g_aComponentFactory.AddCalcPadComponent(this, sLabel);
		}

		protected FormCalcPadComponent AddDebitCreditCalcPadComponent(string sLabel)
		{
			FormCalcPadComponent aComponent = g_aComponentFactory.AddCalcPadComponent(this, sLabel);
			// Same calc pad, offered with the debit and credit prefixes.
			aComponent.PrefixChoices = FormCalcPadComponent.DebitCreditStrings;
			return aComponent;
		}

		protected FormAvatarComponent AddAvatarComponent()
		{
			return g_aComponentFactory.AddAvatarComponent(this);
		}

		protected FormQRImageComponent AddQRImageComponent(FormAccessory nAccessory = FormAccessory.None)
		{
			return g_aComponentFactory.AddQRImageComponent(this, nAccessory);
		}

		protected FormImageSelectorComponent AddImageSelectorComponent(string sLabel)
		{
			return g_aComponentFactory.AddImageSelectorComponent(this, sLabel);
		}

		/// <summary>
		/// Adds a form component to the panel.
		/// </summary>
		/// 
		public virtual void AddComponent(FormComponent aComponent)
		{
			m_vFormComponents.Add(aComponent);
			// Notified right away so that the new component matches the current FormEnabled.
			aComponent.FormEnabledChanged();
		}

		/// <summary>
		/// Gets an array of the toolbar components.
		/// </summary>
		/// 
		public FormToolbarComponent[] FormToolbarComponents
		{
			get { return m_vToolbarComponents.ToArray(); }
		}

		/// <summary>
		/// Gets whether the form toolbar should be visible.
		/// </summary>
		/// 
		public bool FormToolbarVisible
		{
			get
			{
				// The toolbar is hidden whenever the form is disabled, whatever its components
				// say.
				if (!this.FormEnabled)
					return false;

				foreach (FormToolbarComponent aComponent in m_vToolbarComponents)
				{
					if (aComponent.Visible)
						return true;
				}

				return false;
			}
		}

		protected virtual void AddToolbarComponent(FormToolbarComponent aToolbarComponent)
		{
			// Any visibility change of a toolbar component is raised again as the panel's toolbar
			// visibility event.
			aToolbarComponent.VisibleChanged += (sender, args) =>
			{
				OnFormToolbarVisibleChanged(EventArgs.Empty);
			};
			m_vToolbarComponents.Add(aToolbarComponent);
			OnFormToolbarVisibleChanged(EventArgs.Empty);
		}

		protected FormComponent _GetNextSelectableComponent(FormComponent aCurrentComponent)
		{
			Func<FormComponent, bool> __IsSelectable = (aComponent) =>
			{
				return aComponent != null && aComponent.Visible && aComponent.Enabled && aComponent.Selectable;
			};

			FormComponent aSelectableComponent = null;
			// Searches forward only, without wrapping. Returns null when the current component is
			// not on the panel or when no selectable component follows it.
			int nIndex = m_vFormComponents.IndexOf(aCurrentComponent);

			if (nIndex >= 0)
			{
				for (int i = nIndex + 1; i < m_vFormComponents.Count; i++)
				{
					FormComponent aComponent = m_vFormComponents[i];
					if (__IsSelectable(aComponent))
					{
						aSelectableComponent = aComponent;
						break;
					}
				}
			}

			return aSelectableComponent;
		}

		protected abstract void OnFormCreate();
		public abstract void ShowAlert(string sTitle, string sMessage, Action aCallBackCompletion = null);
		public abstract void ShowInfo(string sTitle, string sMessage, Action aCallBackCompletion = null);
		public abstract void ShowConfirm(string sTitle, string sMessage, Action aConfirmedCallBack, Action aCancelledCallBack = null);
		public abstract void ShowPrompt(string sCaption, string sDescription);
		public abstract void ShowPrompt(string sCaption, string sDescription, string sCancel, Action fnOnCancel);
		public abstract void HidePrompt();
		public abstract void ShowForm(FormPanel aPanel, object aObject, FormMode nMode);
		public abstract void ShowWizard(FormWizard aWizard);
		public abstract void InvokeUI(Action fnAction);
		public abstract void SelectFile(string sFilePath, string sCaption, string sFileTypeName, string[] vsAllowedFileTypes, string[] vsExcludeFileTypes, Action<string> fnFileSelected, Action fnCancel);
		public abstract void SaveFileAs(object aObjectToSave, string sCaption, string sFileTypeName, string sDefaultFileName, string sDefaultFileExtension, string sDefaultDestinationDirectory, Action<Stream, object, string> fnSaveFileToStream, Action fnCancel);
		public abstract void ShowForm(FormPanel aFormPanel, object[] vFormObjects, int nStartIndex, FormMode nFormMode);
		public abstract void ShowSettings(FormPanel[] vPanels, string sCaption, object aSettingsObject, FormMode nFormMode);
		public abstract void PrintReport(ReportDocument aReport, ReportPageFormat aPageFormat);
		public abstract void ShowPDF(string sFileName);
		protected abstract FormToolbarComponent AddToolbarComponent(FormButtonKind nKind);
		
		// Private data
		private string m_sIconName;
		private string m_sTitle;
		private FormWidthHint m_nWidthHint;
		private IFormController m_aController;
		private bool m_fCreated;
		private bool m_fEnabled;
		private bool m_fAcceptable;
		private bool m_fInCheckBoxGroup;
		private int m_nGridColumns;
		private int m_nGridBaseIndex;
		private int m_nFillingIn;
		private object m_aObject;
		private FormComponent m_aDefaultComponent;
		private List<FormComponent> m_vFormComponents = new List<FormComponent>();
		private List<FormToolbarComponent> m_vToolbarComponents = new List<FormToolbarComponent>();
		private static IFormComponentFactory g_aComponentFactory;
	}

	/// <summary>
	/// Delegate object for event handlers that need to return information about the panel.
	/// </summary>
	/// 
	public class FormPanelEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the form object.
		/// </summary>
		/// 
		public object FormObject
		{
			get { return m_aFormObject; }
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// 
		public FormPanelEventArgs(object aFormObject)
		{
			m_aFormObject = aFormObject;
		}
		
		// Private data
		private object m_aFormObject;
	}
}
