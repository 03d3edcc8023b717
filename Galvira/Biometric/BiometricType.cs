namespace Galvira.Biometric
{
	/// <summary>The kind of biometric sensor the device has.</summary>
	public enum BiometricType
	{
		/// <summary>No biometric sensor (or none set up).</summary>
		None = 0,

		/// <summary>A fingerprint sensor (Touch ID).</summary>
		Fingerprint,

		/// <summary>A face sensor (Face ID).</summary>
		FaceID
	}
}
