using System;

#nullable enable

namespace Galvira.Forms;

/// <summary>
///     Aspect: Checkbox component with Caption text and optional header style.
/// </summary>
public abstract class FormCheckBoxComponent : FormComponentImpl
{
    //==============================================================
    /// <summary>
    ///     Constructor.
    /// </summary>
    public FormCheckBoxComponent
    (
        FormPanelImpl aPanel
    )
        :
        base(aPanel)
    {
        // Starts as false, not null, so a new checkbox reads Text "false" rather than null.
        m_fCheckedState = false;
    }

    //==============================================================
    /// <summary>
    ///     Checked or not. Settable programmatically or by user.
    /// </summary>
    public bool Checked
    {
        get
        {
            // The indeterminate state (null) reads as unchecked.
            return CheckedState.GetValueOrDefault();
        }
        set
        {
            // Always leaves a definite state, so setting Checked clears the indeterminate state.
            CheckedState =
                value;
        }
    }

    /// <summary>
    ///     Nullable variant of Checked, to provide tri-state checkboxes.
    /// </summary>
    public bool? CheckedState
    {
        get
        {
            return m_fCheckedState;
        }
        set
        {
            // For bool?, null versus false counts as a change and raises the events.
            if ( value != m_fCheckedState )
            {
                m_fCheckedState = value;
                OnCheckedChanged( EventArgs.Empty );
                // The form is notified after CheckedChanged handlers have run.
                Form.FormComponentValueChanged( this );
            }
        }
    }

    private bool? m_fCheckedState;

    //==============================================================
    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? CheckedChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnCheckedChanged
    (
        EventArgs e
    )
    {
        if ( CheckedChanged != null )
            CheckedChanged(
                this,
                e );
    }

    //==============================================================
    /// <summary>
    ///     Whether check state is checked/unchecked or tri-state.
    /// </summary>
    public bool ThreeState
    {
        get
        {
            return m_fThreeState;
        }
        set
        {
            if ( value != m_fThreeState )
            {
                m_fThreeState = value;
                OnThreeStateChanged( EventArgs.Empty );
                // The form is told the value changed although CheckedState is untouched.
                // CheckedState accepts null whatever ThreeState is.
                Form.FormComponentValueChanged( this );
            }
        }
    }

    private bool m_fThreeState;

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? ThreeStateChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnThreeStateChanged
    (
        EventArgs e
    )
    {
        if ( ThreeStateChanged != null )
            ThreeStateChanged(
                this,
                e );
    }

    //==============================================================
    /// <summary>
    ///     Caption text.
    /// </summary>
    public string? Caption
    {
        get
        {
            return m_sCaption;
        }
        set
        {
            if ( value != m_sCaption )
            {
                m_sCaption = value;
                OnCaptionChanged( EventArgs.Empty );
            }
        }
    }

    private string? m_sCaption;

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? CaptionChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnCaptionChanged
    (
        EventArgs e
    )
    {
        if ( CaptionChanged != null )
            CaptionChanged(
                this,
                e );
    }

    //==============================================================
    /// <summary>
    ///     Header style of the checkbox.
    ///     Note that the checkbox Text field, the component value contains the Checked/CheckedState, not the header title.
    /// </summary>
    public bool HeaderStyle
    {
        get
        {
            return m_fHeaderStyle;
        }
        set
        {
            if ( value != m_fHeaderStyle )
            {
                m_fHeaderStyle = value;
                OnHeaderStyleChanged( EventArgs.Empty );
            }
        }
    }

    private bool m_fHeaderStyle;

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? HeaderStyleChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnHeaderStyleChanged
    (
        EventArgs e
    )
    {
        if ( HeaderStyleChanged != null )
            HeaderStyleChanged( this,
                                e );
    }

    //==============================================================
    /// <summary>
    ///     Icon name for button with tools e.g. "sprocket" for cog icon.
    /// </summary>
    public string? IconName
    {
        get
        {
            return m_sIconName;
        }
        set
        {
            if ( value != m_sIconName )
            {
                m_sIconName = value;
                OnIconNameChanged( EventArgs.Empty );
            }
        }
    }

    private string? m_sIconName;

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? IconNameChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnIconNameChanged
    (
        EventArgs e
    )
    {
        if ( IconNameChanged != null ) IconNameChanged( this,
                                                        e );
    }

    //==============================================================
    /// <summary>
    ///     The Text contains "true" if checked, "false" if not.
    /// </summary>
    public sealed override string? Text
    {
        get
        {
            // Only the indeterminate state gives null. A Mandatory checkbox therefore fails while
            // indeterminate, and "false" counts as a value.
            if ( m_fCheckedState != null )
            {
                if ( !Checked ) return "false";
                else return "true";
            }
            return null;
        }
        set
        {
            // Any non-null string other than exactly "true", such as "True" or "1", unchecks the
            // box.
            if ( value == null )
                CheckedState = null;
            else
                Checked = value == "true";
        }
    }
}
