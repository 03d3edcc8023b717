using System;
using AppKit;
using CoreGraphics;
using Foundation;
using QRCoder;

namespace Galvira.Mac
	{
	/// <summary>
	/// QR code images.
	/// </summary>
	public static class QRCode
		{
		/// <summary>
		/// A QR code of the text as an image of the given size (PNG data); a blank image of that size when there is no text.
		/// </summary>
		public static NSImage CreateQRImage(string sText, CGSize aSize)
			{
			if (string.IsNullOrEmpty(sText))
				{
				return new NSImage(aSize);
				}

			using (var aGenerator = new QRCodeGenerator())
			using (QRCodeData aData = aGenerator.CreateQrCode(sText, QRCodeGenerator.ECCLevel.M))
				{
				int nModules = Math.Max(1, aData.ModuleMatrix.Count);
				int nPixelsPerModule = Math.Max(1, (int)(aSize.Width / nModules));
				byte[] vPng = new PngByteQRCode(aData).GetGraphic(nPixelsPerModule);

				var aImage = new NSImage(NSData.FromArray(vPng));
				aImage.Size = aSize;
				return aImage;
				}
			}
		}
	}
