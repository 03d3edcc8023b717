// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;

namespace Foundation
{
	public class NSString : NSObject, IComparable<NSString>
	{
		public static readonly NSString Empty = new NSString("");
		readonly string m_sValue;

		public NSString() : this("") { }
		public NSString(string str) { m_sValue = str ?? throw new ArgumentNullException(nameof(str)); }

		public nint Length => m_sValue.Length;
		public string Value => m_sValue;
		public override string Description => m_sValue;
		public override string ToString() => m_sValue;
		public override bool IsEqual(NSObject anObject) => anObject is NSString s && s.m_sValue == m_sValue;
		public override int GetHashCode() => m_sValue.GetHashCode();
		public int CompareTo(NSString other) => string.CompareOrdinal(m_sValue, other?.m_sValue);

		public static implicit operator string(NSString str) => str?.m_sValue;
		public static explicit operator NSString(string str) => str == null ? null : new NSString(str);
		public static bool operator ==(NSString a, NSString b) => a?.m_sValue == b?.m_sValue;
		public static bool operator !=(NSString a, NSString b) => !(a == b);
		public override bool Equals(object obj) => obj is NSString s && s.m_sValue == m_sValue;

		// NSStringDrawing (AppKit adds these to NSString): measured with a plain width estimate since nothing draws.
		public CGRect BoundingRectWithSize(CGSize size, NSStringDrawingOptions options, NSDictionary attributes)
			=> TextMeasure.BoundingRect(m_sValue, TextMeasure.FontOf(attributes), size, options);
		public CGRect BoundingRectWithSize(CGSize size, NSStringDrawingOptions options, NSStringAttributes attributes)
			=> TextMeasure.BoundingRect(m_sValue, attributes?.Font, size, options);
		public CGSize StringSize(NSDictionary attributes) => TextMeasure.Size(m_sValue, TextMeasure.FontOf(attributes));
		public CGSize StringSize(NSStringAttributes attributes) => TextMeasure.Size(m_sValue, attributes?.Font);
		/// <summary>
		/// These DrawString, DrawInRect and DrawAtPoint overloads draw nothing, unlike AppKit,
		/// which renders the text with the given attributes.
		/// </summary>
		public void DrawString(CGRect rect, NSStringDrawingOptions options, NSDictionary attributes) { }
		public void DrawString(CGRect rect, NSDictionary attributes) { }
		public void DrawString(CGPoint point, NSDictionary attributes) { }
		public void DrawInRect(CGRect rect, NSDictionary attributes) { }
		public void DrawInRect(CGRect rect, NSStringAttributes attributes) { }
		public void DrawAtPoint(CGPoint point, NSDictionary attributes) { }
	}

	/// <summary>Text size estimate: 0.6 × font size per character, 1.2 × font size per line.</summary>
	static class TextMeasure
	{
		public const double DefaultFontSize = 13;

		public static NSFont FontOf(NSDictionary attributes) => attributes?[NSStringAttributeKey.Font] as NSFont;

		static double PointSize(NSFont font) => font == null || font.PointSize <= 0 ? DefaultFontSize : (double)font.PointSize;

		public static CGSize Size(string text, NSFont font)
		{
			double dSize = PointSize(font);
			string[] vLines = (text ?? "").Split('\n');
			int nMax = vLines.Max(s => s.Length);
			return new CGSize(Math.Ceiling(nMax * 0.6 * dSize), Math.Ceiling(vLines.Length * 1.2 * dSize));
		}

		public static CGRect BoundingRect(string text, NSFont font, CGSize size, NSStringDrawingOptions options)
		{
			double dSize = PointSize(font);
			double dCharWidth = 0.6 * dSize;
			double dLineHeight = 1.2 * dSize;
			string[] vLines = (text ?? "").Split('\n');
			if ((options & NSStringDrawingOptions.UsesLineFragmentOrigin) == 0)
			{
				// a single line
				int nLength = vLines.Max(s => s.Length);
				return new CGRect(0, 0, Math.Ceiling(nLength * dCharWidth), Math.Ceiling(dLineHeight));
			}
			double dMaxWidth = size.Width > 0 ? (double)size.Width : double.MaxValue;
			int nPerLine = Math.Max(1, (int)Math.Floor(dMaxWidth / dCharWidth));
			int nLines = 0;
			double dWidest = 0;
			foreach (string sLine in vLines)
			{
				// Wrapping counts characters, not words, unlike AppKit, which breaks lines at word
				// boundaries: at the 13 pt default a character is 7.8 wide, so a 100-wide box
				// holds 12 per line and a 30-character line takes 3 lines, giving height ceil(3 ×
				// 15.6) = 47 and width ceil(12 × 7.8) = 94.
				int nWrapped = Math.Max(1, (sLine.Length + nPerLine - 1) / nPerLine);
				nLines += nWrapped;
				dWidest = Math.Max(dWidest, Math.Min(sLine.Length, nPerLine) * dCharWidth);
			}
			return new CGRect(0, 0, Math.Ceiling(dWidest), Math.Ceiling(nLines * dLineHeight));
		}
	}

	public class NSAttributedString : NSObject
	{
		readonly NSDictionary m_aAttributes;

		public NSAttributedString(string str) : this(str, (NSDictionary)null) { }
		public NSAttributedString(string str, NSDictionary attributes) { Value = str ?? ""; m_aAttributes = attributes; }
		public NSAttributedString(string str, NSStringAttributes attributes) { Value = str ?? ""; m_aAttributes = attributes?.Dictionary; }
		/// <summary>
		/// strokeColor and underlineColor are ignored, so unlike Xamarin's constructor they add no
		/// attribute keys.
		/// </summary>
		public NSAttributedString(string str, NSFont font = null, NSColor foregroundColor = null, NSColor backgroundColor = null,
			NSColor strokeColor = null, NSColor underlineColor = null, NSParagraphStyle paragraphStyle = null)
		{
			Value = str ?? "";
			var aAttributes = new NSMutableDictionary();
			if (font != null) aAttributes[NSStringAttributeKey.Font] = font;
			if (foregroundColor != null) aAttributes[NSStringAttributeKey.ForegroundColor] = foregroundColor;
			if (backgroundColor != null) aAttributes[NSStringAttributeKey.BackgroundColor] = backgroundColor;
			if (paragraphStyle != null) aAttributes[NSStringAttributeKey.ParagraphStyle] = paragraphStyle;
			m_aAttributes = aAttributes;
		}

		public string Value { get; protected set; }
		public nint Length => Value.Length;
		public CGSize Size => TextMeasure.Size(Value, TextMeasure.FontOf(m_aAttributes));
		public override string Description => Value;
		public override string ToString() => Value;
		public CGRect BoundingRectWithSize(CGSize size, NSStringDrawingOptions options)
			=> TextMeasure.BoundingRect(Value, TextMeasure.FontOf(m_aAttributes), size, options);
		/// <summary>
		/// Like the NSString drawing overloads, these draw nothing where AppKit would render the
		/// string.
		/// </summary>
		public void DrawString(CGRect rect) { }
		public void DrawString(CGPoint point) { }
		public void DrawString(CGRect rect, NSStringDrawingOptions options) { }
	}

	public class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString(string str) : base(str) { }
		public NSMutableAttributedString(string str, NSDictionary attributes) : base(str, attributes) { }
	}
}
