namespace Galvira.FinModel
{
	/// <summary>Where a grabbed payment came from.</summary>
	public enum PaymtGrabSource
	{
		/// <summary>A scanned payment QR code.</summary>
		QR,
		/// <summary>A photo of a bill.</summary>
		Photo,
	}
}
