using System;

#nullable enable

namespace Galvira.Forms;

//==============================================================
/// <summary>
///     ValidateExtra implementations, or this class itself, will set the status according to the validation result.
/// </summary>
public class FormComponentValidateEventArgs : EventArgs
{
    /// <summary>
    /// Defaults are valid with no error, so a ValidateExtra handler that leaves the args alone
    /// passes.
    /// </summary>
    public bool IsValid = true;
    public string? ErrorText;
}

//==============================================================
/// <summary>
///     Basic form component implementation.
/// </summary>
public abstract class FormComponent : IDisposable
{
    /// <summary>
    /// Set by the constructor and cleared only by Dispose.
    /// </summary>
    private FormPanelImpl? m_aForm;
    private bool m_fDisposed;
    private string? m_sName;
    private string? m_sLabel;
    private object? m_aTag;
    private string? m_sStyleTag;
    private bool m_fMandatory;
    private string? m_sErrorText;

    //==============================================================
    /// <summary>
    ///     Constructor.
    /// </summary>
    public FormComponent
    (
        FormPanelImpl aParentFormPanel
    )
    {
        m_aForm = aParentFormPanel;
        m_fEnabled = true;
        m_fVisible = true;
    }

    /// <summary>
    ///     Dispose method.
    /// </summary>
    public void Dispose()
    {
        Dispose( true );
    }

    /// <summary>
    ///     Dispose implementation.
    ///     Subclass may extend.
    /// </summary>
    /// <param name="fDisposing">General dispose, may be ignored.</param>
    protected virtual void Dispose
    (
        bool fDisposing
    )
    {
        // A second Dispose does nothing, and fDisposing is not consulted. Only the events listed
        // here are cleared; events declared in subclasses are not.
        if (m_fDisposed == false)
        {
            m_aForm = null;
            ValidateExtra = null;
            MandatoryChanged = null;
            NameChanged = null;
            LabelChanged = null;
            EnabledChanged = null;
            VisibleChanged = null;

            m_fDisposed = true;
        }
    }

    /// <summary>
    ///     Is the element disposed.
    /// </summary>
    protected bool Disposed
    {
        get
        {
            return m_fDisposed;
        }
    }

    //==============================================================
    /// <summary>
    ///     The panel this component belongs to.
    /// </summary>
    public FormPanelImpl Form
    {
        get
        {
            // After Dispose this returns null despite the non-nullable type. EffectiveEnabled
            // tests for that.
            return m_aForm!;
        }
    }

    //==============================================================
    /// <summary>
    ///     The value of the component as text.
    /// </summary>
    public abstract string? Text
    {
        get;
        set;
    }

    //==============================================================
    /// <summary>
    ///     The internal name of the component. This is not displayed anywhere.
    ///     The name and label are usually equal but the name is available separately in case
    ///     the label would need to be internationalized.
    /// </summary>
    public string? Name
    {
        get
        {
            // With no explicit name, Name follows Label.
            return m_sName ?? m_sLabel;
        }
        set
        {
            if ( value != m_sName )
            {
                m_sName = value;
                OnNameChanged( EventArgs.Empty );
                // Must not be set after Dispose, because the form reference is then null.
                m_aForm!.FormRevalidateComponents();
            }
        }
    }

    //==============================================================
    /// <summary>
    ///     Inline or stacked layout position on a form.
    /// </summary>
    public FormComponentLayoutStyle LayoutStyle
    {
        get
        {
            return m_nLayoutStyle;
        }
        set
        {
            if ( value != m_nLayoutStyle )
            {
                m_nLayoutStyle = value;

                // LayoutStyle raises LabelChanged rather than its own event, and does not
                // revalidate the form.
                OnLabelChanged( EventArgs.Empty );
            }
        }
    }

    private FormComponentLayoutStyle m_nLayoutStyle;

