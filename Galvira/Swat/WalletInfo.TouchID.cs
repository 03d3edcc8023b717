using System;
using Galvira.Biometric;
using Galvira.SubFileSystem;

namespace Galvira.Swat
{
	/// <summary>WalletInfo's Face ID / Touch ID members: the wallet password kept by TouchKey under <see cref="TouchKeyName"/>.</summary>
	public partial class WalletInfo
	{
		/// <summary>The caption of the "manage Face ID / Touch ID" command: activate or deactivate.</summary>
		public string ManageTouchKeyCaption
		{
			get
			{
				return CanOpenTouchID()
					? Txt.Format("WalletInfo_RevokeTouchKeyCaption", TouchKey.BiometricName)
					: Txt.Format("WalletInfo_ActivateTouchKeyCaption", TouchKey.BiometricName);
			}
		}


		/// <summary>True when the wallet can be opened with Face ID / Touch ID (a sensor, the file, and a kept password).</summary>
		public bool CanOpenTouchID()
		{
			if (!TouchKey.HasBiometricAuthentication || !IsAvailable)
			{
				return false;
			}
			string sKey = TouchKeyName;
			return sKey != null && TouchKey.HasPassword(sKey);
		}


		/// <summary>Checks the password, then lets Face ID / Touch ID keep it for this wallet.</summary>
		/// <param name="sPassword">Wallet password</param>
		/// <returns>OK, WrongPassword (and the other file results) or BiometryFailed</returns>
		public SubFileResult ActivateTouchID(string sPassword)
		{
			SubFileResult nResult = CheckPassword(sPassword);
			if (nResult != SubFileResult.OK)
			{
				return nResult;
			}
			string sKey = TouchKeyName;
			if (sKey == null || !TouchKey.StorePassword(sKey, sPassword))
			{
				return SubFileResult.BiometryFailed;
			}
			return SubFileResult.OK;
		}


		/// <summary>Checks the password, then removes the password Face ID / Touch ID keeps for this wallet.</summary>
		/// <param name="sPassword">Wallet password</param>
		/// <returns>OK, WrongPassword (and the other file results)</returns>
		public SubFileResult RevokeTouchID(string sPassword)
		{
			SubFileResult nResult = CheckPassword(sPassword);
			if (nResult != SubFileResult.OK)
			{
				return nResult;
			}
			string sKey = TouchKeyName;
			if (sKey != null)
			{
				TouchKey.RemovePassword(sKey);
			}
			return SubFileResult.OK;
		}


		/// <summary>Asks Face ID / Touch ID for the kept password and opens the wallet with it.</summary>
		/// <param name="fnOK">Called with this wallet, opened</param>
		/// <param name="fnError">Called with the error text (null or empty when the user cancelled)</param>
		public void OpenWithTouchID(Action<WalletInfo> fnOK, Action<string> fnError)
		{
			_LoadTouchIDPassword((sPassword) =>
				{
					SubFileResult nResult = Open(sPassword);
					if (nResult == SubFileResult.OK)
					{
						fnOK?.Invoke(this);
					}
					else
					{
						_ForgetStaleTouchIDPassword(nResult);
						fnError?.Invoke(GetErrorMessage(nResult));
					}
				}, fnError);
		}


		/// <summary>Asks Face ID / Touch ID for the kept (old) password, then changes the wallet's password and closes it.</summary>
		/// <param name="sNewPassword">New password</param>
		/// <param name="fnOK">Called with this wallet when the password was changed</param>
		/// <param name="fnError">Called with the error text (null or empty when the user cancelled)</param>
		public void ChangePasswordByTouchID(string sNewPassword, Action<WalletInfo> fnOK, Action<string> fnError)
		{
			_LoadTouchIDPassword((sOldPassword) =>
				{
					SubFileResult nResult = Open(sOldPassword);
					if (nResult == SubFileResult.OK)
					{
						nResult = ChangePasswordAndClose(sNewPassword) ? SubFileResult.OK : SubFileResult.AccessDenied;
					}
					if (nResult == SubFileResult.OK)
					{
						fnOK?.Invoke(this);
					}
					else
					{
						_ForgetStaleTouchIDPassword(nResult);
						fnError?.Invoke(GetErrorMessage(nResult));
					}
				}, fnError);
		}


		//----------------------------------------------------------------------
		// Support functions


		private void _LoadTouchIDPassword(Action<string> fnPassword, Action<string> fnError)
		{
			string sKey = TouchKeyName;
			if (sKey == null || !TouchKey.HasPassword(sKey))
			{
				fnError?.Invoke(GetErrorMessage(SubFileResult.BiometryFailed));
				return;
			}
			TouchKey.LoadPassword(sKey, Txt.Format("WalletInfo_TouchIDReason", WalletName), fnPassword, fnError);
		}


		/// <summary>A kept password that no longer opens the wallet (changed elsewhere) is of no use: remove it.</summary>
		private void _ForgetStaleTouchIDPassword(SubFileResult nResult)
		{
			string sKey = TouchKeyName;
			if (nResult == SubFileResult.WrongPassword && sKey != null)
			{
				TouchKey.RemovePassword(sKey);
			}
		}


		partial void _OnPasswordChanged(string sNewPassword)
		{
			string sKey = TouchKeyName;
			if (sKey != null && TouchKey.HasPassword(sKey))
			{
				TouchKey.StorePassword(sKey, sNewPassword);
			}
		}


		partial void _OnDeleting()
		{
			string sKey = TouchKeyName;
			if (sKey != null && TouchKey.HasPassword(sKey))
			{
				TouchKey.RemovePassword(sKey);
			}
		}
	}
}
