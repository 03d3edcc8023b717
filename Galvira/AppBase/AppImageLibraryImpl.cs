using AppKit;
using CoreGraphics;

namespace Galvira.AppBase
	{
	/// <summary>
	/// Creates the Mac image libraries.
	/// </summary>
	public static class AppImageLibraryImpl
		{
		/// <summary>
		/// Size of a placeholder image (the libraries hold icons).
		/// </summary>
		public const int PLACEHOLDERSIZE = 32;

		/// <summary>
		/// The library of an image-library file. The file is missing art: each name gives a blank image.
		/// </summary>
		public static AppImageLibrary<NSImage> CreateImageLibray(string sFileName, bool fMonochrome)
			{
			return new AppImageLibrary<NSImage>(sFileName, fMonochrome,
				sName => new NSImage(new CGSize(PLACEHOLDERSIZE, PLACEHOLDERSIZE)));
			}
		}
	}
