using AppKit;
using CoreGraphics;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The country flag icons (by ISO country code). The flag art is missing: each code gives a blank placeholder image.
	/// </summary>
	public class FlagIconSource : IFormIconsSource
	{
		/// <summary>
		/// The source's name in <see cref="FormIconsSourceCollection"/>.
		/// </summary>
		public static readonly string ID = "FlagIconSource";

		/// <summary>
		/// The size of a flag icon.
		/// </summary>
		public const int FLAGSIZE = 16;

		/// <summary>
		/// Creates the flag source.
		/// </summary>
		public FlagIconSource()
		{
		}

		/// <summary>
		/// Flags are coloured.
		/// </summary>
		public bool IsMonoChromeLib
		{
			get { return false; }
		}

		/// <summary>
		/// The flag of a two-letter country code (a blank placeholder), null for anything else.
		/// </summary>
		public NSImage GetImage(string sIcon)
		{
			if (sIcon == null || sIcon.Length != 2 || !char.IsLetter(sIcon[0]) || !char.IsLetter(sIcon[1]))
			{
				return null;
			}
			return new NSImage(new CGSize(FLAGSIZE, FLAGSIZE));
		}

		/// <summary>
		/// As <see cref="GetImage"/>.
		/// </summary>
		public NSImage GetTemplate(string sIcon)
		{
			return GetImage(sIcon);
		}
	}
}
