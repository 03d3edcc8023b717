/*
 * Edits the maximum number of backups with a 0–100 slider bound to
 * WalletManager.Singleton.MaxBackups on fill-in and read-out. A label below the slider is
 * rewritten on every value change, with its own wording for 0 (off), for 1, and for larger counts.
 */
using System;
using Galvira.Forms;
using Galvira.Swat;

namespace Galvira.StartForms
{
	/// <summary>
	/// Start backup settings panel.
	/// </summary>
	public class StartSettingsBackupPanel : FormPanelImpl
	{
		FormStaticComponent m_aMaxBackupsText;
		FormSeekBarComponent m_aMaxBackupsSeekBar;

		public StartSettingsBackupPanel()
		{
			this.FormIconName = "PrefsBackup";
			this.FormTitle = Txt.Get("StartSettingsBackupPanel_FormTitle");
		}

		/// <summary>
		/// Always true, so this panel is always included.
		/// </summary>
		public static bool IsNeeded
		{
			get { return true; }
		}

		protected override void OnFormCreate()
		{
			this.AddHeader(Txt.Get("StartSettingsBackupPanel_Header"));
			this.AddSmallText(Txt.Get("StartSettingsBackupPanel_MaxBackupsBodyText"));

			m_aMaxBackupsText = this.AddStaticComponent();
			m_aMaxBackupsSeekBar = this.AddSeekBarComponent();
			m_aMaxBackupsSeekBar.SetRange(0, 100);

			// Sets the label for the slider's initial value before any fill-in; the handler added
			// below keeps it in step afterwards.
			_UpdateMaxBackups(m_aMaxBackupsSeekBar.Value);

			m_aMaxBackupsSeekBar.ValueChanged += (s, e) =>
			{
				_UpdateMaxBackups(m_aMaxBackupsSeekBar.Value);
			};
		}

		protected override void OnFormFillIn(Object aObject)
		{
			WalletManager aWalletManager = WalletManager.Singleton;

			m_aMaxBackupsSeekBar.Value = aWalletManager.MaxBackups;
		}

		protected override void OnFormReadOut(Object aObject)
		{
			WalletManager.Singleton.MaxBackups = m_aMaxBackupsSeekBar.Value;
		}

		void _UpdateMaxBackups(Int32 nMaxBackups)
		{
			// A negative value is shown as off, the same as 0.
			if (nMaxBackups < 0)
			{
				nMaxBackups = 0;
			}

			String sMaxBackupsText;

			switch (nMaxBackups)
			{
			case 0:
				sMaxBackupsText = Txt.Get("StartSettingsBackupPanel_MaxBackupsOff");
				break;

			case 1:
				sMaxBackupsText = Txt.Get("StartSettingsBackupPanel_MaxBackupsOne");
				break;

			default:
				// For example, 5 gives the "many" format with 5 filled in.
				sMaxBackupsText = Txt.Format("StartSettingsBackupPanel_MaxBackupsMany", nMaxBackups);
				break;
			}

			m_aMaxBackupsText.Text = sMaxBackupsText;
		}
	}
}
