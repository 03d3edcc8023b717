using System;
using System.Text;
using Foundation;
using LocalAuthentication;
using Security;

namespace Galvira.Biometric
{
	/// <summary>
	/// The Mac's <see cref="TouchKey"/>: the sensor through LocalAuthentication, the passwords as generic passwords
	/// in the keychain (service <see cref="KEYCHAINSERVICE"/>, account = the key), kept behind the sensor by their access
	/// control. Giving a password back asks the sensor first, and the keychain reads it with that answer.
	/// </summary>
	public class TouchKeyImpl
	{
		/// <summary>The keychain service of the kept passwords.</summary>
		public const string KEYCHAINSERVICE = "Galvira.Biometric.TouchKey";


		/// <summary>The Mac implementation.</summary>
		public TouchKeyImpl()
		{
		}


		/// <summary>True when LocalAuthentication can ask the biometric sensor.</summary>
		public bool HasBiometricAuthentication
		{
			get
			{
				using (LAContext aContext = new LAContext())
				{
					return aContext.CanEvaluatePolicy(LAPolicy.DeviceOwnerAuthenticationWithBiometrics, out NSError aError);
				}
			}
		}


		/// <summary>The sensor's kind (None without one).</summary>
		public BiometricType BiometricType
		{
			get
			{
				using (LAContext aContext = new LAContext())
				{
					if (!aContext.CanEvaluatePolicy(LAPolicy.DeviceOwnerAuthenticationWithBiometrics, out NSError aError))
					{
						return BiometricType.None;
					}
					switch (aContext.BiometryType)
					{
						case LABiometryType.TouchId:
							return BiometricType.Fingerprint;
						case LABiometryType.FaceId:
							return BiometricType.FaceID;
						default:
							return BiometricType.None;
					}
				}
			}
		}


		/// <summary>"Touch ID" or "Face ID"; null without a sensor.</summary>
		public string BiometricName
		{
			get
			{
				switch (BiometricType)
				{
					case BiometricType.Fingerprint:
						return "Touch ID";
					case BiometricType.FaceID:
						return "Face ID";
					default:
						return null;
				}
			}
		}


		/// <summary>True when the keychain holds a password under the key.</summary>
		/// <param name="sKey">Key of the password</param>
		public bool HasPassword(string sKey)
		{
			SecRecord aQuery = _Query(sKey);
			aQuery.AuthenticationUI = SecAuthenticationUI.Fail;
			SecKeyChain.QueryAsRecord(aQuery, out SecStatusCode nStatus);
			// a password kept behind the sensor is there, but not given without it
			return nStatus == SecStatusCode.Success || nStatus == SecStatusCode.InteractionNotAllowed;
		}


		/// <summary>Puts the password into the keychain under the key (replacing the one there).</summary>
		/// <param name="sKey">Key of the password</param>
		/// <param name="sPassword">Password</param>
		/// <returns>True when the keychain took it</returns>
		public bool StorePassword(string sKey, string sPassword)
		{
			SecKeyChain.Remove(_Query(sKey));
			SecRecord aRecord = _Query(sKey);
			aRecord.ValueData = NSData.FromArray(Encoding.UTF8.GetBytes(sPassword));
			aRecord.AccessControl = new SecAccessControl(SecAccessible.WhenPasscodeSetThisDeviceOnly, SecAccessControlCreateFlags.BiometryAny);
			return SecKeyChain.Add(aRecord) == SecStatusCode.Success;
		}


		/// <summary>Removes the password kept under the key from the keychain.</summary>
		/// <param name="sKey">Key of the password</param>
		public void RemovePassword(string sKey)
		{
			SecKeyChain.Remove(_Query(sKey));
		}


		/// <summary>Asks the sensor, then reads the password from the keychain.</summary>
		/// <param name="sKey">Key of the password</param>
		/// <param name="sReason">Why the program asks (shown in the prompt)</param>
		/// <param name="fnOK">Called on the main thread with the password</param>
		/// <param name="fnError">Called on the main thread with the error text; null when the user (or the system) cancelled</param>
		public void LoadPassword(string sKey, string sReason, Action<string> fnOK, Action<string> fnError)
		{
			LAContext aContext = new LAContext();
			aContext.EvaluatePolicy(LAPolicy.DeviceOwnerAuthenticationWithBiometrics, sReason, (fSuccess, aError) =>
				{
					// LocalAuthentication replies on a thread of its own
					string sPassword = null;
					string sError = null;
					if (fSuccess)
					{
						SecRecord aQuery = _Query(sKey);
						aQuery.AuthenticationContext = aContext;
						SecRecord aRecord = SecKeyChain.QueryAsRecord(aQuery, out SecStatusCode nStatus);
						if (nStatus == SecStatusCode.Success && aRecord.ValueData != null)
						{
							sPassword = Encoding.UTF8.GetString(aRecord.ValueData.ToArray());
						}
						else
						{
							sError = nStatus.GetStatusDescription();
						}
					}
					else if (!_IsCancel(aError))
					{
						sError = (aError != null) ? aError.LocalizedDescription : String.Empty;
					}

					aContext.BeginInvokeOnMainThread(() =>
						{
							aContext.Dispose();
							if (sPassword != null)
							{
								fnOK?.Invoke(sPassword);
							}
							else
							{
								fnError?.Invoke(sError);
							}
						});
				});
		}


		//----------------------------------------------------------------------
		// Support functions


		private static SecRecord _Query(string sKey)
		{
			return new SecRecord(SecKind.GenericPassword)
			{
				Service = KEYCHAINSERVICE,
				Account = sKey
			};
		}


		/// <summary>The user or the system ended the prompt: no error to show.</summary>
		private static bool _IsCancel(NSError aError)
		{
			if (aError == null)
			{
				return false;
			}
			LAStatus nStatus = (LAStatus)(long)aError.Code;
			return nStatus == LAStatus.UserCancel || nStatus == LAStatus.SystemCancel;
		}
	}
}
