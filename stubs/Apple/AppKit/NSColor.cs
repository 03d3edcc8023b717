// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>An RGBA colour; named system colours have their usual light-mode values.</summary>
	public class NSColor : NSObject
	{
		readonly nfloat m_nRed, m_nGreen, m_nBlue, m_nAlpha;

		protected NSColor() : this(0, 0, 0, 1) { }
		NSColor(nfloat red, nfloat green, nfloat blue, nfloat alpha, string name = null)
		{
			m_nRed = Clamp(red);
			m_nGreen = Clamp(green);
			m_nBlue = Clamp(blue);
			m_nAlpha = Clamp(alpha);
			ColorNameComponent = name;
		}

		static nfloat Clamp(nfloat v) => v < 0 ? 0 : v > 1 ? 1 : v;

		public static NSColor FromRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(red, green, blue, alpha);
		public static NSColor FromRgba(byte red, byte green, byte blue, byte alpha) => new NSColor(red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static NSColor FromRgba(int red, int green, int blue, int alpha) => new NSColor(red / 255f, green / 255f, blue / 255f, alpha / 255f);
		public static NSColor FromRgb(nfloat red, nfloat green, nfloat blue) => new NSColor(red, green, blue, 1);
		public static NSColor FromRgb(byte red, byte green, byte blue) => FromRgba(red, green, blue, (byte)255);
		public static NSColor FromRgb(int red, int green, int blue) => FromRgba(red, green, blue, 255);
		/// <summary>
		/// The sRGB, calibrated and device variants all build the same colour here; the stub keeps
		/// no colour space, unlike AppKit.
		/// </summary>
		public static NSColor FromSrgb(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(red, green, blue, alpha);
		public static NSColor FromCalibratedRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(red, green, blue, alpha);
		public static NSColor FromCalibratedRgb(nfloat red, nfloat green, nfloat blue) => new NSColor(red, green, blue, 1);
		public static NSColor FromDeviceRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(red, green, blue, alpha);
		public static NSColor FromWhite(nfloat white, nfloat alpha) => new NSColor(white, white, white, alpha);
		public static NSColor FromCalibratedWhite(nfloat white, nfloat alpha) => new NSColor(white, white, white, alpha);
		public static NSColor FromCGColor(CGColor color) => new NSColor(color.Components[0], color.Components[1], color.Components[2], color.Components[3]);

		public nfloat RedComponent => m_nRed;
		public nfloat GreenComponent => m_nGreen;
		public nfloat BlueComponent => m_nBlue;
		public nfloat AlphaComponent => m_nAlpha;
		public string ColorNameComponent { get; }
		public CGColor CGColor => new CGColor(m_nRed, m_nGreen, m_nBlue, m_nAlpha);

		public void GetRgba(out nfloat red, out nfloat green, out nfloat blue, out nfloat alpha)
		{
			red = m_nRed; green = m_nGreen; blue = m_nBlue; alpha = m_nAlpha;
		}
		/// <summary>
		/// Returns the same colour without any conversion, whereas AppKit converts to the given
		/// space and can return null when it cannot.
		/// </summary>
		public NSColor UsingColorSpace(NSColorSpace space) => this;
		public NSColor ColorWithAlphaComponent(nfloat alpha) => new NSColor(m_nRed, m_nGreen, m_nBlue, alpha);
		public NSColor BlendedColor(nfloat fraction, NSColor color) => new NSColor(
			m_nRed + (color.m_nRed - m_nRed) * fraction, m_nGreen + (color.m_nGreen - m_nGreen) * fraction,
			m_nBlue + (color.m_nBlue - m_nBlue) * fraction, m_nAlpha + (color.m_nAlpha - m_nAlpha) * fraction);
		public NSColor HighlightWithLevel(nfloat val) => BlendedColor(val, White);
		public NSColor ShadowWithLevel(nfloat val) => BlendedColor(val, Black);

		/// <summary>
		/// These do nothing in this stub; in AppKit they set the colour of the current graphics
		/// context for drawing.
		/// </summary>
		public virtual void Set() { }
		public virtual void SetFill() { }
		public virtual void SetStroke() { }

		public override bool IsEqual(NSObject anObject) => anObject is NSColor c && c.m_nRed == m_nRed && c.m_nGreen == m_nGreen && c.m_nBlue == m_nBlue && c.m_nAlpha == m_nAlpha;
		public override int GetHashCode() => HashCode.Combine(m_nRed, m_nGreen, m_nBlue, m_nAlpha);
		public override string Description => ColorNameComponent ?? $"NSColor(r={m_nRed:0.###} g={m_nGreen:0.###} b={m_nBlue:0.###} a={m_nAlpha:0.###})";

		static NSColor Named(string name, double r, double g, double b, double a = 1) => new NSColor((nfloat)r, (nfloat)g, (nfloat)b, (nfloat)a, name);

		public static NSColor Clear { get; } = Named("clearColor", 0, 0, 0, 0);
		public static NSColor Black { get; } = Named("blackColor", 0, 0, 0);
		public static NSColor White { get; } = Named("whiteColor", 1, 1, 1);
		public static NSColor Gray { get; } = Named("grayColor", 0.5, 0.5, 0.5);
		public static NSColor DarkGray { get; } = Named("darkGrayColor", 1 / 3.0, 1 / 3.0, 1 / 3.0);
		public static NSColor LightGray { get; } = Named("lightGrayColor", 2 / 3.0, 2 / 3.0, 2 / 3.0);
		public static NSColor Red { get; } = Named("redColor", 1, 0, 0);
		public static NSColor Green { get; } = Named("greenColor", 0, 1, 0);
		public static NSColor Blue { get; } = Named("blueColor", 0, 0, 1);
		public static NSColor Yellow { get; } = Named("yellowColor", 1, 1, 0);
		public static NSColor Orange { get; } = Named("orangeColor", 1, 0.5, 0);
		public static NSColor Purple { get; } = Named("purpleColor", 0.5, 0, 0.5);
		public static NSColor Brown { get; } = Named("brownColor", 0.6, 0.4, 0.2);
		public static NSColor Cyan { get; } = Named("cyanColor", 0, 1, 1);
		public static NSColor Magenta { get; } = Named("magentaColor", 1, 0, 1);
		/// <summary>
		/// These system colours are fixed values here, so they never follow the appearance as
		/// AppKit's dynamic colours do in dark mode.
		/// </summary>
		public static NSColor Control { get; } = Named("controlColor", 1, 1, 1);
		public static NSColor ControlText { get; } = Named("controlTextColor", 0, 0, 0, 0.85);
		public static NSColor ControlBackground { get; } = Named("controlBackgroundColor", 1, 1, 1);
		public static NSColor WindowBackground { get; } = Named("windowBackgroundColor", 0.925, 0.925, 0.925);
		public static NSColor Grid { get; } = Named("gridColor", 0.9, 0.9, 0.9);
		public static NSColor Text { get; } = Named("textColor", 0, 0, 0);
		public static NSColor TextBackground { get; } = Named("textBackgroundColor", 1, 1, 1);
		public static NSColor LabelColor { get; } = Named("labelColor", 0, 0, 0, 0.85);
		public static NSColor SecondaryLabelColor { get; } = Named("secondaryLabelColor", 0, 0, 0, 0.5);
		public static NSColor SelectedControl { get; } = Named("selectedControlColor", 0.7, 0.84, 1);
		public static NSColor PlaceholderTextColor { get; } = Named("placeholderTextColor", 0, 0, 0, 0.25);
	}

	public class NSColorSpace : NSObject
	{
		public static NSColorSpace SRGBColorSpace { get; } = new NSColorSpace();
		public static NSColorSpace DeviceRGBColorSpace { get; } = new NSColorSpace();
		public static NSColorSpace GenericRGBColorSpace { get; } = new NSColorSpace();
		public static NSColorSpace CalibratedRGB { get; } = new NSColorSpace();
	}
}
