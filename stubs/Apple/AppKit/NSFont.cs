// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>A font is a name and a size; metrics are estimates from the size.</summary>
	public class NSFont : NSObject
	{
		internal NSFont(string name, nfloat size, NSFontTraitMask traits = 0)
		{
			FontName = name;
			PointSize = size <= 0 ? SystemFontSize : size;
			Traits = traits;
		}

		internal NSFontTraitMask Traits { get; }
		public string FontName { get; }
		public string FamilyName => FontName.Split('-')[0];
		public string DisplayName => FontName.Replace('-', ' ');
		public nfloat PointSize { get; }
		/// <summary>
		/// Ascender, descender, cap height and x-height are fixed fractions of the point size in
		/// this stub (a 13-point font has an ascender of 10.4), while AppKit reads them from the
		/// real font.
		/// </summary>
		public nfloat Ascender => PointSize * 0.8f;
		public nfloat Descender => -PointSize * 0.2f;
		public nfloat Leading => 0;
		public nfloat CapHeight => PointSize * 0.7f;
		public nfloat XHeight => PointSize * 0.5f;
		public CGRect BoundingRectForFont => new CGRect(0, Descender, PointSize, PointSize);
		public override string Description => $"\"{FontName} {PointSize}pt\"";
		public override bool IsEqual(NSObject anObject) => anObject is NSFont f && f.FontName == FontName && f.PointSize == PointSize;
		public override int GetHashCode() => HashCode.Combine(FontName, PointSize);

		public static nfloat SystemFontSize => 13;
		public static nfloat SmallSystemFontSize => 11;
		public static nfloat LabelFontSize => 10;
		/// <summary>The system font size of a control size (regular 13, small 11, mini 9, large 15, as AppKit's).</summary>
		public static nfloat SystemFontSizeForControlSize(NSControlSize controlSize) => controlSize switch
		{
			NSControlSize.Small => 11,
			NSControlSize.Mini => 9,
			NSControlSize.Large => 15,
			_ => 13,
		};

		/// <summary>
		/// Any non-empty name gives a font in this stub, whereas AppKit returns null when no font
		/// of that name is installed.
		/// </summary>
		public static NSFont FromFontName(string fontName, nfloat fontSize) => string.IsNullOrEmpty(fontName) ? null : new NSFont(fontName, fontSize,
			fontName.Contains("Bold", StringComparison.OrdinalIgnoreCase) ? NSFontTraitMask.Bold : 0);
		public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont(".AppleSystemUIFont", fontSize);
		/// <summary>weight: an NSFontWeight value; from Semibold up the font counts as bold.</summary>
		public static NSFont SystemFontOfSize(nfloat fontSize, nfloat weight) => weight >= NSFontWeight.Semibold
			? new NSFont(".AppleSystemUIFontBold", fontSize, NSFontTraitMask.Bold) : new NSFont(".AppleSystemUIFont", fontSize);
		public static NSFont BoldSystemFontOfSize(nfloat fontSize) => new NSFont(".AppleSystemUIFontBold", fontSize, NSFontTraitMask.Bold);
		public static NSFont MenuFontOfSize(nfloat fontSize) => new NSFont(".AppleSystemUIFont", fontSize <= 0 ? 14 : fontSize);
		public static NSFont LabelFontOfSize(nfloat fontSize) => new NSFont(".AppleSystemUIFont", fontSize <= 0 ? LabelFontSize : fontSize);
		public static NSFont UserFontOfSize(nfloat fontSize) => new NSFont("Helvetica", fontSize <= 0 ? 12 : fontSize);
		public static NSFont UserFixedPitchFontOfSize(nfloat fontSize) => new NSFont("Menlo-Regular", fontSize <= 0 ? 11 : fontSize);
		public static NSFont MonospacedDigitSystemFontOfSize(nfloat fontSize, nfloat weight) => SystemFontOfSize(fontSize, weight);
	}

	public static class NSFontWeight
	{
		public static nfloat UltraLight => -0.8f;
		public static nfloat Thin => -0.6f;
		public static nfloat Light => -0.4f;
		public static nfloat Regular => 0f;
		public static nfloat Medium => 0.23f;
		public static nfloat Semibold => 0.3f;
		public static nfloat Bold => 0.4f;
		public static nfloat Heavy => 0.56f;
		public static nfloat Black => 0.62f;
	}

	public class NSFontManager : NSObject
	{
		public static NSFontManager SharedFontManager { get; } = new NSFontManager();

		public NSFont FontWithFamily(string family, NSFontTraitMask traits, nint weight, nfloat size)
		{
			bool fBold = (traits & NSFontTraitMask.Bold) != 0;
			// The weight argument is ignored in this stub, which only adds "-Bold" for the bold
			// trait, while AppKit also uses the weight to pick the face.
			return new NSFont(fBold ? family + "-Bold" : family, size, traits);
		}
		public NSFont ConvertFont(NSFont fontObj, NSFontTraitMask trait)
		{
			NSFontTraitMask nTraits = (fontObj.Traits | trait) & ~NSFontTraitMask.Unbold;
			if ((trait & NSFontTraitMask.Unbold) != 0)
				nTraits &= ~NSFontTraitMask.Bold;
			return FontWithFamily(fontObj.FamilyName, nTraits, 5, fontObj.PointSize);
		}
		public NSFont ConvertFont(NSFont fontObj, nfloat size) => new NSFont(fontObj.FontName, size, fontObj.Traits);
		public NSFontTraitMask TraitsOfFont(NSFont fontObj) => fontObj.Traits;
	}
}
