using System;

#nullable enable

namespace Galvira.Forms;

/// <summary>
///     Aspect: Panel banner holding an optional icon and optional title, and an optional text message.
///     Variants: Banner panel that can be red alert or blue informational.
/// </summary>
public abstract class FormBannerComponent : FormComponentImpl
{
    //==============================================================
    /// <summary>
    ///     Constructor.
    /// </summary>
    public FormBannerComponent
    (
        FormPanelImpl aPanel
    )
        :
        base(aPanel)
    {
    }

    //==============================================================
    /// <summary>
    ///     Name of an optional icon that will appear on the left border side of the banner.
    /// </summary>
    public string? IconName
    {
        get
        {
            return m_sIconName;
        }
        set
        {
            // Only a real change raises IconNameChanged. String != compares content, so assigning
            // an equal string raises nothing.
            if ( value != m_sIconName )
            {
                m_sIconName = value;
                // The field is stored before the event is raised, so handlers read the new value
                // through IconName.
                OnIconNameChanged( EventArgs.Empty );
            }
        }
    }

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? IconNameChanged;

    /// <summary>
    ///     Change the icon name.
    /// </summary>
    protected virtual void OnIconNameChanged( EventArgs e )
    {
        // The delegate is null while nothing is subscribed; the check avoids invoking null.
        if ( IconNameChanged != null ) IconNameChanged( this,e );
    }

    private string? m_sIconName;

    //==============================================================
    /// <summary>
    ///     Name of the color palette entry to display the icon with.
    /// </summary>
    public string? IconColorName
    {
        get
        {
            return m_sIconColorName;
        }
        set
        {
            if ( value != m_sIconColorName )
            {
                m_sIconColorName = value;
                OnIconColorNameChanged( EventArgs.Empty );
            }
        }
    }

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? IconColorNameChanged;

    /// <summary>
    ///     Change the icon color name.
    /// </summary>
    protected virtual void OnIconColorNameChanged( EventArgs e )
    {
        if ( IconColorNameChanged != null ) IconColorNameChanged( this,e );
    }

    private string? m_sIconColorName;

    //==============================================================
    /// <summary>
    ///     Title if shown.
    /// </summary>
    public string? Title
    {
        get
        {
            return m_sTitle;
        }
        set
        {
            // Null and the empty string are different values here, so switching between them
            // raises TitleChanged.
            if ( value != m_sTitle )
            {
                m_sTitle = value;
                OnTitleChanged( EventArgs.Empty );
            }
        }
    }

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? TitleChanged;

    /// <summary>
    ///     Change the title text.
    /// </summary>
    protected virtual void OnTitleChanged( EventArgs e )
    {
        if ( TitleChanged != null ) TitleChanged( this,e );
    }

    private string? m_sTitle;

    //==============================================================
    /// <summary>
    ///     Name of the color palette entry to display the title text with.
    /// </summary>
    public string? TitleColorName
    {
        get
        {
            return m_sTitleColorName;
        }
        set
        {
            // Null means no palette entry has been chosen; no check is made here that the name
            // exists in a palette.
            if ( value != m_sTitleColorName )
            {
                m_sTitleColorName = value;
                OnTitleColorNameChanged( EventArgs.Empty );
            }
        }
    }

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? TitleColorNameChanged;

    /// <summary>
    ///     Change the title text color name.
    /// </summary>
    protected virtual void OnTitleColorNameChanged( EventArgs e )
    {
        if ( TitleColorNameChanged != null ) TitleColorNameChanged( this,e );
    }

    private string? m_sTitleColorName;

    //==============================================================
    /// <summary>
    ///     Text message, if shown.
    /// </summary>
    public sealed override string? Text
    {
        get
        {
            return m_sText;
        }
        set
        {
            // Text is sealed here. Its setter raises only TextChanged and does not call
            // Form.FormComponentValueChanged as the value components do.
            if ( value != m_sText )
            {
                m_sText = value;
                OnTextChanged( EventArgs.Empty );
            }
        }
    }

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? TextChanged;

    /// <summary>
    ///     Change the text message.
    /// </summary>
    protected virtual void OnTextChanged( EventArgs e )
    {
        if ( TextChanged != null ) TextChanged( this,e );
    }

    private string? m_sText;

    //==============================================================
    /// <summary>
    ///     Name of the color palette entry to display the banner text with.
    /// </summary>
    public string? TextColorName
    {
        get
        {
            return m_sTextColorName;
        }
        set
        {
            if ( value != m_sTextColorName )
            {
                m_sTextColorName = value;
                OnTextColorNameChanged( EventArgs.Empty );
            }
        }
    }

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? TextColorNameChanged;

    /// <summary>
    ///     Change the text color name.
    /// </summary>
    protected virtual void OnTextColorNameChanged( EventArgs e )
    {
        if ( TextColorNameChanged != null ) TextColorNameChanged( this,e );
    }

    private string? m_sTextColorName;

    //==============================================================
    /// <summary>
    ///     Name of the color palette entry to display the banner background with.
    /// </summary>
    public string? BackgroundColorName
    {
        get
        {
            return m_sBackgroundColorName;
        }
        set
        {
            // Notification follows the same rule as the other banner properties: an event fires
            // only on a change, and after the field is updated.
            if ( value != m_sBackgroundColorName )
            {
                m_sBackgroundColorName = value;
                OnBackgroundColorNameChanged( EventArgs.Empty );
            }
        }
    }

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? BackgroundColorNameChanged;

    /// <summary>
    ///     Change the background color name.
    /// </summary>
    protected virtual void OnBackgroundColorNameChanged( EventArgs e )
    {
        if ( BackgroundColorNameChanged != null ) BackgroundColorNameChanged( this,e );
    }

    private string? m_sBackgroundColorName;
}
