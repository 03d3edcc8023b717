namespace Galvira.EBICS
{
	/// <summary>
	/// Where an EBICS contact keeps its keys (the EBICS import wizard asks for it).
	/// </summary>
	public enum EbicsSecurityMediumType
	{
		/// <summary>A key file.</summary>
		File,
		/// <summary>A chip card.</summary>
		SmartCard,
		/// <summary>A USB stick.</summary>
		UsbStick,
	}
}
