using System;

namespace Galvira.Forms
{
    /// <summary>
    /// A form component that lets the user adjust a numerical value within a range using some kind of control like a scroll bar.
    /// </summary>
    public abstract class FormSeekBarComponent : FormComponentImpl
    {
        /// <summary>
        /// Construct the object and assign it to the form it's created in.
        /// </summary>
        public FormSeekBarComponent(FormPanelImpl aForm)
            : base(aForm)
        {
        }

        /// <summary>
        /// The numerical value the user chooses.
        /// </summary>
        public int Value
        {
            get
            {
                return m_nValue;
            }
            set
            {
                // The minimum is checked before the maximum, so with MinValue above MaxValue the
                // result is always MaxValue: with range 5..3, setting 4 becomes 5, then 3.
                int nValue = value;
                if (nValue < m_nMinValue)
                {
                    nValue = m_nMinValue;
                }
                if (nValue > m_nMaxValue)
                {
                    nValue = m_nMaxValue;
                }
                // No events are raised when the clamped value equals the current one. With range
                // 0..10 and value 10, setting 15 leaves the value at 10 and raises nothing.
                if (nValue != m_nValue)
                {
                    m_nValue = nValue;
                    OnValueChanged(System.EventArgs.Empty);
                    Form.FormComponentValueChanged(this);
                }
            }
        }
        /// <summary>
        /// Starts at 0 inside the default range of 0 to 10.
        /// </summary>
        private int m_nValue;

        /// <summary>
        /// Event raised when the Value changes.
        /// </summary>
        public event EventHandler ValueChanged;
        /// <summary>
        /// Raise the ValueChanged event.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// The value as a string.
        /// </summary>
        public sealed override string Text
        {
            get
            {
                return Value.ToString();
            }
            set
            {
                int nValue;
                // Text that does not parse as an integer leaves the value unchanged. Parsed text
                // is still clamped: "25" with range 0..10 gives 10.
                if (Int32.TryParse(value, out nValue))
                {
                    Value = nValue;
                }
            }
        }

        /// <summary>
        /// Set the range (minimum and maximum values) that the user can choose from.
        /// </summary>
        public void SetRange(int nMinValue, int nMaxValue)
        {
            // Setting the same range again raises no events.
            if (nMinValue != m_nMinValue || nMaxValue != m_nMaxValue)
            {
                m_nMinValue = nMinValue;
                m_nMaxValue = nMaxValue;
                OnRangeChanged(EventArgs.Empty);
                // Re-clamps the current value into the new range after RangeChanged has been
                // raised. Value 8 with SetRange(0, 5) becomes 5 and raises ValueChanged.
                Value = m_nValue;
                // Revalidation runs after the value has been moved into the new range.
                Form.FormRevalidateComponents();
            }
        }

        /// <summary>
        /// Event raised when the range changes.
        /// </summary>
        public event EventHandler RangeChanged;
        /// <summary>
        /// Raise the RangeChanged event.
        /// </summary>
        protected virtual void OnRangeChanged(EventArgs e)
        {
            if (RangeChanged != null)
            {
                RangeChanged(this, e);
            }
        }

        /// <summary>
        /// The minimum value of the range that can be chosen.
        /// </summary>
        public int MinValue
        {
            get
            {
                return m_nMinValue;
            }
        }
        private int m_nMinValue;

        /// <summary>
        /// The maximum value of the range that can be chosen.
        /// </summary>
        public int MaxValue
        {
            get
            {
                return m_nMaxValue;
            }
        }
        /// <summary>
        /// The default range is 0 to 10.
        /// </summary>
        private int m_nMaxValue = 10;

        /// <summary>
        /// How much the value is incremented when the user moves the slider.
        /// </summary>
        public int Increment
        {
            get
            {
                return m_nSeekBarIncrement;
            }
            set
            {
                // Events and revalidation happen only when the increment actually changes.
                if (value != m_nSeekBarIncrement)
                {
                    m_nSeekBarIncrement = value;
                    OnIncrementChanged(EventArgs.Empty);
                    Form.FormRevalidateComponents();
                }
            }
        }
        private int m_nSeekBarIncrement = 1;

        /// <summary>
        /// Event raised when the increment changes.
        /// </summary>
        public event EventHandler IncrementChanged;
        /// <summary>
        /// Raise the IncrementChanged event.
        /// </summary>
        protected virtual void OnIncrementChanged(EventArgs e)
        {
            if (IncrementChanged != null)
            {
                IncrementChanged(this, e);
            }
        }
    }
}
