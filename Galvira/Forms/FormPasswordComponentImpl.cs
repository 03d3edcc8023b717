/*
 * Provides a form's password entry. It builds a secure text field and a mandatory-indicator
 * button, registers them as the component view, and hooks up the shared edit-text events. Input,
 * hint, focus, enabled state and the key-view chain are then all routed to that single text field.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{
public class FormPasswordComponentImpl : FormPasswordComponent
{
	public FormPasswordComponentImpl(FormPanelImpl aPanel) : base(aPanel)
	{
		m_aTextField = FormComponentFactoryImpl.CreatePasswordField();
        m_aMandatoryButton = CreateMandatoryButton();

        SetComponentView(m_aTextField, m_aMandatoryButton, null, null);
        SetUpMandatoryButton(m_aMandatoryButton);
	    SetupEditTextEvents(m_aTextField);

	    SetAccessibilty();
	}

	public override bool HasReadOnlyView => false;

	protected override void Dispose(bool fDisposing)
	{
		base.Dispose(fDisposing);
	}
	protected override void SetInput(string sInputText)
	{
        SetEditTextInput(sInputText);
	}

    protected override void OnHintChanged(EventArgs e)
    {
        // The hint is shown as placeholder text, and a null hint shows an empty placeholder.
        m_aTextField.Cell.SetPlaceHolderColorText(Hint ?? String.Empty);

        base.OnHintChanged(e);
    }

    public override void Select()
    {
        // A field that is not yet in a window cannot become first responder, so in that case
        // focusing does nothing.
        if (m_aTextField.Window != null)
        {
            m_aTextField.Window.MakeFirstResponder(m_aTextField);
        }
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
		// The field is sized to fit its content first, so the height reported is the fitted
		// height.
		m_aTextField.SizeToFit();

		return m_aTextField.Frame.Height;
	}

	public override NSView GetKeyView()
	{
		return m_aTextField;
	}

	public override void SetNextKeyView(NSView aView)
	{
		m_aTextField.NextKeyView = aView;
	}

    protected override void OnEnabledChanged(EventArgs e)
    {
        bool fEffectiveEnabled = EffectiveEnabled;

        m_aTextField.Editable = fEffectiveEnabled;
        m_aTextField.Bordered = fEffectiveEnabled;
        // The field stays selectable even when disabled. Editing, the border and the bezel follow
        // EffectiveEnabled.
        m_aTextField.Selectable = true;
        m_aTextField.Bezeled = fEffectiveEnabled;

        base.OnEnabledChanged(e);
    }

    NSSecureTextField m_aTextField;
    NSButton m_aMandatoryButton;
}
}
