/*
 * Base for the action-button form component. It stores an icon name, primary and secondary text
 * and a message style, and raises the matching changed event only when a setter receives a
 * different value. Subclasses override the On methods to update their views and must call base for
 * the event to fire. Text and IsEmpty are sealed, so no subclass can give the button text through
 * Text or report it as empty.
 */
using System;

namespace Galvira.Forms
{
	public abstract class FormActionButtonComponent : FormComponentImpl
	{
		private string m_sIconName;
		private string m_sPrimaryText;
		private string m_sSecondaryText;

		private FormMessageStyle m_nStyle;

		public event EventHandler Click;

		public event EventHandler IconNameChanged;

		public event EventHandler PrimaryTextChanged;

		public event EventHandler SecondaryTextChanged;

		public event EventHandler StyleChanged;

		public FormActionButtonComponent (FormPanelImpl aPanel) : base (aPanel)
		{
		}

		public string IconName {
			get {
				return m_sIconName;
			}
			set {
				// Strings compare by value, so assigning equal text, or null over null, calls no
				// handler and raises no event.
				if (value != m_sIconName) {
					m_sIconName = value;
					this.OnIconNameChanged (EventArgs.Empty);
				}
			}
		}

		public string PrimaryText {
			get {
				return m_sPrimaryText;
			}
			set {
				if (value != m_sPrimaryText) {
					m_sPrimaryText = value;
					this.OnPrimaryTextChanged (EventArgs.Empty);
				}
			}
		}

		public string SecondaryText {
			get {
				return m_sSecondaryText;
			}
			set {
				if (value != m_sSecondaryText) {
					m_sSecondaryText = value;
					this.OnSecondaryTextChanged (EventArgs.Empty);
				}
			}
		}

		public FormMessageStyle Style {
			get {
				return m_nStyle;
			}
			set {
				if (value != m_nStyle) {
					m_nStyle = value;
					this.OnStyleChanged (EventArgs.Empty);	
				}
			}
		}

		/// <summary>
		/// Reads always return an empty string and writes are discarded, so the button's wording
		/// lives only in PrimaryText and SecondaryText.
		/// </summary>
		public override sealed string Text {
			get {
				return string.Empty;
			}
			set {
			}
		}

		public override sealed bool IsEmpty {
			get {
				return false;
			}
		}

		/// <summary>
		/// Platform subclasses call this from their own input handlers to raise Click.
		/// </summary>
		protected virtual void OnClick(EventArgs e)
		{
			if (this.Click != null) {
				this.Click ( this, e );
			}
		}

		protected virtual void OnIconNameChanged(EventArgs e)
		{
			if (this.IconNameChanged != null) {
				this.IconNameChanged ( this, e );
			}
		}

		protected virtual void OnPrimaryTextChanged(EventArgs e)
		{
			if (this.PrimaryTextChanged != null) {
				this.PrimaryTextChanged ( this, e );
			}
		}

		protected virtual void OnSecondaryTextChanged(EventArgs e)
		{
			if (this.SecondaryTextChanged != null) {
				this.SecondaryTextChanged ( this, e );
			}
		}

		protected virtual void OnStyleChanged(EventArgs e)
		{
			if (this.StyleChanged != null) {
				this.StyleChanged ( this, e );
			}
		}
	}
}
