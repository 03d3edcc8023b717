using System;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Scans payment codes with a camera. The Mac here has no camera: there is no grabber (<see cref="Singleton"/> is null).
	/// </summary>
	public abstract class PhotoGrabber
	{
		/// <summary>The device's grabber, null when there is no camera.</summary>
		public static PhotoGrabber Singleton { get; set; }

		/// <summary>True when a QR code can be scanned now.</summary>
		public abstract bool CanGrabQR();

		/// <summary>Scans a QR code and hands on its text.</summary>
		public abstract void GrabQR(Action<string> fnGrabbed);
	}
}
