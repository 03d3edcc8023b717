using System;
using System.Globalization;
using AppKit;

namespace Galvira.Mac
	{
	/// <summary>
	/// Colour helpers: colours from hex text (the disabled looks are in <see cref="NSColorExtentions"/>).
	/// </summary>
	public static class Color
		{
		/// <summary>
		/// Alpha of a colour in its disabled look.
		/// </summary>
		public const double DISABLEDALPHA = 0.5;

		/// <summary>
		/// The colour of a hex text "#RRGGBB" or "#RRGGBBAA" (the '#' may be left out); null when the text is no such colour.
		/// </summary>
		public static NSColor FromHex(string sHex)
			{
			string sDigits = (sHex ?? string.Empty).Trim().TrimStart('#');
			uint nValue;
			if ((sDigits.Length != 6 && sDigits.Length != 8) ||
				!uint.TryParse(sDigits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out nValue))
				{
				return null;
				}

			if (sDigits.Length == 6)
				{
				nValue = (nValue << 8) | 0xFF;
				}

			return NSColor.FromRgba(
				(nfloat)((nValue >> 24) & 0xFF) / 255,
				(nfloat)((nValue >> 16) & 0xFF) / 255,
				(nfloat)((nValue >> 8) & 0xFF) / 255,
				(nfloat)(nValue & 0xFF) / 255);
			}

		/// <summary>
		/// The colour of red, green, blue and alpha values 0..255.
		/// </summary>
		public static NSColor FromRGBA(int nRed, int nGreen, int nBlue, int nAlpha)
			{
			return NSColor.FromRgba((nfloat)nRed / 255, (nfloat)nGreen / 255, (nfloat)nBlue / 255, (nfloat)nAlpha / 255);
			}
		}
	}
