using AppKit;

namespace Galvira.Mac
	{
	/// <summary>
	/// The disabled looks of a theme colour.
	/// </summary>
	public static class NSColorExtentions
		{
		/// <summary>
		/// Alpha of a colour in its extra disabled look (borders and dividers).
		/// </summary>
		public const double EXTRADISABLEDALPHA = 0.25;

		/// <summary>
		/// The colour as a disabled control shows it (half transparent, <see cref="Color.DISABLEDALPHA"/>).
		/// </summary>
		public static NSColor ThemeDisabled(this NSColor aColor)
			{
			return aColor?.ColorWithAlphaComponent((nfloat)Color.DISABLEDALPHA);
			}

		/// <summary>
		/// The colour faded further than <see cref="ThemeDisabled"/>, for borders drawn with a text colour.
		/// </summary>
		public static NSColor ThemeExtraDisabled(this NSColor aColor)
			{
			return aColor?.ColorWithAlphaComponent((nfloat)EXTRADISABLEDALPHA);
			}
		}
	}