    //==============================================================
    /// <summary>
    ///     The descriptive text displated to the user and identifying the component uniquely.
    ///     The user Text is entered on the right-hand side of it.
    /// </summary>
    public string? Label
    {
        get
        {
            return m_sLabel;
        }
        set
        {
            // Name is captured first because it can derive from Label. With no name set, changing
            // Label from "Amount" to "Total" raises LabelChanged and NameChanged; with an explicit
            // Name, only LabelChanged.
            string? sPrevName = Name;
            if ( value != m_sLabel )
            {
                m_sLabel = value;
                
                OnLabelChanged( EventArgs.Empty );
                m_aForm!.FormRevalidateComponents();
            }
            if ( Name != sPrevName )
            {
                OnNameChanged( EventArgs.Empty );
            }
        }
    }

    //==============================================================
    /// <summary>
    ///     User data that the component may store in any way it wishes.
    /// </summary>
    public object? Tag
    {
        get
        {
            return m_aTag;
        }
        set
        {
            m_aTag = value;
        }
    }

    //==============================================================
    /// <summary>
    ///     Is information required.
    /// </summary>
    public bool Mandatory
    {
        get
        {
            return m_fMandatory;
        }
        set
        {
            if ( value != m_fMandatory )
            {
                m_fMandatory = value;
                OnMandatoryChanged( EventArgs.Empty );
                m_aForm!.FormRevalidateComponents();
            }
        }
    }

    //==============================================================
    /// <summary>
    ///     Number of characters in text. 0 for empty.
    /// </summary>
    public int TextLength
    {
        get
        {
            string? s = Text;
            if (s == null)
            {
                return 0;
            }
            return s.Length;
        }
    }
   
    /// <summary>
    ///     Has no text.
    /// </summary>
    public virtual bool IsEmpty
    {
        get
        {
            // The empty string counts as empty, the same as null.
            return (String.IsNullOrEmpty( Text ));
        }
    }
    
