/*
 * Creates a new wallet from a name, a password and an optional biometric switch. The switch and
 * its header stay hidden until fill-in finds biometric authentication. On submit the wallet is
 * created as name plus suffix and stored in the params object, Touch ID is turned on with the
 * password if the switch is checked, and then fnSubmit runs; failures show an alert instead.
 */
using System;

using Galvira.Biometric;
using Galvira.Forms;
using Galvira.SubFileSystem;
using Galvira.Swat;

namespace Galvira.StartForms
{
	/// <summary>
	/// Params from the parent panel to us.
	/// </summary>
	public class StartSetupPanelParams
	{
		/// <summary>
		/// The default name comes in from the parent panel, and the created wallet goes back out.
		/// </summary>
		public String DefaultWalletName;
		public WalletInfo NewWalletInfo;
	}

	/// <summary>
	/// Start password panel.
	/// </summary>
	public class StartSetupPanel : StartBasePanel
	{
		FormCheckBoxComponent m_aTouchIDSwitch;
		FormComponent m_aHeader;

		public StartSetupPanel(WalletManager aWalletManager)
			: base(aWalletManager)
		{
		}

		protected override void OnFormCreate()
		{
			this.FormTitle = Txt.Get("StartSetupPanel_FormTitle");

			this.AddNameFormComponents();
			this.AddPasswordFormComponents(Txt.Get("StartSetupPanel_PasswordHeader"), true);

			String sTouchIDSwitchLabel;

			if (TouchKey.BiometricType == BiometricType.FaceID)
			{
				sTouchIDSwitchLabel = Txt.Get("StartSetupPanel_FaceIDSwitchLabel");
			}
			else
			{
				sTouchIDSwitchLabel = Txt.Get("StartSetupPanel_TouchIDSwitchLabel");
			}

			m_aHeader = this.AddHeader(Txt.Get("StartSetupPanel_BiometricHeaderLabel"));
			m_aHeader.Visible = false;

			// Hidden and unchecked until OnFormFillIn decides.
			m_aTouchIDSwitch = this.AddCheckBoxComponent(null, sTouchIDSwitchLabel);
			m_aTouchIDSwitch.Visible = false;
			m_aTouchIDSwitch.Checked = false;
		}

		protected override void OnFormFillIn(Object aObject)
		{
			base.OnFormFillIn(aObject);

			StartSetupPanelParams aParams = aObject as StartSetupPanelParams;

			if (aParams != null)
			{
				this.WalletName = aParams.DefaultWalletName;
			}

			// The switch starts checked whenever biometrics are available.
			Boolean fShowBio = TouchKey.HasBiometricAuthentication;

			m_aTouchIDSwitch.Checked = fShowBio;
			m_aTouchIDSwitch.Visible = fShowBio;
			m_aHeader.Visible = fShowBio;
		}

		protected override void SubmitPassword(Object aObject, Action fnSubmit)
		{
			// A hard cast: submit requires the params object, although fill-in uses as and
			// tolerates anything.
			StartSetupPanelParams aParams = (StartSetupPanelParams)aObject;

			String sWalletName = this.WalletName;
			String sWalletPass = this.Password;

			aParams.NewWalletInfo = this.WalletManager.CreateWallet(sWalletName + WalletManager.WalletSuffix, sWalletPass);

			if (aParams.NewWalletInfo == null)
			{
				// If creation fails, the alert gets no callback and fnSubmit is not called.
				this.ShowAlert(sWalletName, Txt.Get("StartSetupPanel_FailCreateWallet"), null);
				return;
			}

			if (TouchKey.HasBiometricAuthentication && m_aTouchIDSwitch.Checked)
			{
				SubFileResult eResult = aParams.NewWalletInfo.ActivateTouchID(sWalletPass);
				String sError = aParams.NewWalletInfo.GetErrorMessage(eResult);

				if (sError != null)
				{
					// By this point the wallet already exists; the alert receives fnSubmit instead
					// of the code calling it directly.
					this.ShowAlert(null, sError, fnSubmit);
					return;
				}
			}

			fnSubmit();
		}
	}
}
