using System;
using Galvira;


#nullable enable

namespace Galvira.Forms;

/// <summary>
/// Amount entry pad. Amount is kept positive and the sign comes from the prefix choice. With the
/// debit/credit choices, index 0 is debit and makes Value negative.
/// </summary>
public abstract class FormCalcPadComponent : FormComponentImpl
{
    //==============================================================
    /// <summary>
    ///     Constructor.
    /// </summary>
    public FormCalcPadComponent
    (
        FormPanelImpl aPanel
    )
        :
        base(aPanel)
    {
    }

    //==============================================================
    /// <summary>
    ///     Prefix choices event.
    /// </summary>
    public event EventHandler? PrefixChoicesChanged;

    /// <summary>
    ///     Is debit/credit.
    /// </summary>
    public bool IsDebitCredit
    {
        get
        {
            // This is a reference comparison. Only the shared g_vsDebitCreditStrings instance, for
            // example from DebitCreditStrings, counts; a new array with the same strings does not.
            return m_vsPrefixChoices == g_vsDebitCreditStrings;
        }
    }

    /// <summary>
    ///     Available debit/credit choices.
    /// </summary>
    public static string[] DebitCreditStrings
    {
        get
        {
            return g_vsDebitCreditStrings;
        }
    }

    /// <summary>
    ///     Debit(true), Credit(false), None (null).
    ///     Changes the current PrefixChoice.
    /// </summary>
    public bool? Debit
    {
        get
        {
            if ( IsDebitCredit ) return m_nPrefixChoiceIndex == 0;
            else return null;
        }
        set
        {
            // Assignments are ignored unless the debit/credit choices are set.
            if ( IsDebitCredit )
            {
                // Null selects index 0, which is debit, so assigning null does not give "none".
                if ( value != null )
                    PrefixChoiceIndex = value.Value ? 0 : 1;
                else
                    PrefixChoiceIndex = 0;
            }
        }
    }

    //==============================================================
    /// <summary>
    ///     The text strings one of which may be selected.
    ///     Default none, so no selection.
    /// </summary>
    public string[]? PrefixChoices
    {
        get
        {
            return m_vsPrefixChoices;
        }
        set
        {
            if ( value != m_vsPrefixChoices )
            {
                m_vsPrefixChoices = value;
                // The index is reset when the new array is null or too short for the old index.
                // Old index 3 with a new 2-element array gives index 0.
                if ( m_vsPrefixChoices == null ||
                     m_nPrefixChoiceIndex >= m_vsPrefixChoices.Length )
                {
                    // The reset happens before PrefixChoicesChanged, so handlers see an index
                    // inside the new array.
                    PrefixChoiceIndex = 0;
                }
                OnPrefixChoicesChanged();
            }
        }
    }

    private string[]? m_vsPrefixChoices;

    //==============================================================
    /// <summary>
    ///     The selected text string, or null if none.
    /// </summary>
    public string? PrefixChoice
    {
        get
        {
            if ( m_vsPrefixChoices != null &&
                 m_nPrefixChoiceIndex >= 0
                 && m_nPrefixChoiceIndex < m_vsPrefixChoices.Length )
            {
                return m_vsPrefixChoices[m_nPrefixChoiceIndex];
            }
            return null;
        }
        set
        {
            int nPrefixChoiceIndex = FindPrefixChoice( value );
            // Unknown or null text falls back to the first choice, not to no selection.
            if ( nPrefixChoiceIndex < 0 ) PrefixChoiceIndex = 0;
            else PrefixChoiceIndex = nPrefixChoiceIndex;
        }
    }

    /// <summary>
    ///     Change the Prefix Choice event.
    /// </summary>
    public event EventHandler? PrefixChoiceChanged;

    /// <summary>
    ///     Find a PrefixChoice text string.
    /// </summary>
    /// <returns>index</returns>
    protected int FindPrefixChoice
    (
        string? sPrefixChoice
    )
    {
        if ( m_vsPrefixChoices == null ) return -1;
        // Array.IndexOf uses Equals, so matching is exact and case-sensitive. With duplicates the
        // first one wins.
        return Array.IndexOf( m_vsPrefixChoices,
                              sPrefixChoice );
    }

