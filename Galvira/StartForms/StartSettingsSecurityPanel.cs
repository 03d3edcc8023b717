/*
 * Sets the inactivity timeout with a slider in 10-second steps, where slider value v means v × 10
 * seconds. The top slider value means off, and is stored as Int32.MaxValue milliseconds.
 * OnFormFillIn converts the stored milliseconds to a step and OnFormReadOut converts back, while
 * the label spells the value out in hours, minutes and seconds.
 */
using System;

using Galvira.AppBase;
using Galvira.Forms;

namespace Galvira.StartForms
{
	/// <summary>
	/// Start security settings panel.
	/// </summary>
	public class StartSettingsSecurityPanel : FormPanelImpl
	{
		const Int32 TIMEOUT_MINSECONDS = 10;
		const Int32 TIMEOUT_MAXSECONDS = 7200; // 2 hours

		FormSeekBarComponent m_aTimeoutComponent;
		FormStaticComponent m_aTimeoutStaticComponent;

		public StartSettingsSecurityPanel()
		{
			this.FormIconName = "PrefsSecurity";
			this.FormTitle = Txt.Get("StartSettingsSecurityPanel_Title");
		}

		protected override void OnFormCreate()
		{
			this.AddHeader(Txt.Get("StartSettingsSecurityPanel_TimeoutHeading"));
			this.AddSmallText(Txt.Get("StartSettingsSecurityPanel_TimeoutBodyText"));

			m_aTimeoutStaticComponent = this.AddStaticComponent();
			m_aTimeoutComponent = this.AddSeekBarComponent();
			// 7200 / 10 + 1 = 721: step 720 is two hours, and 721 is the extra off position.
			m_aTimeoutComponent.SetRange(1, TIMEOUT_MAXSECONDS / TIMEOUT_MINSECONDS + 1);
			m_aTimeoutComponent.ValueChanged += TimeoutComponent_ValueChanged;

			m_aTimeoutComponent.Name = Txt.Get("StartSettingsSecurityPanel_TimeoutSliderName");
		}

		protected override void OnFormFillIn(Object aObject)
		{
			Int32 nTimeoutMsecs = App.Singleton.Settings.Timeout;

			// A stored 0 is treated as off: Int32.MaxValue / 1000 / 10 = 214748, which is clamped
			// to 721.
			if (nTimeoutMsecs == 0)
			{
				nTimeoutMsecs = Int32.MaxValue;
			}

			Int32 nTimeoutSecs = nTimeoutMsecs / 1000;
			// Integer division rounds down: 300000 ms gives 300 s and step 30, and 15000 ms gives
			// step 1, which is 10 s.
			Int32 nSSTimeout = nTimeoutSecs / 10;

			if (nSSTimeout < m_aTimeoutComponent.MinValue)
			{
				nSSTimeout = m_aTimeoutComponent.MinValue;
			}

			if (nSSTimeout > m_aTimeoutComponent.MaxValue)
			{
				nSSTimeout = m_aTimeoutComponent.MaxValue;
			}

			m_aTimeoutComponent.Value = nSSTimeout;

			_UpdateTimeoutTextComponent();
		}

		protected override void OnFormReadOut(Object aObject)
		{
			Int32 nTimeoutSecsMulT = m_aTimeoutComponent.Value;
			Int32 nTimeoutMsecs;

			if (nTimeoutSecsMulT == m_aTimeoutComponent.MaxValue)
			{
				nTimeoutMsecs = Int32.MaxValue;
			}
			else
			{
				// For example, step 30 gives 30 × 10 × 1000 = 300000 ms.
				nTimeoutMsecs = nTimeoutSecsMulT * TIMEOUT_MINSECONDS * 1000;
			}

			App.Singleton.Settings.Timeout = nTimeoutMsecs;
		}

		void TimeoutComponent_ValueChanged(object sender, EventArgs e)
		{
			// During fill-in the label is skipped here, since OnFormFillIn updates it after
			// setting the value.
			if (!this.FormFillingIn)
			{
				_UpdateTimeoutTextComponent();
			}
		}

		/// <summary>
		/// For example, step 373 gives 3730 s, which is 62 min 10 s and then 1 h 2 min 10 s, shown
		/// as the one-hour text, the two-minute text and the ten-second text. Zero parts are left
		/// out.
		/// </summary>
		void _UpdateTimeoutTextComponent()
		{
			Int32 nTimeoutSecsMulT = m_aTimeoutComponent.Value;

			if (nTimeoutSecsMulT == m_aTimeoutComponent.MaxValue)
			{
				m_aTimeoutStaticComponent.Text = Txt.Get("StartSettingsSecurityPanel_TimeoutOff");
			}
			else
			{
				Int32 nTimeoutSecs = nTimeoutSecsMulT * TIMEOUT_MINSECONDS;

				Int32 nMinutes = 0;
				Int32 nHours = 0;

				if (nTimeoutSecs >= 60)
				{
					nMinutes = nTimeoutSecs / 60;
					nTimeoutSecs %= 60;
				}

				if (nMinutes >= 60)
				{
					nHours = nMinutes / 60;
					nMinutes %= 60;
				}

				String sTimeoutText = String.Empty;

				if (nHours > 1)
				{
					sTimeoutText += Txt.Format("StartSettingsSecurityPanel_TimeoutValueHH", nHours) + " ";
				}
				else if (nHours == 1)
				{
					sTimeoutText += Txt.Get("StartSettingsSecurityPanel_TimeoutValueH1") + " ";
				}

				if (nMinutes > 1)
				{
					sTimeoutText += Txt.Format("StartSettingsSecurityPanel_TimeoutValueMM", nMinutes) + " ";
				}
				else if (nMinutes == 1)
				{
					sTimeoutText += Txt.Get("StartSettingsSecurityPanel_TimeoutValueM1") + " ";
				}

				if (nTimeoutSecs > 0)
				{
					sTimeoutText += Txt.Format("StartSettingsSecurityPanel_TimeoutValueSS", nTimeoutSecs);
				}

				m_aTimeoutStaticComponent.Text = sTimeoutText;
			}
		}
	}
}
