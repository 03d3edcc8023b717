// Stand-in for Apple's LocalAuthentication framework (BankingZV runs on Linux): the policy, biometry type and error codes.
using System;

namespace LocalAuthentication
{
	/// <summary>What an evaluation asks of the user.</summary>
	public enum LAPolicy : long
	{
		/// <summary>The user proves presence with the biometric sensor (Touch ID, Face ID).</summary>
		DeviceOwnerAuthenticationWithBiometrics = 1
	}

	/// <summary>The kind of biometric sensor; valid after CanEvaluatePolicy.</summary>
	public enum LABiometryType : long
	{
		/// <summary>No sensor, or CanEvaluatePolicy not called yet.</summary>
		None = 0,

		/// <summary>A fingerprint sensor.</summary>
		TouchId = 1,

		/// <summary>A face sensor.</summary>
		FaceId = 2
	}

	/// <summary>The error codes of the LocalAuthentication error domain (NSError.Code).</summary>
	public enum LAStatus : long
	{
		/// <summary>The user failed to provide valid credentials (the console's `touch fail`).</summary>
		AuthenticationFailed = -1,

		/// <summary>The user cancelled the prompt (the console's `cancel`).</summary>
		UserCancel = -2,

		/// <summary>The system cancelled the prompt (the program quit, or the console's input ended).</summary>
		SystemCancel = -4,

		/// <summary>The device has no biometric sensor.</summary>
		BiometryNotAvailable = -6
	}
}
