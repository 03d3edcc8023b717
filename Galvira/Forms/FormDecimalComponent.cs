using System;

#nullable enable

namespace Galvira.Forms;

/// <summary>
///     Text box that takes a decimal number.
/// </summary>
public abstract class FormDecimalComponent : FormTextBaseComponent
{
    //==============================================================
    /// <summary>
    ///     Constructor.
    /// </summary>
    public FormDecimalComponent
    (
        FormPanelImpl aPanel
    )
        :
        base(aPanel)
    {
    }

    //==============================================================
    /// <summary>
    ///     Decimal variant of the Text property.
    ///     A negative value is set as zero.
    /// </summary>
    public decimal Amount
    {
        get
        {
            string? s = Text;
            if (s == null)
            {
                // Null text reads as 0, so an empty field and zero give the same Amount.
                return 0M;
            }
            else
            {
                // Parsed at the configured decimals. decimal.MinValue is treated as unparseable,
                // see _ReformatAmount.
                return FormAmount.Evaluate( s,
                                            m_nDecimals );
            }
        }
        set
        {
            decimal nAmount = value;
            // Negative values are stored as 0.
            if ( nAmount < 0M )
            {
                nAmount = 0M;
            }

            string? sAmount = null;
            // Zero is written as empty unless Mandatory is set and NonZero is off. With NonZero
            // on, Amount = 0 gives null Text, and the mandatory check reports a missing value.
            if ( nAmount > 0M ||
                 nAmount == 0M &&
                 Mandatory &&
                 !m_fNonZero )
            {
                // At least m_nDecimals fraction digits and at most 8.
                sAmount = FormAmount.FormatAmount( nAmount,
                                                   m_nDecimals,
                                                   8 );
            }
            Text = sAmount;
        }
    }

    //==============================================================
    /// <summary>
    ///     NonZero: positive non-zero required, default false.
    /// </summary>
    public bool NonZero
    {
        get
        {
            return m_fNonZero;
        }
        set
        {
            if ( value != m_fNonZero )
            {
                m_fNonZero = value;
                // Reformatted before the event, so handlers see the rewritten Text.
                _ReformatAmount();
                OnNonZeroChanged();
                Form.FormRevalidateComponents();
            }
        }
    }

    private bool m_fNonZero;

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? NonZeroChanged;

    //==============================================================
    /// <summary>
    ///     Decimals.
    /// </summary>
    public int Decimals
    {
        get
        {
            return m_nDecimals;
        }
        set
        {
            if ( value != m_nDecimals )
            {
                m_nDecimals = value;
                _ReformatAmount();
                OnDecimalsChanged();
                Form.FormRevalidateComponents();
            }
        }
    }

    private int m_nDecimals;

    /// <summary>
    ///     Event.
    /// </summary>
    public event EventHandler? DecimalsChanged;

    //==============================================================
    /// <summary>
    ///     Validation: Must be a valid amount. Extend if required with further validation.
    /// </summary>
    /// <returns>Success.</returns>
    public override bool Validate()
    {
        if (String.IsNullOrEmpty(Text))
        {
            // Empty text goes to the base mandatory and ValidateExtra checks. Non-empty text is
            // checked only by ValidateAmount.
            return base.Validate();
        }
        string? sErrorText =
            FormAmount.ValidateAmount(
                Amount,
                m_fNonZero,
                m_nDecimals );

        if ( sErrorText != null )
        {
            ErrorText = sErrorText;
            return false;
        }

        return true;
    }

    /// <summary>
    ///     Localize the display to the current culture settings.
    /// </summary>
    /// <param name="e">Event args.</param>
    protected override void OnLostFocus( EventArgs e )
    {
        // Rewrites the typed text in the standard format once editing ends.
        _ReformatAmount();
        base.OnLostFocus( e );
    }

    //==============================================================
    /// <summary>
    ///     Localize the display to the current culture settings.
    /// </summary>
    /// <param name="e">Event args.</param>
    protected override void OnMandatoryChanged( EventArgs e )
    {
        // Reformatted because the zero display depends on Mandatory.
        _ReformatAmount();
        base.OnMandatoryChanged( e );
    }

    /// <summary>
    ///     Reformat the displayed amount.
    /// </summary>
    private void _ReformatAmount()
    {
        decimal nAmount = Amount;
        // Unparseable text is left as typed, so ValidateAmount can still report it.
        if (nAmount != decimal.MinValue)
        {
            Amount = nAmount;
        }
    }

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnNonZeroChanged()
    {
        if ( NonZeroChanged != null )
            NonZeroChanged(
                this,
                EventArgs.Empty );
    }

    /// <summary>
    ///     Handle event.
    /// </summary>
    protected virtual void OnDecimalsChanged()
    {
        if ( DecimalsChanged != null )
            DecimalsChanged(
                this,
                EventArgs.Empty );
    }
}
