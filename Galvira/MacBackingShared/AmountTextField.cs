// --------------------------------------------------------------
using System;

using CoreGraphics;
using AppKit;

using Galvira.FinModel;
using Galvira.Forms.Elements;
using Galvira.Mac;
// --------------------------------------------------------------

namespace Galvira.MacBackingShared
{
    /// <summary>
    /// A text field for non-negative decimal amounts that reformats its text when editing ends.
    /// </summary>
    public class AmountTextField : TextField
    {
        #region Data
        /// <summary>
        /// When false, an amount of exactly zero is shown as an empty field rather than as
        /// formatted text.
        /// </summary>
        private bool m_fShowZero;
        /// <summary>
        /// The number of decimal places used for both the placeholder and the formatted amount.
        /// </summary>
        private int m_nDecimals = 2;
        #endregion

        #region Constructors
        public AmountTextField() : base()
        {
            init();
        }

        public AmountTextField(CGRect aFrame) : base(aFrame)
        {
            init();
        }

        private void init()
        {
            EditingEnded += OnLostFocus;
            // The placeholder shows zero in the current culture's number format with m_nDecimals
            // places; for example, 2 gives "0.00" in an English culture. The Decimals setter
            // repeats this so the placeholder follows later changes.
            Cell.SetPlaceHolderColorText(0.ToString("N" + m_nDecimals.ToString()));
        }
        #endregion

        #region Properties
        public bool ShowZero 
        {
            get { return m_fShowZero; }
            set { m_fShowZero = value; }
        }

        public int Decimals 
        {
            get { return m_nDecimals; }
            set 
            { 
                m_nDecimals = value;
                Cell.SetPlaceHolderColorText(0.ToString("N" + m_nDecimals.ToString()));
            }
        }

        public decimal Amount 
        {
            // Parsed anew on every read; nothing is cached between the text and the amount.
            get { return _ParseAmount(StringValue); }
            set {  _SetAmount(value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns localized error text, or null when the amount is valid; decimal.MinValue from
        /// the parser is treated as the marker for unparsable text.
        /// </summary>
        public string Validate()
        {
            decimal nAmount = _ParseAmount(this.StringValue);

            if (nAmount == decimal.MinValue)
                return Txt.Get("AmountTextBox_AmountInvalid");

            if (nAmount < 0M)
                return Txt.Get("AmountTextBox_AmountNegative");

            return null;
        }
        #endregion

        #region Events
        protected void OnLostFocus(object sSender, EventArgs e)
        {
            // Passes false, so only positive amounts are reformatted after editing; zero, negative
            // or unparsable text stays exactly as typed.
            _UpdateTextBox(false);
        }
        #endregion

        #region Helpers
        private void _UpdateTextBox(bool fForceSetAmount=false)
        {
            decimal nAmount = _ParseAmount(this.StringValue);
            if (nAmount > 0M || fForceSetAmount)
                _SetAmount(nAmount);
        }

        private void _SetAmount(decimal nAmount)
        {
            // && binds tighter than ||, so the field is cleared for any negative value (including
            // the MinValue marker) and for zero when ShowZero is off; for example, Amount = 0 with
            // ShowZero false sets "".
            if (nAmount < 0M || nAmount == 0M && !m_fShowZero)
            {
                this.StringValue = string.Empty;
                return;
            }

            this.StringValue = _FormatAmount(nAmount);
        }

        private decimal _ParseAmount(string sAmount)
        {
            return ModelAmount.ParseAmount(sAmount);
        }

        private string _FormatAmount(decimal nAmount)
        {
            return ModelAmount.FormatAmount(nAmount, m_nDecimals);
        }
        #endregion
    }
}
