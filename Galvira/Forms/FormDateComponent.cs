using System;
using System.Globalization;

#nullable enable

namespace Galvira.Forms;

//==============================================================
/// <summary>
///     Form component with a Date format.
///     DateTime property setter/getter.
///     Form string format value setter/getter "yyyy-MM-dd" (always same length).
/// </summary>
public abstract class FormDateComponent : FormComponentImpl
{
    //==============================================================
    /// <summary>
    ///     Constructor.
    /// </summary>
    public FormDateComponent
    (
        FormPanelImpl aPanel
    )
        :
        base(aPanel)
    {
    }

    //==============================================================
    /// <summary>
    ///     The value of the component as a DateTime.
    /// </summary>
    public DateTime Date
    {
        get
        {
            return m_tDate;
        }
        set
        {
            if ( m_tDate != value )
            {
                m_tDate = value;
                OnDateChanged( EventArgs.Empty );

                Form.FormComponentValueChanged( this );
            }
        }
    }

    /// <summary>
    ///     Change the date, within the date range.
    /// </summary>
    /// <param name="tDate">The new date, or DateTime.MinValue.</param>
    public void SetSafeDate
    (
        DateTime tDate
    )
    {
        // MinValue means "no date" and passes through unclamped. A date before MinDate becomes
        // MinDate, and one after MaxDate becomes MaxDate.
        if ( tDate > DateTime.MinValue )
        {
            if ( tDate < m_tMinDate ) tDate = m_tMinDate;
            if ( tDate > m_tMaxDate ) tDate = m_tMaxDate;
        }
        Date = tDate;
    }

    //==============================================================
    /// <summary>
    ///     Hint text to show when component empty.
    /// </summary>
    public string? Hint
    {
        get
        {
            return m_sHint;
        }
        set
        {
            if ( value != m_sHint )
            {
                m_sHint = value;
                OnHintChanged( EventArgs.Empty );
            }
        }
    }

    private string? m_sHint;

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? HintChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnHintChanged
    (
        EventArgs e
    )
    {
        if ( HintChanged != null )
            HintChanged( this,
                         e );
    }

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? DateChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnDateChanged
    (
        EventArgs e
    )
    {
        if ( DateChanged != null )
            DateChanged( this,
                         e );
    }

    //==============================================================
    /// <summary>
    ///     The date element (day, month, year).
    /// </summary>
    public FormDateElement FormDateElement
    {
        get
        {
            return m_nDateElement;
        }
        set
        {
            if ( m_nDateElement != value )
            {
                m_nDateElement = value;
                OnDateElementChanged( EventArgs.Empty );
            }
        }
    }

    private FormDateElement m_nDateElement;

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? DateElementChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnDateElementChanged
    (
        EventArgs e
    )
    {
        if ( DateElementChanged != null )
            DateElementChanged( this,
                                e );
    }

    //==============================================================
    /// <summary>
    ///     Minimum allowed value.
    /// </summary>
    public DateTime MinDate
    {
        get
        {
            return m_tMinDate;
        }
    }

    /// <summary>
    /// MinValue means empty: Text reads null and range checks are skipped.
    /// </summary>
    private DateTime m_tDate = DateTime.MinValue;
    /// <summary>
    /// The default range is the full DateTime range, so nothing is clamped until SetDateRange is
    /// called.
    /// </summary>
    private DateTime m_tMinDate = DateTime.MinValue;

    /// <summary>
    ///     Maximum allowed value.
    /// </summary>
    public DateTime MaxDate
    {
        get
        {
            return m_tMaxDate;
        }
    }

    /// <summary>
    ///     Set the date range.
    /// </summary>
    /// <param name="tMinDate">Minimum allowed value.</param>
    /// <param name="tMaxDate">Maximum allowed value.</param>
    public void SetDateRange
    (
        DateTime tMinDate,
        DateTime tMaxDate
    )
    {
        if ( tMinDate != m_tMinDate ||
             tMaxDate != m_tMaxDate )
        {
            m_tMinDate = tMinDate;
            m_tMaxDate = tMaxDate;
            OnDateRangeChanged( EventArgs.Empty );
            // Revalidation is needed because Validate compares Date against the new range.
            Form.FormRevalidateComponents();
        }
    }

    private DateTime m_tMaxDate = DateTime.MaxValue;

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? DateRangeChanged;

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnDateRangeChanged
    (
        EventArgs e
    )
    {
        if ( DateRangeChanged != null )
            DateRangeChanged( this,
                              e );
    }

    //==============================================================
    /// <summary>
    ///     The value of the component is the Date encoded in string format
    ///     "yyyy-MM-dd" or null if no date.
    /// </summary>
    public sealed override string? Text
    {
        get
        {
            DateTime tDate = Date;
            if ( tDate != DateTime.MinValue )
            {
                return _FormatDate( tDate );
            }
            else return null;
        }
        set
        {
            // Null or empty text clears the date to MinValue.
            if ( String.IsNullOrEmpty( value ) )
            {
                Date = DateTime.MinValue;
            }
            else
            {
                // Unparseable text also clears the date, with no error. Text then reads null, so a
                // Mandatory field reports the missing-value message, not a format error.
                Date = _ParseDate( value );
            }
        }
    }

    //==============================================================
    /// <summary>
    ///     Validation: In addition to parent checks, date must be within date range.
    /// </summary>
    /// <returns>true for success, false for failure.</returns>
    public override bool Validate()
    {
        // Basic validation first.
        if ( !base.Validate() )
        {
            // The base check covers the mandatory test, which sees null Text when the date is
            // empty.
            return false;
        }

        DateTime tDate = Date;
        // An empty date skips the range checks.
        if ( tDate != DateTime.MinValue )
        {
            if ( tDate < m_tMinDate )
            {
                ErrorText = Txt.Format( "FormDateComponent_ValidationFailMinDate",
                                        m_tMinDate );
                return false;
            }
            else if ( tDate > m_tMaxDate )
            {
                ErrorText = Txt.Format( "FormDateComponent_ValidationFailMaxDate",
                                        m_tMaxDate );
                return false;
            }
        }
        return true;
    }

    /// <summary>
    ///     Component local Date validation format.
    /// </summary>
    /// <param name="sValue">The user entered value, in form "yyyy-MM-dd".</param>
    /// <returns>DateTime value</returns>
    private static DateTime _ParseDate
    (
        string? sValue
    )
    {
        DateTime tDate = DateTime.MinValue;

        // Only the first 10 characters are parsed, so a trailing time part is ignored. Shorter
        // input gives MinValue.
        if ( sValue != null &&
             sValue.Length >= 10 )
        {
            // On failure TryParseExact sets tDate to default(DateTime), which equals
            // DateTime.MinValue, the empty marker. A null provider means the current culture.
            DateTime.TryParseExact( sValue.Substring( 0,
                                                      10 ),
                                    "yyyy-MM-dd",
                                    null,
                                    DateTimeStyles.AssumeLocal,
                                    out tDate );
        }
        return tDate;
    }

    /// <summary>
    ///     Component local Date text rendition format.
    /// </summary>
    /// <param name="tDate">The date.</param>
    /// <returns>"yyyy-MM-dd"</returns>
    private static string? _FormatDate
    (
        DateTime tDate
    )
    {
        if ( tDate == DateTime.MinValue ) return null;

        return tDate.ToString( "yyyy-MM-dd" );
    }
}
