/*
 * Decimal entry on a plain text field registered with the base edit-text handling. Typing passes
 * through TextInput, and values set in code arrive through SetInput and SetEditTextInput, which
 * skip that filtering. The placeholder shows zero formatted to the current Decimals and is rebuilt
 * when Decimals changes.
 */
using System;
using AppKit;
using Foundation;
using Galvira.Mac;

namespace Galvira.Forms
{
    internal class FormDecimalComponentImpl : FormDecimalComponent
	{
		private readonly NSTextField             m_aTextField;
        private readonly NSButton                m_aMandatoryButton;

		public FormDecimalComponentImpl(FormPanelImpl aPanel) : base(aPanel)
		{
			m_aMandatoryButton = CreateMandatoryButton();

			m_aTextField = FormComponentFactoryImpl.CreateTextField();

            SetComponentView(m_aTextField, m_aMandatoryButton);

			this._SetPlaceHolderString();

			SetupEditTextEvents(m_aTextField);

			SetUpMandatoryButton(m_aMandatoryButton);

			SetAccessibilty();
		}

		protected override void SetInput(string sInputText)
		{
			this.SetEditTextInput(sInputText);
		}

		protected override void OnDecimalsChanged()
		{
			base.OnDecimalsChanged();
			this._SetPlaceHolderString();
        }


		public override void Select()
		{
			// Passes the current text, wrapped as an NSObject, as the sender of SelectText.
			m_aTextField.SelectText(NSObject.FromObject(m_aTextField.StringValue));
		}

        public override NSView GetControl()
        {
			return m_aTextField;
        }

		protected override void SetAccessibilty()
		{
			base.SetAccessibilty();
		}

		public override nfloat GetComponentHeight()
		{
			return m_aTextField.Frame.Height;
		}

		public override NSView GetKeyView()
		{
			return m_aTextField;
		}

		public override void SetNextKeyView(NSView aView)
		{
			m_aTextField.NextKeyView = aView;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// When disabled, the field loses editing and its bezel but stays selectable, so the
			// value can still be selected.
			bool fEnabled = this.EffectiveEnabled;
			m_aTextField.Editable = fEnabled;
			m_aTextField.Bezeled = fEnabled;
			m_aTextField.Selectable = true;

			base.OnEnabledChanged(e);
		}

        /// <summary>
        /// Formats zero with the current Decimals, so the placeholder changes when the decimal
        /// count does.
        /// </summary>
        private void _SetPlaceHolderString()
		{
			m_aTextField.Cell.SetPlaceHolderColorText(FormAmount.FormatAmount(0, Decimals, 8));
		}


	}
}
