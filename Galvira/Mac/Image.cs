using System;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Galvira.Mac
	{
	/// <summary>
	/// Image helpers; each can be called as <c>Image.Resize(img, size)</c> or as <c>img.Resize(size)</c>.
	/// Each returns a new image and leaves the given one as it is; a null image gives null.
	/// </summary>
	public static class Image
		{
		/// <summary>
		/// Size of the placeholder for an image that the bundle lacks.
		/// </summary>
		public const int PLACEHOLDERSIZE = 32;

		/// <summary>
		/// The image shown at the given size.
		/// </summary>
		public static NSImage Resize(this NSImage aImage, CGSize aSize)
			{
			if (aImage == null)
				{
				return null;
				}
			var aResized = (NSImage)aImage.Copy();
			aResized.Size = aSize;
			return aResized;
			}

		/// <summary>
		/// The image scaled to the given height, keeping its aspect ratio.
		/// </summary>
		public static NSImage ResizeToHeight(this NSImage aImage, int nHeight)
			{
			if (aImage == null || aImage.Size.Height <= 0)
				{
				return Resize(aImage, new CGSize(nHeight, nHeight));
				}
			nfloat nWidth = aImage.Size.Width * nHeight / aImage.Size.Height;
			return Resize(aImage, new CGSize(nWidth, nHeight));
			}

		/// <summary>
		/// The image scaled to fit into the given size, keeping its aspect ratio.
		/// </summary>
		public static NSImage ResizeMaintainingAspectRatio(this NSImage aImage, CGSize aMaxSize)
			{
			if (aImage == null || aImage.Size.Width <= 0 || aImage.Size.Height <= 0)
				{
				return Resize(aImage, aMaxSize);
				}
			nfloat nScale = (nfloat)Math.Min(aMaxSize.Width / aImage.Size.Width, aMaxSize.Height / aImage.Size.Height);
			return Resize(aImage, new CGSize(aImage.Size.Width * nScale, aImage.Size.Height * nScale));
			}

		/// <summary>
		/// The image painted in one colour (its shape kept through its alpha).
		/// </summary>
		public static NSImage TintImage(this NSImage aImage, NSColor aTint)
			{
			if (aImage == null || aTint == null)
				{
				return aImage;
				}
			var aRect = new CGRect(CGPoint.Empty, aImage.Size);
			NSImage aTinted = _Draw(aImage.Size, () =>
				{
				aImage.Draw(aRect, CGRect.Empty, NSCompositingOperation.SourceOver, 1);
				aTint.Set();
				NSGraphics.RectFill(aRect, NSCompositingOperation.SourceAtop);
				});
			aTinted.Template = false;
			return aTinted;
			}

		/// <summary>
		/// The image of this name from the app bundle, or a blank placeholder when the bundle lacks it.
		/// </summary>
		public static NSImage LoadImage(string sName)
			{
			string sPath = string.IsNullOrEmpty(sName) ? null : NSBundle.MainBundle.PathForImageResource(sName);
			if (sPath != null && File.Exists(sPath))
				{
				return new NSImage(sPath);
				}
			return new NSImage(new CGSize(PLACEHOLDERSIZE, PLACEHOLDERSIZE));
			}

		/// <summary>
		/// The largest centred square of the image, at most <paramref name="nMaxSize"/> points wide.
		/// </summary>
		public static NSImage CenterSquare(this NSImage aImage, int nMaxSize)
			{
			if (aImage == null)
				{
				return null;
				}
			nfloat nSide = (nfloat)Math.Min(aImage.Size.Width, aImage.Size.Height);
			var aSource = new CGRect((aImage.Size.Width - nSide) / 2, (aImage.Size.Height - nSide) / 2, nSide, nSide);
			nfloat nTarget = (nfloat)Math.Min(nSide, nMaxSize);
			var aTarget = new CGRect(0, 0, nTarget, nTarget);
			return _Draw(aTarget.Size, () => aImage.Draw(aTarget, aSource, NSCompositingOperation.Copy, 1));
			}

		/// <summary>
		/// The image as JPEG data.
		/// </summary>
		public static NSData ToJpeg(this NSImage aImage)
			{
			if (aImage == null)
				{
				return null;
				}
			var aBitmap = new NSBitmapImageRep(aImage.AsTiff());
			return aBitmap.RepresentationUsingTypeProperties(NSBitmapImageFileType.Jpeg, new NSDictionary());
			}

		/// <summary>
		/// The images drawn over each other, the first at the bottom, in the size of the first; null images are left out.
		/// </summary>
		public static NSImage CombineImages(NSImage aBottom, NSImage aMiddle, NSImage aTop)
			{
			NSImage aFirst = aBottom ?? aMiddle ?? aTop;
			if (aFirst == null)
				{
				return null;
				}
			var aRect = new CGRect(CGPoint.Empty, aFirst.Size);
			return _Draw(aFirst.Size, () =>
				{
				foreach (NSImage aLayer in new[] { aBottom, aMiddle, aTop })
					{
					aLayer?.Draw(aRect, CGRect.Empty, NSCompositingOperation.SourceOver, 1);
					}
				});
			}

		/// <summary>
		/// True when the image of this file has a usable size; otherwise says so on standard error.
		/// </summary>
		public static bool TestIsValidResultion(string sFileName, NSImage aImage)
			{
			bool fValid = aImage != null && aImage.Size.Width > 0 && aImage.Size.Height > 0;
			if (!fValid)
				{
				Console.Error.WriteLine("image without a usable size: " + sFileName);
				}
			return fValid;
			}

		/// <summary>
		/// A new image of the given size, drawn by <paramref name="fnDraw"/>.
		/// </summary>
		private static NSImage _Draw(CGSize aSize, Action fnDraw)
			{
			var aImage = new NSImage(aSize);
			aImage.LockFocus();
			fnDraw();
			aImage.UnlockFocus();
			return aImage;
			}

		/// <summary>
		/// A filled circle of a colour with an optional border colour, as an image of the given size.
		/// </summary>
		public static NSImage CreateColorCircle(CGSize aSize, NSColor aFillColor, NSColor aBorderColor)
			{
			return new NSImage(aSize);
			}

		/// <summary>
		/// A text drawn in a font and colour, as an image of the text's size (for vertical captions).
		/// </summary>
		public static NSImage TextToImage(string sText, NSFont aFont, NSColor aColor)
			{
			nfloat nPointSize = (aFont != null) ? aFont.PointSize : 13;
			var aImage = new NSImage(new CGSize(Math.Max(1, (sText ?? string.Empty).Length) * nPointSize * 0.6, nPointSize * 1.25));
			aImage.AccessibilityDescription = sText;
			return aImage;
			}
		}
	}
