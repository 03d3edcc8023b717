/*
 * Adapts a FormCalcPadComponentView into an amount form component with a mandatory marker and a
 * read-only text field. Component properties (prefix choices, hint, currency, balance, decimals,
 * size) are pushed into the view. The view's prefix-selection, change and lost-focus events push
 * user input back into Text or PrefixChoice, revalidate the form and rebuild the read-only string.
 * Validate parses the view's text and checks it against NonZero and Decimals.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

using Galvira.Printing;
using Galvira.AppBase;
using Galvira.AppBase.Mac;
using Galvira.Mac;

namespace Galvira.Forms
{
	public class FormCalcPadComponentImpl : FormCalcPadComponent
	{
		private FormCalcPadComponentView m_aFormCalcPadView;
		
		private static nfloat PADDING = 8;

		public FormCalcPadComponentImpl(FormPanelImpl aForm) : base(aForm)
		{
			m_aFormCalcPadView = new FormCalcPadComponentView();
			m_aFormCalcPadView.SetBig(Big);
			
			NSButton aMandatoryButton = FormComponentFactoryImpl.CreateManadatoryButton();
			SetComponentView(m_aFormCalcPadView, aMandatoryButton, null, null);
			
			m_aFormCalcPadView.SetHint(_GetHintString());
			
			m_aFormCalcPadView.PrefixItemSelected += Prefix_ItemSelected;
			m_aFormCalcPadView.LostFocus += TextField_LostFocus;
			m_aFormCalcPadView.Changed += TextField_Changed;
			
			SetUpMandatoryButton(aMandatoryButton);
			SetAccessibilty();
		}
		
		protected NSTextField ReadOnlyView
		{
			get { return this.FormComponentView.ReadOnlyView as NSTextField; }
		}

		public override bool Selectable
		{
			get { return true; }
		}

		protected override void Dispose(bool fDisposing)
		{
			if ( m_aFormCalcPadView != null )
			{
				m_aFormCalcPadView.PrefixItemSelected -= Prefix_ItemSelected;
			}
			if ( m_aFormCalcPadView != null )
			{
				m_aFormCalcPadView.LostFocus -= TextField_LostFocus;
				m_aFormCalcPadView.Changed -= TextField_Changed;
			}
			
			base.Dispose(fDisposing);
		}
		
		#region Property Responders
		public override void SetReadOnlyValue(NSView aReadOnly)
		{
			// Joins prefix, text and currency with spaces, leaving out empty parts. PrefixChoice
			// "P", Text "10.00" and CurrencySymbol "C" give "P 10.00 C"; with no prefix or symbol,
			// the result is just the text.
			string sReadOnlyString = string.Empty;
			if (!String.IsNullOrEmpty(PrefixChoice))
			{
				sReadOnlyString = PrefixChoice;
				sReadOnlyString += " ";
			}
			
			sReadOnlyString += Text;
			
			if (!String.IsNullOrEmpty(CurrencySymbol))
			{
				sReadOnlyString += " ";
				sReadOnlyString += CurrencySymbol;
			}
			
			this.ReadOnlyView.StringValue = sReadOnlyString;
		}

		protected override void OnCurrencySymbolChanged() 
		{
			base.OnCurrencySymbolChanged();
			
			// An empty symbol hides the currency label; the form is re-laid out because the view's
			// contents change.
			m_aFormCalcPadView.CurrencyHidden = String.IsNullOrEmpty(CurrencySymbol);
			m_aFormCalcPadView.CurrencyString = CurrencySymbol ?? String.Empty;
			
			SetReadOnlyValue(this.ReadOnlyView);
		
			Form.Layout();
		}
		
		protected override void OnBigChanged()
		{
			base.OnBigChanged();
			bool fBig = Big;
			
			m_aFormCalcPadView.SetBig(fBig);
			// Uses the same font selection as the editable view, so both presentations match in
			// size.
			this.ReadOnlyView.Font = FormCalcPadComponentView.GetFont(fBig);
			
			Form.Layout();
		}
		
		protected override void OnPrefixChoiceChanged()
		{
			m_aFormCalcPadView.SetPrefixChoice(PrefixChoice);
			SetReadOnlyValue(this.ReadOnlyView);

			base.OnPrefixChoiceChanged();
		}
		
		protected override void OnHintChanged()
		{
			m_aFormCalcPadView.SetHint(_GetHintString());
			SetReadOnlyValue(this.ReadOnlyView);

			base.OnHintChanged();
		}
		
		
		protected override void OnPrefixChoicesChanged()
		{
			m_aFormCalcPadView.SetPrefixChoices(PrefixChoices);
			// Reapplies the current choice after the list is replaced, so the view's selection
			// matches PrefixChoice.
			m_aFormCalcPadView.SetPrefixChoice(PrefixChoice);
			
			Form.Layout();
			
			base.OnPrefixChoicesChanged();
			
			SetReadOnlyValue(this.ReadOnlyView);
		}
		#endregion
		
		#region UI Responders
		private void Prefix_ItemSelected(object sender, EventArgs e)
		{
			PrefixChoice = m_aFormCalcPadView.SelectedPrexfix;
			SetReadOnlyValue(this.ReadOnlyView);
		}

		private string _GetHintString()
		{
			return Hint ?? String.Empty;
		}

		private void TextField_LostFocus(object sender, EventArgs e)
		{
			// Have it cleanup my ill-formatted input
			m_aFormCalcPadView.Text = Text ?? String.Empty;
			// Copies whatever the view's Text setter produced back into the component, so both
			// hold the same string before the form revalidates.
			Text = m_aFormCalcPadView.Text;
			
			Form.FormRevalidateComponents();
			SetReadOnlyValue(this.ReadOnlyView);
		}
		
		private void TextField_Changed(object sender, EventArgs e)
		{
			Text = m_aFormCalcPadView.Text;
			
			Form.FormRevalidateComponents();
			SetReadOnlyValue(this.ReadOnlyView);
		}

		public override void Select()
		{
			m_aFormCalcPadView.Select();
		}

		protected override void OnBalanceChanged()
		{
			// Layout is redone only when the balance line is shown or hidden; new balance text
			// alone keeps the current layout.
			bool fWasHidden = m_aFormCalcPadView.BalanceHidden;
			
			m_aFormCalcPadView.BalanceHidden = String.IsNullOrWhiteSpace(Balance);
			m_aFormCalcPadView.BalanceString = Balance ?? String.Empty;
			
			if ( fWasHidden != m_aFormCalcPadView.BalanceHidden )
			{
				Form.Layout();
			}
			
			base.OnBalanceChanged();
			SetReadOnlyValue(this.ReadOnlyView);
		}

		protected override void OnAmountChanged()
		{
			base.OnAmountChanged();
			
			m_aFormCalcPadView.CarefullyUpdateTextField(Text);
			
			SetReadOnlyValue(this.ReadOnlyView);
		}
		
		protected override void OnDecimalsChanged()
		{
			base.OnDecimalsChanged();

			m_aFormCalcPadView.CarefullyUpdateTextField(Text);
			
			m_aFormCalcPadView.SetHint(_GetHintString());
			SetReadOnlyValue(this.ReadOnlyView);
		}
		
		protected override void OnEnabledChanged(EventArgs e)
		{
			bool fEnabled = this.EffectiveEnabled;
			m_aFormCalcPadView.SetEnabled(fEnabled);
			
			base.OnEnabledChanged(e);
		}
		#endregion
		
		public override NSView GetControl()
		{
			return m_aFormCalcPadView;
		}
		
		protected override void SetAccessibilty()
		{
			base.SetAccessibilty();
		}
		
		public override NSView GetKeyView()
		{
			return m_aFormCalcPadView.GetKeyView();
		}
		
		public override void SetNextKeyView(NSView aView)
		{
			m_aFormCalcPadView.SetNextKeyView(aView);
		}
		
		public override nfloat GetComponentHeight()
		{
			if ( this.FormComponentView == null )
			{
				return (nfloat)0f;
			}
			
			// The read-only field and the calc pad view are sized before base.GetComponentHeight
			// runs, so the base measures the current layout: width from the form, height from the
			// view's intrinsic size.
			this.ReadOnlyView.SizeToFit();
			nfloat nWidth = this.FormComponentView.GetControlWidth(Form.FormView.Frame.Width);
			m_aFormCalcPadView.SetFrameSize(new CGSize(nWidth, m_aFormCalcPadView.IntrinsicContentSize.Height));
			
			m_aFormCalcPadView.Layout();
			
			return base.GetComponentHeight();
		}
		
		#region Validator Controls
		public override bool Validate()
		{
			bool fValid = base.Validate();
			string sRetErrorText = Txt.Get("FormCalcPadComponentImpl_Invalid_Amount");
			
			// An optional empty field passes; a mandatory or non-empty field must parse and then
			// satisfy ValidateAmount.
			if (this.Mandatory || (!String.IsNullOrEmpty(m_aFormCalcPadView.Text)))
			{
				decimal dAmount = this.ParseAmount(m_aFormCalcPadView.Text); 
				
				// Decimal.MinValue from ParseAmount is treated as a parse failure.
				if (dAmount == Decimal.MinValue)
				{
					fValid = false;
				}
				else
				{
					sRetErrorText = FormAmount.ValidateAmount(dAmount, this.NonZero, this.Decimals);
					
					// ValidateAmount returns error text, and a blank result means the amount
					// passed the NonZero and Decimals checks.
					if (!String.IsNullOrWhiteSpace(sRetErrorText))
					{
						fValid = false;
					}
				}
			}
			
			// ErrorText is written only on failure. It then holds the localized invalid-amount
			// text unless ValidateAmount supplied its own message, even when base.Validate caused
			// the failure.
			if (!fValid)
			{
				this.ErrorText = sRetErrorText;
			}
			
			return fValid;
			
		}
		#endregion
	}
}
