/*
 * Shows the action-button component as a borderless AppKit button whose cell is replaced by a
 * FormActionButtonView. That cell holds the icon, subtitle and style. Each change handler from the
 * base class writes the new value into the button or its cell, calls the form's Layout, and then
 * calls base to raise the change event. The button's Activated event is forwarded as the
 * component's Click.
 */
using System;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;

namespace Galvira.Forms
{
	public class FormActionButtonComponentImpl : FormActionButtonComponent
	{
		private NSButton m_aButtonView;
		private FormActionButtonView m_aFormActionButtonView;

		public FormActionButtonComponentImpl (FormPanelImpl aPanel) : base (aPanel)
		{
			m_aButtonView = ElementFactory.CreateTextShinyButton (string.Empty, null, 100);
			m_aButtonView.Bordered = false;

			m_aFormActionButtonView = new FormActionButtonView ();
			// The change handlers below write ActionImage, SubTitle and Style straight into this
			// cell instance.
			m_aButtonView.Cell = m_aFormActionButtonView;

			SetComponentView (m_aButtonView);

			m_aButtonView.Activated += ButtonView_Clicked;
		}

		public override bool HasReadOnlyView {
			get {
				return false;
			}
		}

		protected override void Dispose (bool fDisposing)
		{
			// Unsubscribing stops the button from calling into a disposed component, and clearing
			// the field makes a second Dispose skip this block.
			if (m_aButtonView != null) {
				m_aButtonView.Activated -= ButtonView_Clicked;
				m_aButtonView.RemoveFromSuperview ();
				m_aButtonView = null;
			}
			base.Dispose (fDisposing);
		}

		protected override void OnEnabledChanged (EventArgs e)
		{
			if (m_aButtonView != null) {
				m_aButtonView.Enabled = this.EffectiveEnabled;
			}

			base.OnEnabledChanged (e);
		}

		protected override void OnIconNameChanged (EventArgs e)
		{
			var sImage = IconName;
			NSImage aImage = null;
			if (!string.IsNullOrEmpty (IconName)) {
				aImage = Form.GetImage (IconName);
			}
			m_aFormActionButtonView.ActionImage = aImage;

			// A new icon can change the button's height, so the form lays out again.
			this.Form.Layout ();

			base.OnIconNameChanged (e);
		}

		protected override void OnPrimaryTextChanged (EventArgs e)
		{
			m_aButtonView.Title = this.PrimaryText;
			this.Form.Layout ();

			base.OnPrimaryTextChanged (e);
		}

		protected override void OnSecondaryTextChanged (EventArgs e)
		{
			// A null secondary text becomes an empty subtitle.
			m_aFormActionButtonView.SubTitle = this.SecondaryText ?? string.Empty;
			this.Form.Layout ();

			base.OnSecondaryTextChanged (e);
		}

		protected override void OnStyleChanged (EventArgs e)
		{
			base.OnStyleChanged (e);

			m_aFormActionButtonView.Style = this.Style;
		}

		public override nfloat GetComponentHeight ()
		{
			if (this.FormComponentView == null) {
				return 0;
			}

			// Width is fixed to what the component view allows for the form's current width.
			// SizeToFit then picks a height but also changes the width, so the width is set again
			// before the height is returned.
			var nWidth = this.FormComponentView.GetControlWidth (this.Form.FormView.Frame.Width);
			m_aButtonView.SetFrameSize (new CGSize (nWidth, m_aButtonView.Frame.Height));
			m_aButtonView.SizeToFit ();
			m_aButtonView.SetFrameSize (new CGSize(nWidth, m_aButtonView.Frame.Height));
			return m_aButtonView.Frame.Height;
		}

		private void ButtonView_Clicked (object sender, EventArgs e)
		{
			this.OnClick (e);
		}
	}
}
