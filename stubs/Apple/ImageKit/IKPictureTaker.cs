// Stand-in for Apple's ImageKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace ImageKit
{
	/// <summary>The picture taker: RunModal is answered by the host (1 with an image, 0 cancelled).</summary>
	public class IKPictureTaker : NSPanel
	{
		NSImage m_aOutputImage;

		public IKPictureTaker() : base(new CGRect(0, 0, 400, 400), NSWindowStyle.Titled, NSBackingStore.Buffered, false) { Title = "Picture Taker"; }

		public static IKPictureTaker SharedPictureTaker { get; } = new IKPictureTaker();

		public virtual NSImage InputImage { get; set; }
		public virtual NSImage GetOutputImage() => m_aOutputImage;

		/// <summary>Shows the picker; the host answers it (without a host: cancelled, 0).</summary>
		public virtual nint RunModal()
		{
			m_aOutputImage = null;
			return HostRunModal?.Invoke(this) ?? 0;
		}

		/// <summary>The host sets the chosen picture.</summary>
		internal void HostSetOutputImage(NSImage aImage) => m_aOutputImage = aImage;

		/// <summary>Set by the host: runs the picker (1 with an image set through HostSetOutputImage, 0 cancelled).</summary>
		internal static Func<IKPictureTaker, nint> HostRunModal { get; set; }
	}
}