    //==============================================================
    /// <summary>
    ///     The index of the selected prefix choice.
    /// </summary>
    public int PrefixChoiceIndex
    {
        get
        {
            return m_nPrefixChoiceIndex;
        }
        set
        {
            int nChoiceIndex;
            // Out-of-range values, and any value while there are no choices, become 0 instead of
            // throwing.
            if ( m_vsPrefixChoices != null &&
                 value >= 0 &&
                 value < m_vsPrefixChoices.Length )
            {
                nChoiceIndex = value;
            }
            else
            {
                nChoiceIndex = 0;
            }

            if ( nChoiceIndex != m_nPrefixChoiceIndex )
            {
                m_nPrefixChoiceIndex = nChoiceIndex;
                // Value depends on the choice through its sign, so the form is notified as well as
                // PrefixChoiceChanged subscribers.
                OnPrefixChoiceChanged();

                // The internal Value has changed (maybe toggled the sign) so notify the form.
                Form.FormComponentValueChanged( this );
            }
        }
    }

    private int m_nPrefixChoiceIndex;

    //==============================================================
    /// <summary>
    ///     The amount currently entered.
    ///     This is always positive.
    ///     If IsDebitCredit is true, read Debit to determine debit/credit.
    ///     If IsDebitCredit is false, the value defaults to debit (positive) always.
    ///     Test if debit negative with Value.
    /// </summary>
    public decimal Amount
    {
        get
        {
            return m_nAmount;
        }
        set
        {
            if ( value != m_nAmount )
            {
                m_nAmount = value;
                OnAmountChanged();

                Form.FormComponentValueChanged( this );
            }
        }
    }

    private decimal m_nAmount;

    public event EventHandler? AmountChanged;

    //==============================================================
    /// <summary>
    ///     Value of amount.
    ///     Negative means debit.
    ///     When the value is changed, Debit/Credit also changes to the appropriate choice.
    /// </summary>
    public decimal Value
    {
        get
        {
            decimal nAmount = Amount;
            if ( IsDebitCredit )
            {
                // Debit is never null while IsDebitCredit is true, because the getter then returns
                // a bool.
                if ( Debit!.Value ) nAmount = -nAmount;
            }
            return nAmount;
        }
        set
        {
            if ( value < 0M )
            {
                // Debit is set before Amount, and each change notifies the form separately. Value
                // = -12.50 gives Debit true and Amount 12.50, and Value reads back -12.50. Without
                // the debit/credit choices Debit is ignored, so it reads back 12.50.
                Debit = true;
                Amount = -value;
            }
            else
            {
                // Zero and positive values select credit.
                Debit = false;
                Amount = value;
            }
        }
    }

    //==============================================================
    /// <summary>
    ///     Currency symbol to display next to the amount, e.g. "USD", or null for no symbol.
    /// </summary>
    public string? CurrencySymbol
    {
        get
        {
            return m_sCurrencySymbol;
        }
        set
        {
            if ( value != m_sCurrencySymbol )
            {
                m_sCurrencySymbol = value;
                OnCurrencySymbolChanged();

                Form.FormRevalidateComponents();
            }
        }
    }

    private string? m_sCurrencySymbol;

    public event EventHandler? CurrencySymbolChanged;

    //==============================================================
    /// <summary>
    ///     Non-zero amount required.
    ///     Default false.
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
                OnNonZeroChanged();

