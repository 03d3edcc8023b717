using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using AppKit;
using Galvira.AppBase;

namespace Galvira.Forms
{
	/// <summary>
	/// Form icons source class
	/// </summary>
	public class FormIconsSource : IFormIconsSource
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sFileName"></param>
		/// <param name="fMonoChrome"></param>
		public FormIconsSource(string sFileName, bool fMonoChrome)
		{
			m_aFormImages = AppImageLibraryImpl.CreateImageLibray(sFileName, fMonoChrome);
		}

		/// <summary>
		/// Get IsMonoChrome state
		/// </summary>
		public bool IsMonoChromeLib
		{
			get
			{
				// This reports the library's own Monochrome value rather than the constructor
				// argument.
				return m_aFormImages.Monochrome;
			}
		}

		#region AppImageLibrary image methods
		/// <summary>
		/// Get image
		/// </summary>
		/// <param name="sIcon">Icon</param>
		/// <returns>Image</returns>
		public NSImage? GetImage(string? sIcon)
		{
			// A null or empty icon name returns null without querying the library.
			if (string.IsNullOrEmpty(sIcon))
				return null;

			return m_aFormImages.GetImage(sIcon);
		}

		/// <summary>
		/// Get template image
		/// </summary>
		/// <param name="sIcon">Icon</param>
		/// <returns>Image</returns>
		public NSImage? GetTemplate(string? sIcon)
		{
			NSImage? aImage = GetImage(sIcon);
			if (aImage == null)
				return null;

			// Setting Template lets AppKit tint the image by context. The flag is set on the
			// instance GetImage returned.
			aImage.Template = true;
			return aImage;
		}
		#endregion

		//Members
		private AppImageLibrary<NSImage> m_aFormImages;
	}
}
