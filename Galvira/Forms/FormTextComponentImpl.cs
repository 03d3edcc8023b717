/*
 * Backs a form text input with an NSTextField, a mandatory button and, with the second
 * constructor, an accessory button whose clicks are raised as accessory clicks. Both constructors
 * build the views, pass them to SetComponentView and then call _Init. _Init reads
 * FormComponentView, wires the events and applies the enabled state. The enabled state switches
 * the field between an editable bezeled input and selectable read-only text. The keyboard chain
 * runs from the field through the accessory button, if there is one, to the next form view.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{
  internal class FormTextComponentImpl : FormTextComponent
  {
    public FormTextComponentImpl(FormPanelImpl aPanel) : base(aPanel)
    {
      m_aTextField = FormComponentFactoryImpl.CreateTextField();
      m_aMandatoryButton = CreateMandatoryButton();

      SetComponentView(m_aTextField, m_aMandatoryButton, null, null);

      _Init();
      SetAccessibilty();
    }

    public FormTextComponentImpl(NSButton aAccessoryButton, FormPanelImpl aPanel) : base(aPanel)
    {
      m_aAccessoryButton = aAccessoryButton;
      m_aTextField = FormComponentFactoryImpl.CreateTextField();
      m_aMandatoryButton = FormComponentFactoryImpl.CreateManadatoryButton();

      SetComponentView(m_aTextField, m_aMandatoryButton, aAccessoryButton, null);

      _Init();
      SetAccessibilty();
    }

    private void _Init()
    {
      if (m_aMandatoryButton != null)
      {
        SetUpMandatoryButton(m_aMandatoryButton);
      }

      if (m_aAccessoryButton != null)
      {
        m_aAccessoryButton.Activated += Accessory_ButtonClicked;
      }

      SetupEditTextEvents(m_aTextField);

      // The label element of FormComponentView labels the text field for accessibility.
      m_aTextField.AccessibilityLabelUIElements = new NSObject[] { FormComponentView.Label };

      _RefreshEnabledState();
    }

    protected override void Dispose(bool disposing)
    {
      // Unhooks the handler added in _Init, so the button no longer calls back into this
      // component.
      if (m_aAccessoryButton != null)
      {
        m_aAccessoryButton.Activated -= Accessory_ButtonClicked;
      }

      base.Dispose(disposing);
    }

    protected override void SetInput(string sInputText)
    {
      SetEditTextInput(sInputText);
    }

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);

      Form.Layout();
    }

    protected override void OnInputModeChanged(EventArgs e)
    {
      // Only TextUpperCase installs an UppercaseFormatter; any other mode removes the formatter.
      if (InputMode == FormTextInputMode.TextUpperCase)
      {
        m_aTextField.Formatter = new UppercaseFormatter();
      }
      else
      {
        m_aTextField.Formatter = null;
      }

      base.OnInputModeChanged(e);
    }

    protected override void OnLabelChanged(EventArgs e)
    {
      base.OnLabelChanged(e);

      m_aTextField.AccessibilityLabel = Label ?? string.Empty;
    }

    protected override void OnAccessoryButtonEnabledWhenChanged(EventArgs e)
    {
      base.OnAccessoryButtonEnabledWhenChanged(e);

      if (m_aAccessoryButton != null)
      {
        m_aAccessoryButton.Enabled = AccessoryButtonEffectiveEnabled;
      }
    }

    protected override void OnHintChanged(EventArgs e)
    {
      // A null hint becomes an empty placeholder, drawn in the disabled shade of the primary text
      // colour.
      m_aTextField.Cell.SetPlaceHolderColorText((Hint ?? string.Empty), AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary.ThemeDisabled());

      base.OnHintChanged(e);
    }

    public override void Select()
    {
      // Focuses the field, then selects all of its current text.
      m_aTextField.BecomeFirstResponder();
      m_aTextField.SelectText(NSObject.FromObject(m_aTextField.StringValue));
    }

    public override NSView GetControl()
    {
      return m_aTextField;
    }

    protected override void SetAccessibilty()
    {
      base.SetAccessibilty();
    }

    public override nfloat GetComponentHeight()
    {
      return m_aTextField.IntrinsicContentSize.Height;
    }

    public override void InitKeyView()
    {
      // The accessory button follows the field in the key-view chain.
      if (m_aAccessoryButton != null)
      {
        m_aTextField.NextKeyView = m_aAccessoryButton;
      }
    }

    public override NSView GetKeyView()
    {
      return m_aTextField;
    }

    public override void SetNextKeyView(NSView aView)
    {
      // Links the next view after the last element of this component's chain: the accessory button
      // when present, otherwise the field.
      if (m_aAccessoryButton != null)
      {
        m_aAccessoryButton.NextKeyView = aView;
      }
      else
      {
        m_aTextField.NextKeyView = aView;
      }
    }

    public override NSButton GetAccessoryButton()
    {
      return m_aAccessoryButton;
    }

    protected void Accessory_ButtonClicked(object sender, EventArgs e)
    {
      OnAccessoryClick(EventArgs.Empty);
    }

    private NSTextField m_aTextField;
    private NSButton m_aAccessoryButton;
    private NSButton m_aMandatoryButton;

    protected override void OnEnabledChanged(EventArgs e)
    {
      _RefreshEnabledState();
      base.OnEnabledChanged(e);
    }

    private void _RefreshEnabledState()
    {
      var fEnabled = EffectiveEnabled;

      // The field is reconfigured only when its editability disagrees with the enabled state; it
      // stays selectable, so read-only text can still be selected and copied, and it loses its
      // background when disabled.
      if (fEnabled != m_aTextField.Editable)
      {
        m_aTextField.BezelStyle = NSTextFieldBezelStyle.Rounded;
        m_aTextField.BezelStyle = NSTextFieldBezelStyle.Square;
        m_aTextField.Editable = fEnabled;
        m_aTextField.Selectable = true;

        m_aTextField.Bezeled = fEnabled;
        if (!fEnabled)
        {
          m_aTextField.BackgroundColor = NSColor.Clear;
        }
      }

      // Read-only mode and the accessory button's state are refreshed on every call.
      FormComponentView.SetReadOnlyMode(!EffectiveEnabled);

      if (m_aAccessoryButton != null)
      {
        m_aAccessoryButton.Enabled = AccessoryButtonEffectiveEnabled;
      }
    }
  }
}
