using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
	{
	/// <summary>
	/// The Mac password field with a reveal button: the password is masked until the user presses the button,
	/// which shows it in plain text (and masks it again on the next press).
	/// </summary>
	public class FormPasswordRevealerComponentImpl : FormPasswordRevealerComponent
		{
		/// <summary>
		/// Both text fields share one container, and only one of them is shown at a time.
		/// </summary>
		private NSView m_aFieldsView;
		private NSSecureTextField m_aSecureField;
		private NSTextField m_aPlainField;
		private NSButton m_aRevealButton;
		private NSButton m_aMandatoryButton;
		private bool m_fRevealed;
		private bool m_fHasTextTitle;
		/// <summary>
		/// Set while the code itself writes a field's text, so PlainField_Changed ignores that
		/// write and does not feed it back through TextInput.
		/// </summary>
		private bool m_fUpdating;

		/// <summary>
		/// Creates the field on its panel; <paramref name="nAccessory"/> is the icon of the reveal button (None: a text button).
		/// </summary>
		public FormPasswordRevealerComponentImpl(FormAccessory nAccessory, FormPanelImpl aPanel) : base(aPanel)
			{
			m_aSecureField = FormComponentFactoryImpl.CreatePasswordField();
			m_aPlainField = FormComponentFactoryImpl.CreateTextField();
			// Starts hidden to match m_fRevealed being false; _VisibleField relies on the shown
			// field matching that flag.
			m_aPlainField.Hidden = true;

			nfloat nHeight = FormComponentFactoryImpl.DefaultHeight_Textbox;
			m_aFieldsView = new NSView(new CGRect(0, 0, 0, nHeight))
				{
				AutoresizingMask = NSViewResizingMask.WidthSizable,
				AutoresizesSubviews = true
				};
			// The fields are stacked on the same frame and resize with the container, so switching
			// between them only toggles Hidden.
			foreach (NSTextField aField in new NSTextField[] { m_aSecureField, m_aPlainField })
				{
				aField.Frame = new CGRect(0, 0, 0, nHeight);
				aField.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
				m_aFieldsView.AddSubview(aField);
				}

			if (nAccessory == FormAccessory.None)
				{
				m_aRevealButton = FormComponentFactoryImpl.CreateButton(Txt.Get("FormPasswordRevealerComponent_Show"));
				m_fHasTextTitle = true;
				}
			else
				{
				m_aRevealButton = CreateAccessoryButton(nAccessory);
				m_aRevealButton.Title = Txt.Get("FormPasswordRevealerComponent_Show");
				m_aRevealButton.ImagePosition = NSCellImagePosition.ImageOnly;
				}
			// Keeps the button pinned to the right edge when the width changes.
			m_aRevealButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
			m_aMandatoryButton = CreateMandatoryButton();

			SetComponentView(m_aFieldsView, m_aMandatoryButton, m_aRevealButton, null);
			SetUpMandatoryButton(m_aMandatoryButton);
			// Only the secure field is wired to the edit-text events; edits in the plain field
			// reach TextInput through PlainField_Changed.
			SetupEditTextEvents(m_aSecureField);

			m_aPlainField.Changed += PlainField_Changed;
			m_aPlainField.EditingEnded += PlainField_EditingEnded;
			m_aRevealButton.Activated += RevealButton_Activated;

			SetAccessibilty();
			_RefreshEnabledState();
			}

		/// <summary>
		/// A password has no read-only text.
		/// </summary>
		public override bool HasReadOnlyView => false;

		/// <summary>
		/// Removes the handlers of the views.
		/// </summary>
		protected override void Dispose(bool fDisposing)
			{
			if (m_aPlainField != null)
				{
				m_aPlainField.Changed -= PlainField_Changed;
				m_aPlainField.EditingEnded -= PlainField_EditingEnded;
				}
			if (m_aRevealButton != null)
				{
				m_aRevealButton.Activated -= RevealButton_Activated;
				}
			base.Dispose(fDisposing);
			}

		/// <summary>
		/// True while the password shows in plain text.
		/// </summary>
		public bool Revealed
			{
			get { return m_fRevealed; }
			}

		/// <summary>
		/// Shows the text in both fields.
		/// </summary>
		protected override void SetInput(string sInputText)
			{
			SetEditTextInput(sInputText);
			// Without the flag, this write would run PlainField_Changed and pass the text through
			// TextInput a second time.
			m_fUpdating = true;
			m_aPlainField.StringValue = sInputText ?? string.Empty;
			m_fUpdating = false;
			}

		/// <summary>
		/// Shows the hint in both fields.
		/// </summary>
		protected override void OnHintChanged(EventArgs e)
			{
			m_aSecureField.Cell.SetPlaceHolderColorText(Hint ?? string.Empty);
			m_aPlainField.Cell.SetPlaceHolderColorText(Hint ?? string.Empty);
			base.OnHintChanged(e);
			}

		/// <summary>
		/// Puts the focus into the visible field.
		/// </summary>
		public override void Select()
			{
			NSTextField aField = _VisibleField;
			if (aField.Window != null)
				{
				aField.Window.MakeFirstResponder(aField);
				}
			}

		/// <summary>
		/// The view that holds both fields.
		/// </summary>
		public override NSView GetControl()
			{
			return m_aFieldsView;
			}

		/// <summary>
		/// The height of a text field.
		/// </summary>
		public override nfloat GetComponentHeight()
			{
			// Both fields take the height the secure field fits to.
			m_aSecureField.SizeToFit();
			nfloat nHeight = m_aSecureField.Frame.Height;
			nfloat nWidth = m_aFieldsView.Frame.Width;
			// Until the component sits in a form view, the container keeps its current width.
			if (FormComponentView != null && Form.FormView != null)
				{
				nWidth = FormComponentView.GetControlWidth(Form.FormView.Frame.Width);
				}
			m_aFieldsView.SetFrameSize(new CGSize(nWidth, nHeight));
			m_aSecureField.Frame = new CGRect(0, 0, nWidth, nHeight);
			m_aPlainField.Frame = new CGRect(0, 0, nWidth, nHeight);
			return nHeight;
			}

		/// <summary>
		/// Tab goes from the field to the reveal button.
		/// </summary>
		public override void InitKeyView()
			{
			// Either field may be the visible one, so both lead to the button.
			m_aSecureField.NextKeyView = m_aRevealButton;
			m_aPlainField.NextKeyView = m_aRevealButton;
			}

		/// <summary>
		/// The visible field takes the focus.
		/// </summary>
		public override NSView GetKeyView()
			{
			return _VisibleField;
			}

		/// <summary>
		/// The view after the reveal button in the Tab order.
		/// </summary>
		public override void SetNextKeyView(NSView aView)
			{
			m_aRevealButton.NextKeyView = aView;
			}

		/// <summary>
		/// The reveal button can be pressed when the field is enabled, or always if <see cref="FormPasswordRevealerComponent.AccessoryButtonIsAlwaysEnabled"/>.
		/// </summary>
		public override bool AccessoryButtonIsAlwaysEnabled
			{
			get { return base.AccessoryButtonIsAlwaysEnabled; }
			set
				{
				base.AccessoryButtonIsAlwaysEnabled = value;
				_RefreshEnabledState();
				}
			}

		/// <summary>
		/// Enables or disables the fields and the button.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
			{
			_RefreshEnabledState();
			base.OnEnabledChanged(e);
			}

		// USER EVENTS
		// ---------------------------------------------------------------------------
		private void RevealButton_Activated(object sender, EventArgs e)
			{
			// Toggled before OnAccessoryClick, so handlers already see the new Revealed value.
			_SetRevealed(!m_fRevealed);
			OnAccessoryClick();
			}

		private void PlainField_Changed(object sender, EventArgs e)
			{
			if (m_fUpdating)
				{
				return;
				}
			m_fUpdating = true;
			int nPosition = m_aPlainField.StringValue.Length;
			string sOut = TextInput(m_aPlainField.StringValue, ref nPosition) ?? string.Empty;
			// The text is written back only when TextInput changed it; the flag keeps that write
			// from running this handler again.
			if (sOut != m_aPlainField.StringValue)
				{
				m_aPlainField.StringValue = sOut;
				}
			// Keeps the secure field holding the accepted text, so hiding the password shows the
			// same value.
			m_aSecureField.StringValue = sOut;
			m_fUpdating = false;
			}

		private void PlainField_EditingEnded(object sender, EventArgs e)
			{
			LooseFocus();
			}

		// INTERNAL
		// ---------------------------------------------------------------------------
		private NSTextField _VisibleField
			{
			get { return m_fRevealed ? m_aPlainField : m_aSecureField; }
			}

		private void _SetRevealed(bool fRevealed)
			{
			m_fRevealed = fRevealed;
			m_fUpdating = true;
			// Copies from the field that was visible into the one about to be shown, so the edits
			// carry over.
			if (fRevealed)
				{
				m_aPlainField.StringValue = m_aSecureField.StringValue;
				}
			else
				{
				m_aSecureField.StringValue = m_aPlainField.StringValue;
				}
			m_fUpdating = false;
			m_aPlainField.Hidden = !fRevealed;
			m_aSecureField.Hidden = fRevealed;

			string sTitle = Txt.Get(fRevealed ? "FormPasswordRevealerComponent_Hide" : "FormPasswordRevealerComponent_Show");
			m_aRevealButton.Title = sTitle;
			// Only a text button resizes to the new title; an icon button keeps its image-only
			// size.
			if (m_fHasTextTitle)
				{
				m_aRevealButton.SizeToFit();
				}
			m_aRevealButton.State = fRevealed ? NSCellStateValue.On : NSCellStateValue.Off;
			// The button may have changed width, so the form is laid out again.
			Form.Layout();
			}

		private void _RefreshEnabledState()
			{
			bool fEnabled = EffectiveEnabled;
			foreach (NSTextField aField in new NSTextField[] { m_aSecureField, m_aPlainField })
				{
				aField.Editable = fEnabled;
				aField.Bordered = fEnabled;
				aField.Bezeled = fEnabled;
				// Disabled fields stay selectable, so their text can still be selected.
				aField.Selectable = true;
				}
			m_aRevealButton.Enabled = fEnabled || AccessoryButtonIsAlwaysEnabled;
			}
		}
	}
