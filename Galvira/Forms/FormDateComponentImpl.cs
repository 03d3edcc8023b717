/*
 * Date entry built on a date picker with a matching read-only text field. The constructor copies
 * Mandatory, the date range and Date onto the picker and listens for its DateChanged event. Picker
 * edits write back into Date, while model changes to date, range, mandatory flag and date elements
 * are pushed onto the picker. The read-only field always mirrors the picker's DateString. Visible
 * and enabled shows the picker, visible and disabled shows the read-only field, and hidden shows
 * neither. HasReadOnlyView is false because this view brings its own read-only field.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;

namespace Galvira.Forms
{
	internal class FormDateComponentImpl : FormDateComponent
	{
		private NSButton                     m_aMandatoryButton;
		private FormDateComponentView        m_aDateView;

		public FormDateComponentImpl(FormPanelImpl aPanel) : base(aPanel)
		{
			// Mac version - create our native components and fit it into the FormComponentView

			m_aMandatoryButton = FormComponentFactoryImpl.CreateManadatoryButton();

			m_aDateView = new FormDateComponentView();
			SetComponentView(m_aDateView, m_aMandatoryButton);

			m_aDateView.DateField.Mandatory = this.Mandatory;
			m_aDateView.DateField.MinDate = MinDate;
			m_aDateView.DateField.MaxDate = MaxDate;
			m_aDateView.DateField.DateValue = this.Date;
			m_aDateView.DateField.DateChanged += this.DateField_DateChanged;
			
			SetUpMandatoryButton(m_aMandatoryButton);

			SetAccessibilty();
		}
		
		public override bool HasReadOnlyView
		{
			get
				{
				return false;
				}
		}

		protected override void Dispose(bool fDisposing)
		{
			if(m_aDateView.DateField!=null)
				m_aDateView.DateField.DateChanged -= this.DateField_DateChanged;

			base.Dispose(fDisposing);
		}

		public override bool Validate()
		{
			return base.Validate();
		}
		
		/// <summary>
		/// Pushes the model date onto the picker before the base notification, then refreshes the
		/// read-only text.
		/// </summary>
		protected override void OnDateChanged(EventArgs e)
		{
			m_aDateView.DateField.DateValue = this.Date;

			base.OnDateChanged(e);

            _SetReadOnlyTextField();
        }

		protected override void OnDateElementChanged(EventArgs e)
		{
			// The default shows year, month and day; MonthYear chooses the flag set without the
			// day element.
			NSDatePickerElementFlags nElements = NSDatePickerElementFlags.YearMonthDateDay;

			if (this.FormDateElement == FormDateElement.MonthYear)
				nElements = NSDatePickerElementFlags.YearMonthDate;
			
			m_aDateView.DateField.DateElementFlags = nElements;

			base.OnDateElementChanged(e);
		}
		
		protected override void OnVisibleChanged(EventArgs e)
		{			
			// Not visible hides both fields; visible shows exactly one, chosen by
			// EffectiveEnabled.
			bool fVisible = this.Visible;
			if (!fVisible)
				{
				m_aDateView.DateField.Hidden = true;
				m_aDateView.ReadOnlyField.Hidden = true;
				}
			else
				{
				m_aDateView.DateField.Hidden = !this.EffectiveEnabled;
				m_aDateView.ReadOnlyField.Hidden = this.EffectiveEnabled;
				}

			this._SetReadOnlyTextField();

			// The form is laid out here before the base visibility handler runs.
			this.Form.Layout();

			base.OnVisibleChanged(e);
		}

		protected override void OnMandatoryChanged(EventArgs e)
		{
			m_aDateView.DateField.Mandatory = this.Mandatory;
			base.OnMandatoryChanged(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// The same one-of-two display rule as OnVisibleChanged is applied, so enabling while
			// hidden still shows nothing.
			bool fEnabled = this.EffectiveEnabled;
			m_aDateView.DateField.Enabled = fEnabled;
			if (!this.Visible)
				{
				m_aDateView.DateField.Hidden = true;
				m_aDateView.ReadOnlyField.Hidden = true;
				}
			else
				{
				m_aDateView.DateField.Hidden = !this.EffectiveEnabled;
				m_aDateView.ReadOnlyField.Hidden = this.EffectiveEnabled;
				}

			this._SetReadOnlyTextField();

			base.OnEnabledChanged(e);
		}

		protected override void OnDateRangeChanged(EventArgs e)
		{
			m_aDateView.DateField.MinDate = MinDate;
			m_aDateView.DateField.MaxDate = MaxDate;
			base.OnDateRangeChanged(e);
		}

		public override NSView GetControl()
		{
			return m_aDateView.DateField;
		}
		
		protected override void SetAccessibilty()
		{
			base.SetAccessibilty();
		}

		public override nfloat GetComponentHeight()
		{
			// Height comes from the picker's intrinsic size rather than the wrapper view.
			return m_aDateView.DateField.IntrinsicContentSize.Height;
		}

		public override NSView GetKeyView()
		{
			return m_aDateView.DateField;
		}

		public override void SetNextKeyView(NSView aView)
		{
			m_aDateView.DateField.NextKeyView = aView;
		}

		#region *** NSDatePicker ***

		/// <summary>
		/// User edits on the picker are copied into Date, and the read-only text is refreshed.
		/// </summary>
		private void DateField_DateChanged(object sender, EventArgs args)
		{
			this.Date = m_aDateView.DateField.DateValue;
			_SetReadOnlyTextField();
		}

		/// <summary>
		/// A null DateString becomes an empty string.
		/// </summary>
		private void _SetReadOnlyTextField()
		{
			// Read Only
			m_aDateView.ReadOnlyField.StringValue = m_aDateView.DateField.DateString != null ? m_aDateView.DateField.DateString : string.Empty;
		}


		#endregion

	}
}