                Form.FormRevalidateComponents();
            }
        }
    }

    private bool m_fNonZero;

    public event EventHandler? NonZeroChanged;

    //==============================================================
    /// <summary>
    ///     The running balance to display in the calcpad, under the first display line.
    ///     This is visual feedback to the user.
    /// </summary>
    public string? Balance
    {
        get
        {
            return m_sBalance;
        }
        set
        {
            if ( value != m_sBalance )
            {
                m_sBalance = value;
                OnBalanceChanged();
                Form.FormRevalidateComponents();
            }
        }
    }

    private string? m_sBalance;

    public event EventHandler? BalanceChanged;

    //==============================================================
    /// <summary>
    ///     Decimals required.
    ///     Default 2.
    ///     Shortcut to set MinDecimals and MaxDecimals both.
    /// </summary>
    public int Decimals
    {
        get
        {
            // Returns MaxDecimals only, which can differ from MinDecimals if those were set
            // separately.
            return m_nMaxDecimals;
        }
        set
        {
            // Fires when either bound differs. With Min 0 and Max 2, setting Decimals = 2 sets
            // both to 2 and raises DecimalsChanged once.
            if ( value != m_nMinDecimals ||
                 value != m_nMaxDecimals )
            {
                m_nMinDecimals = m_nMaxDecimals = value;
                OnDecimalsChanged();

                Form.FormRevalidateComponents();
            }
        }
    }

    /// <summary>
    ///     Minimum decimals required.
    ///     Default 2.
    /// </summary>
    public int MinDecimals
    {
        get
        {
            return m_nMinDecimals;
        }
        set
        {
            if ( value != m_nMinDecimals )
            {
                m_nMinDecimals = value;
                OnDecimalsChanged();

                Form.FormRevalidateComponents();
            }
        }
    }

    /// <summary>
    ///     Maximum decimals required.
    ///     Default 2.
    /// </summary>
    public int MaxDecimals
    {
        get
        {
            return m_nMaxDecimals;
        }
        set
        {
            if ( value != m_nMaxDecimals )
            {
                m_nMaxDecimals = value;
                OnDecimalsChanged();

                Form.FormRevalidateComponents();
            }
        }
    }

    private int m_nMinDecimals = 2,
                m_nMaxDecimals = 2;

    public event EventHandler? DecimalsChanged;

    //==============================================================
    /// <summary>
    ///     Indicates the calculation pad should try to grow vertically to occupy more space.
    ///     The certain calcpads may ignore this instruction due to usability considerations.
    /// </summary>
    public bool Big
    {
        get
        {
            return m_fBig;
        }
        set
        {
            if ( value != m_fBig )
            {
                m_fBig = value;
                OnBigChanged();
                Form.FormRevalidateComponents();
            }
        }
    }

    private bool m_fBig;

    public event EventHandler? BigChanged;

    //==============================================================
    /// <summary>
    ///     The hint to show when empty.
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
                OnHintChanged();
            }
        }
    }

    private string? m_sHint;
    public event EventHandler? HintChanged;

    //==============================================================
    private static string g_sDebitString  = Galvira.Txt.Get( "FormCalcPadComponent_Debit" ),
                          g_sCreditString = Galvira.Txt.Get( "FormCalcPadComponent_Credit" );

    /// <summary>
    /// Static fields initialize in textual order, so both strings are loaded before this array is
    /// built. Debit must stay at index 0 and credit at 1, because Debit and Value depend on it.
    /// </summary>
    private static string[] g_vsDebitCreditStrings = new string[]
    {
        g_sDebitString, g_sCreditString
    };

    internal decimal ParseAmount( string sAmount )
    {
        decimal nAmount = 0M;
        if ( !String.IsNullOrEmpty( sAmount ) )
        {
            // Parsed at the maximum decimals. Negative results become 0 because the sign belongs
            // to the prefix choice. Null or empty input gives 0.
            nAmount = FormAmount.Evaluate( sAmount,
                                           m_nMaxDecimals );

            // Discard negative numbers from the start.
            if ( nAmount < 0M ) nAmount = 0M;
        }

        return nAmount;
    }

    //==============================================================
    /// <summary>
    ///     Format currency amount according to current preferences.
    /// </summary>
    /// <param name="nAmount">The amount</param>
    public string FormatAmount
    (
        decimal nAmount
    )
    {
        return FormAmount.FormatAmount( nAmount,
                                        m_nMinDecimals,
                                        m_nMaxDecimals );
    }

    /// <summary>
    ///     The value of the component as text, in fact the Amount on the display.
    /// </summary>
    public sealed override string? Text
    {
        get
        {
            decimal nAmount = Amount;
            // Zero is shown only when Mandatory is set and NonZero is off. Otherwise zero reads as
            // null, so IsEmpty is true and the base mandatory check fails.
            if ( nAmount > 0M ||
                 nAmount == 0M && Mandatory && !m_fNonZero )
            {
                return FormatAmount( nAmount );
            }
            else if ( nAmount == 0M )
            {
                return null;
            }
            else // Negative value. Only dummy display. Value must be fetched with the Debit/Credit property.
            {
                // Amount can only be negative if assigned directly, since ParseAmount never
                // returns a negative.
                return "-";
            }
        }
        set
        {
            // A null value still reaches ParseAmount despite the !, and becomes 0 there.
            Amount = ParseAmount( value! );
        }
    }

    //==============================================================
    public string AmountString
    {
        get
        {
            string s = FormatAmount( Amount );
            if ( !String.IsNullOrEmpty( CurrencySymbol ) )
            {
                // A non-breaking space keeps the amount and the symbol on one line, e.g. the
                // formatted amount followed by "USD".
                s += "\u00A0" + CurrencySymbol;
            }
            return s;
        }
    }

    //==============================================================
    /// <summary>
    ///     Validate user entered amount.
    /// </summary>
    /// <returns></returns>
    public override bool Validate()
    {
        decimal nAmount = Amount;

        // decimal.MinValue is treated as the marker for an invalid amount.
        if ( nAmount == decimal.MinValue )
        {
            ErrorText = Txt.Get( "FormCalcPadComponent_InvalidAmount" );
            return false;
        }
        else if ( nAmount == 0M && Mandatory && m_fNonZero )
        {
            // A mandatory NonZero pad with Amount 0 fails here, before the range checks.
            ErrorText = Txt.Get( "FormCalcPadComponent_InvalidZeroAmount" );
            return false;
        }
        else if ( nAmount != 0M || Mandatory )
        {
            string? sErrorText = FormAmount.ValidateAmount( nAmount,
                                                            m_fNonZero,
                                                            m_nMaxDecimals );
            if ( sErrorText != null )
            {
                ErrorText = sErrorText;
                return false;
            }
        }

        // Reached only after the amount checks pass. The base mandatory test then sees the Text
        // produced above.
        return base.Validate();
    }

    protected virtual void OnPrefixChoicesChanged()
    {
        if ( PrefixChoicesChanged != null )
            PrefixChoicesChanged( this,
                                  EventArgs.Empty );
    }

    protected virtual void OnPrefixChoiceChanged()
    {
        if ( PrefixChoiceChanged != null )
            PrefixChoiceChanged( this,
                                 EventArgs.Empty );
    }

    protected virtual void OnAmountChanged()
    {
        if ( AmountChanged != null )
            AmountChanged( this,
                           EventArgs.Empty );
    }

    protected virtual void OnCurrencySymbolChanged()
    {
        if ( CurrencySymbolChanged != null )
            CurrencySymbolChanged( this,
                                   EventArgs.Empty );
    }

    protected virtual void OnNonZeroChanged()
    {
        if ( NonZeroChanged != null )
            NonZeroChanged( this,
                            EventArgs.Empty );
    }

    protected virtual void OnBalanceChanged()
    {
        if ( BalanceChanged != null )
            BalanceChanged( this,
                            EventArgs.Empty );
    }

    protected virtual void OnDecimalsChanged()
    {
        if ( DecimalsChanged != null )
            DecimalsChanged( this,
                             EventArgs.Empty );
    }

    protected virtual void OnBigChanged()
    {
        if ( BigChanged != null )
            BigChanged( this,
                        EventArgs.Empty );
    }

    protected virtual void OnHintChanged()
    {
        if ( HintChanged != null )
            HintChanged( this,
                         EventArgs.Empty );
    }
}
