using System;

namespace Galvira.Biometric
{
	/// <summary>
	/// Face ID / Touch ID for the program: whether the device has a biometric sensor, and the passwords that the sensor
	/// guards (kept by the platform's secure store under a key). The platform's <see cref="TouchKeyImpl"/> does the work;
	/// until one is set (<see cref="SetTouchKeyImpl"/>) there is no biometry.
	/// </summary>
	public static class TouchKey
	{
		private static TouchKeyImpl g_aImpl;


		/// <summary>Sets the platform's implementation (Main does this at launch).</summary>
		/// <param name="aImpl">Implementation, or null for none</param>
		public static void SetTouchKeyImpl(TouchKeyImpl aImpl)
		{
			g_aImpl = aImpl;
		}


		/// <summary>True when the device has a biometric sensor the program can use.</summary>
		public static bool HasBiometricAuthentication
		{
			get
			{
				return g_aImpl != null && g_aImpl.HasBiometricAuthentication;
			}
		}


		/// <summary>The kind of the device's biometric sensor (None without one).</summary>
		public static BiometricType BiometricType
		{
			get
			{
				return (g_aImpl != null) ? g_aImpl.BiometricType : BiometricType.None;
			}
		}


		/// <summary>The sensor's name for texts ("Touch ID", "Face ID"); null without one.</summary>
		public static string BiometricName
		{
			get
			{
				return (g_aImpl != null) ? g_aImpl.BiometricName : null;
			}
		}


		/// <summary>True when a password is kept under the key.</summary>
		/// <param name="sKey">Key of the password</param>
		public static bool HasPassword(string sKey)
		{
			return g_aImpl != null && !String.IsNullOrEmpty(sKey) && g_aImpl.HasPassword(sKey);
		}


		/// <summary>Keeps the password under the key (replacing one kept before), for the sensor to give back.</summary>
		/// <param name="sKey">Key of the password</param>
		/// <param name="sPassword">Password</param>
		/// <returns>False without a sensor, or when it could not be kept</returns>
		public static bool StorePassword(string sKey, string sPassword)
		{
			if (!HasBiometricAuthentication || String.IsNullOrEmpty(sKey) || sPassword == null)
			{
				return false;
			}
			return g_aImpl.StorePassword(sKey, sPassword);
		}


		/// <summary>Removes the password kept under the key (if any).</summary>
		/// <param name="sKey">Key of the password</param>
		public static void RemovePassword(string sKey)
		{
			if (g_aImpl != null && !String.IsNullOrEmpty(sKey))
			{
				g_aImpl.RemovePassword(sKey);
			}
		}


		/// <summary>Asks the user to prove presence with the sensor, then gives back the password kept under the key.</summary>
		/// <param name="sKey">Key of the password</param>
		/// <param name="sReason">Why the program asks (shown in the prompt)</param>
		/// <param name="fnOK">Called on the main thread with the password</param>
		/// <param name="fnError">Called on the main thread with the error text; null when the user cancelled</param>
		public static void LoadPassword(string sKey, string sReason, Action<string> fnOK, Action<string> fnError)
		{
			if (g_aImpl == null || String.IsNullOrEmpty(sKey))
			{
				fnError?.Invoke(null);
				return;
			}
			g_aImpl.LoadPassword(sKey, sReason, fnOK, fnError);
		}
	}
}
