/*
 * Displays a message in a form with an icon, two text lines and a message style, and carries no
 * input value. Each setter raises its own change event only when the value differs. None of them
 * call Form, so changes here do not trigger revalidation. EffectiveIconName supplies a status icon
 * from the style when no explicit icon is set.
 */
using System;
using Galvira;

namespace Galvira.Forms
{
	public abstract class FormNotificationComponent : FormComponentImpl
	{
		public event EventHandler IconNameChanged;
		public event EventHandler PrimaryTextChanged;
		public event EventHandler SecondaryTextChanged;
		public event EventHandler StyleChanged;
		
		public FormNotificationComponent(FormPanelImpl aPanel) : base(aPanel)
		{
		}

		public string IconName
		{
			get { return m_sIconName; }
			set
			{
				if (value != m_sIconName)
				{
					m_sIconName = value;
					OnIconNameChanged(EventArgs.Empty);
				}
			}
		}

		/** Returns the value of IconName, or if it's empty, the icon name based on the value of the Style property. */
		public string EffectiveIconName
		{
			get
			{
				string sIconName = m_sIconName;
				
				// An explicit icon always wins. For example, an empty IconName with style Warn
				// gives STATUS_WARN. Style None, or a style with no case below, returns the
				// original null or empty name.
				if (m_nStyle != FormMessageStyle.None && string.IsNullOrEmpty(sIconName))
				{
					switch (m_nStyle)
					{
						case FormMessageStyle.Success:
							sIconName = FormIconNames.STATUS_SUCCESS;
							break;
						case FormMessageStyle.Info:
							sIconName = FormIconNames.STATUS_INFO;
							break;
						case FormMessageStyle.Warn:
							sIconName = FormIconNames.STATUS_WARN;
							break;
						case FormMessageStyle.Error:
							sIconName = FormIconNames.STATUS_FAIL;
							break;
					}
				}
				
				return sIconName;
			}
		}

		public string PrimaryText
		{
			get { return m_sPrimaryText; }
			set
			{
				if (value != m_sPrimaryText)
				{
					m_sPrimaryText = value;
					OnPrimaryTextChanged(EventArgs.Empty);
				}
			}
		}

		public string SecondaryText
		{
			get { return m_sSecondaryText; }
			set
			{
				if (value != m_sSecondaryText)
				{
					m_sSecondaryText = value;
					OnSecondaryTextChanged(EventArgs.Empty);
				}
			}
		}
		
		public FormMessageStyle NotificationStyle
		{
			get { return m_nStyle; }
			set
			{
				if (value != m_nStyle)
				{
					m_nStyle = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sealed to an empty value that ignores assignments, so the component never holds text
		/// input.
		/// </summary>
		public override sealed string Text
		{
			get { return string.Empty; }
			set { }
		}
		
		/// <summary>
		/// Reports non-empty whatever its texts contain.
		/// </summary>
		public override sealed bool IsEmpty
		{
			get { return false; }
		}

		protected virtual void OnIconNameChanged(EventArgs e)
		{
			if (this.IconNameChanged != null)
			{
				this.IconNameChanged(this, e);
			}
		}

		protected virtual void OnPrimaryTextChanged(EventArgs e)
		{
			if (this.PrimaryTextChanged != null)
			{
				this.PrimaryTextChanged(this, e);
			}
		}
		
		protected virtual void OnSecondaryTextChanged(EventArgs e)
		{
			if (this.SecondaryTextChanged != null)
			{
				this.SecondaryTextChanged(this, e);
			}
		}
		
		protected virtual void OnStyleChanged(EventArgs e)
		{
			if (this.StyleChanged != null)
			{
				this.StyleChanged(this, e);
			}
		}
		
		// Private data
		private string m_sIconName;
		private string m_sPrimaryText;
		private string m_sSecondaryText;
		private FormMessageStyle m_nStyle;
	}
}
