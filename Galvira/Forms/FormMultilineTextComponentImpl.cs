/*
 * Multi-line text entry on an Elements.TextView with its own change and focus handlers and its own
 * m_fReplacing guard, apart from the base edit-text handling. Each edit runs TextInput, writes
 * back, restores the caret, then lays the form out again, revalidates and raises OnTextChanged.
 * Height follows the content, so changes to value, label, focus and minimum lines trigger form
 * layout.
 */
using System;
using AppKit;

namespace Galvira.Forms
{
	internal class FormMultilineTextComponentImpl : FormTextComponent
	{
		private Elements.TextView m_aTextView;
		private NSButton m_aMandatoryButton;
		private bool m_fReplacing;

        /// <summary>
        /// Minimum height is MinMultipleLines * 15 + 10; for example, 3 lines give a minimum height
        /// of 55.
        /// </summary>
        private const float LINEHEIGHT = 15;

        private const float CONTAINERPADDING = 10;


		// MAC VERSION
		public FormMultilineTextComponentImpl(FormPanelImpl aPanel) : base(aPanel)
		{
			m_aTextView = FormComponentFactoryImpl.CreateMultilineTextView();

			m_aMandatoryButton = CreateMandatoryButton();

			SetComponentView(m_aTextView, m_aMandatoryButton);

			m_aTextView.TextDidChange += this._EditText_TextChanged;
			m_aTextView.TextDidEndEditing += this._EditText_FocusChange;

			SetUpMandatoryButton(m_aMandatoryButton);

			SetAccessibilty();
		}

		public override bool HasReadOnlyView => false;

		protected override void SetInput(string sInputText)
		{
			if (m_aTextView != null)
			{
				// The guard keeps the TextDidChange raised by this write from being filtered
				// through TextInput.
				m_fReplacing = true;

				m_aTextView.Value = sInputText;

				m_fReplacing = false;
			}

			// The form is laid out even when no text view exists.
			Form.Layout();
			SetAccessibilty();
		}



		protected override void Dispose(bool fDisposing)
		{
			if (m_aTextView != null)
			{
				m_aTextView.TextDidChange -= this._EditText_TextChanged;
				m_aTextView.TextDidEndEditing -= this._EditText_FocusChange;
			}

			base.Dispose(fDisposing);
		}

		protected override void OnMinMultipleLinesChanged(EventArgs e)
		{
			m_aTextView.MinSize = new CoreGraphics.CGSize(m_aTextView.MinSize.Width, MinMultipleLines * LINEHEIGHT + CONTAINERPADDING);

			base.OnMinMultipleLinesChanged(e);
			Form.Layout();
		}

		public override void Select()
		{
			if (m_aTextView.Window != null)
			{
				m_aTextView.Window.MakeFirstResponder(m_aTextView);
				m_aTextView.SelectAll(Foundation.NSObject.FromObject(m_aTextView.Value));
			}
		}

		protected override void OnLabelChanged(EventArgs e)
		{
			base.OnLabelChanged(e);
			Form.Layout();
		}

		public override NSView GetControl()
		{
			return m_aTextView;
		}

		protected override void SetAccessibilty()
		{
			base.SetAccessibilty();
		}

		public override nfloat GetComponentHeight()
		{
			// AdjustLayout runs first, so the frame height reflects the current text.
			m_aTextView.AdjustLayout();
			return m_aTextView.Frame.Height;
		}

		public override NSView GetKeyView()
		{
			return m_aTextView;
		}

		public override void SetNextKeyView(NSView aView)
		{
			m_aTextView.NextKeyView = aView;
		}

		private void _EditText_TextChanged(object sender, EventArgs e)
		{
			if (m_fReplacing == false)
			{
				m_fReplacing = true;

				// The caret position goes to TextInput by reference and comes back adjusted for
				// any rewrite, then becomes an empty selection.
				int nPosition = 0;
				nPosition = (int)m_aTextView.SelectedRange.Location;
				string sOut = this.TextInput(m_aTextView.Value, ref nPosition);
				m_aTextView.Value = sOut;
				m_aTextView.SelectedRange = new Foundation.NSRange(nPosition, 0);

				m_fReplacing = false;
			}

			// These steps run on every change, including the one raised by the write-back above.
			this.SetAccessibilty();
			this.Form.Layout();
			this.Form.FormRevalidateComponents();

			this.OnTextChanged(EventArgs.Empty);
		}

		private void _EditText_FocusChange(object sender, EventArgs e)
		{
			this.LooseFocus();
			this.Form.Layout();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// When disabled, the view is not editable and has no border.
			bool fEnabled = this.EffectiveEnabled;
			m_aTextView.Editable = fEnabled;
			m_aTextView.Border = fEnabled;

			base.OnEnabledChanged(e);
		}
	}
}
