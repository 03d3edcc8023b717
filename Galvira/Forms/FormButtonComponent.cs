using System;

#nullable enable

namespace Galvira.Forms;

/// <summary>
///     Aspect: Button with a Text caption.
///     Variants: Button styles like Cancel or Delete, ImageButton that has an image.
/// </summary>
public abstract class FormButtonComponent : FormComponentImpl
{
    //==============================================================
    /// <summary>
    ///     Constructor.
    /// </summary>
    public FormButtonComponent
    (
        FormPanelImpl aPanel
    )
        :
        base(aPanel)
    {
    }

    //==============================================================
    /// <summary>
    ///     Button event, e.g. press button.
    /// </summary>
    public event EventHandler? Click;

    /// <summary>
    ///     Send event.
    /// </summary>
    protected virtual void OnClick
    (
        EventArgs e
    )
    {
        // Click has no public raiser. Only this class or a subclass can raise it, through OnClick.
        if ( Click != null )
            Click( this,
                   e );
    }

    //==============================================================
    /// <summary>
    ///     Kind of button mostly determines styling.
    /// </summary>
    public virtual FormButtonKind Kind
    {
        get
        {
            return m_nButtonKind;
        }
        set
        {
            if ( value != m_nButtonKind )
            {
                m_nButtonKind = value;
                OnKindChanged( EventArgs.Empty );
            }
        }
    }

    /// <summary>
    /// New buttons start as TextButton. KindChanged therefore fires only when a different kind is
    /// assigned.
    /// </summary>
    private FormButtonKind m_nButtonKind = FormButtonKind.TextButton;

    /// <summary>
    ///     Button kind event.
    /// </summary>
    public event EventHandler? KindChanged;

    /// <summary>
    ///     Send button kind changed event.
    /// </summary>
    protected virtual void OnKindChanged
    (
        EventArgs e
    )
    {
        if ( KindChanged != null )
            KindChanged(
                this,
                e );
    }

    //==============================================================
    /// <summary>
    ///     Text caption of the button.
    /// </summary>
    public virtual string? Caption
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
    ///     Send event.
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
    ///     Value of the component does not exist as a Text string.
    /// </summary>
    public override string? Text
    {
        get
        {
            // Text is always null and assignments are dropped. TextLength is always 0 and Text
            // cannot carry a button value.
            return null;
        }
        set
        {
        }
    }

    /// <summary>
    ///     Buttons do not contain value.
    /// </summary>
    public override bool IsEmpty
    {
        get
        {
            // Always false, so the base mandatory check never fails on a button even though Text
            // is null.
            return false;
        }
    }
}