    //==============================================================
    /// <summary>
    ///     Is both enabled and editable at the moment.
    ///     Enabled must be true, and EnabledWhen must match the form state.
    /// </summary>
    public bool EffectiveEnabled
    {
        get
        {
            // False after Dispose, when Form is null.
            if ( Form == null ) return false;
            if ( !Enabled ) return false;
            switch ( m_nEnabledWhen )
            {
                case FormComponentEnable.Always:
                    return true;

                case FormComponentEnable.WhenEditing:
                    // WhenEditing follows the form state, and WhenShowing is enabled only while
                    // the form is disabled. Unknown enum values disable the component.
                    return Form.FormEnabled;

                case FormComponentEnable.WhenShowing:
                    return !Form.FormEnabled;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    ///     Is this component enabled, disregarding the current state of the form.
    /// </summary>
    public bool Enabled
    {
        get
        {
            return m_fEnabled;
        }
        set
        {
            if ( value != m_fEnabled )
            {
                m_fEnabled = value;
                OnEnabledChanged( EventArgs.Empty );
                m_aForm!.FormRevalidateComponents();
            }
        }
    }

    private bool m_fEnabled;

    //==============================================================
    /// <summary>
    ///     Allows the form to choose in which of its states this component should be enabled.
    /// </summary>
    public FormComponentEnable EnabledWhen
    {
        get
        {
            return m_nEnabledWhen;
        }
        set
        {
            if ( value != m_nEnabledWhen )
            {
                m_nEnabledWhen = value;
                // Raises EnabledChanged because EnabledWhen changes EffectiveEnabled.
                OnEnabledChanged( EventArgs.Empty );
                m_aForm!.FormRevalidateComponents();
            }
        }
    }

    private FormComponentEnable m_nEnabledWhen;

    //==============================================================
    /// <summary>
    ///     Indicates whether the component should appear in the layout.
    ///     Hiding causes the entire line of the form to disappear.
    /// </summary>
    public bool Visible
    {
        get
        {
            return m_fVisible;
        }
        set
        {
            if ( value != m_fVisible )
            {
                m_fVisible = value;
                OnVisibleChanged( EventArgs.Empty );
                m_aForm!.FormRevalidateComponents();
            }
        }
    }

    private bool m_fVisible;

    //==============================================================
    /// <summary>
    ///     The style tag last applied with ApplyStyle.
    /// </summary>
    public string? StyleTag
    {
        get
        {
            return m_sStyleTag;
        }
    }

    /// <summary>
    ///     Applies a style tag to the component.
    /// </summary>
    /// <param name="sStyleTag">A style tag so that the component can apply any relevant styling.</param>
    public virtual void ApplyStyle
    (
        string? sStyleTag
    )
    {
        m_sStyleTag = sStyleTag;
    }

    //==============================================================
    /// <summary>
    ///     Error text of the last validation.
    /// </summary>
    public string? ErrorText
    {
        get
        {
            return m_sErrorText;
        }
        set
        {
            m_sErrorText = value;
        }
    }

    /// <summary>
    ///     Move the selection to the next component of the form.
    /// </summary>
    public void SelectNextComponent()
    {
        m_aForm!.SelectNextComponent( this );
    }

    internal void FormEnabledChanged()
    {
        // Lets the form re-raise EnabledChanged when its own state flips, since EffectiveEnabled
        // depends on Form.FormEnabled.
        OnEnabledChanged( EventArgs.Empty );
    }

    //==============================================================
    /// <summary>
    ///     Check for mandatory value.
    ///     Sets ErrorText if problems.
    ///     Extend in client with a separate event if needed.
    /// </summary>
    /// <returns>Whether the validation suceeds.</returns>
    public virtual bool Validate()
    {
        // The mandatory check comes first. ValidateExtra runs only when it passes, and a failure
        // here never reaches the handlers.
        if ( m_fMandatory && IsEmpty )
        {
            m_sErrorText = Txt.Get( "FormComponent_ErrorMandatoryMissing" );
            return false;
        }
        else if ( ValidateExtra != null )
        {
            FormComponentValidateEventArgs args = new FormComponentValidateEventArgs();
            ValidateExtra( this,
                           args );
            // The handler's ErrorText replaces any earlier one, even with null. Multiple
            // subscribers share one args object, so the last write wins.
            m_sErrorText = args.ErrorText;
            return args.IsValid;
        }
        else
        {
            m_sErrorText = null;
            return true;
        }
    }

    //==============================================================
    /// <summary>
    ///     Custom validation event.
    /// </summary>
    public event EventHandler<FormComponentValidateEventArgs>? ValidateExtra;

    /// <summary>
    ///     Update the field validation display.
    /// </summary>
    /// <param name="nValidation">The validation state.</param>
    /// <param name="sErrorText">Error text to display if invalid. Ignored in other cases.</param>
    public virtual void UpdateValidation
    (
        FormComponentValidation nValidation,
        string? sErrorText
    )
    {
    }

    //==============================================================
    /// <summary>
    ///     Select this component.
    /// </summary>
    public virtual void Select()
    {
    }

    //==============================================================
    /// <summary>
    ///     Whether this component can receive secondary selection.
    /// </summary>
    public virtual bool Selectable
    {
        get
        {
            // Not selectable by default; subclasses override.
            return false;
        }
    }

    //==============================================================
    /// <summary>
    ///     Called when the value of the component has been used.
    /// </summary>
    public virtual void OnValueUsed()
    {
    }

    //==============================================================
    /// <summary>
    ///     * Event.
    /// </summary>
    public event EventHandler? MandatoryChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnMandatoryChanged
    (
        EventArgs e
    )
    {
        if ( MandatoryChanged != null )
            MandatoryChanged(
                this,
                e );
    }

    //==============================================================
    /// <summary>
    ///     * Event.
    /// </summary>
    public event EventHandler? EnabledChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnEnabledChanged
    (
        EventArgs e
    )
    {
        if ( EnabledChanged != null )
            EnabledChanged( this,
                            e );
    }

    //==============================================================
    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? VisibleChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnVisibleChanged
    (
        EventArgs e
    )
    {
        if ( VisibleChanged != null )
            VisibleChanged( this,
                            e );
    }

    //==============================================================
    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? NameChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnNameChanged
    (
        EventArgs e
    )
    {
        if ( NameChanged != null )
            NameChanged( this,
                         e );
    }

    //==============================================================
    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? LabelChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnLabelChanged
    (
        EventArgs e
    )
    {
        if ( LabelChanged != null )
            LabelChanged( this,
                          e );
    }
}
