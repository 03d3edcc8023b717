using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;

namespace Galvira.Forms.Elements
	{
	/// <summary>
	/// A multi-line text view that grows with its text (<see cref="AdjustLayout"/>) and can show a thin border.
	/// Also measures texts for other views.
	/// </summary>
	public class TextView : NSTextView
		{
		/// <summary>
		/// Space that the text container keeps free left and right of each line (AppKit's line fragment padding).
		/// </summary>
		public const int LINEPADDING = 5;

		private bool m_fBorder;

		/// <summary>
		/// Creates an empty text view.
		/// </summary>
		public TextView()
			{
			}

		/// <summary>
		/// Creates an empty text view with the given frame.
		/// </summary>
		public TextView(CGRect aFrame) : base(aFrame)
			{
			}

		/// <summary>
		/// True to draw a thin border (in the theme's divider colour) around the view.
		/// </summary>
		public bool Border
			{
			get { return m_fBorder; }
			set
				{
				m_fBorder = value;
				// WantsLayer comes first so that Layer exists. The border colour is taken from the
				// theme at the time this is set.
				WantsLayer = true;
				if (Layer != null)
					{
					Layer.BorderWidth = m_fBorder ? 1 : 0;
					Layer.BorderColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.CGColor;
					}
				NeedsDisplay = true;
				}
			}

		/// <summary>
		/// Sets the height of the view to that of its text at the current width (at least MinSize).
		/// </summary>
		public void AdjustLayout()
			{
			// The width left for text is the frame minus the inset and line padding on both sides.
			// For example, 200 wide with an inset of 2 gives 200 − 4 − 10 = 186.
			CGSize aInset = TextContainerInset;
			nfloat nWidth = Frame.Width;
			nfloat nTextWidth = nWidth - 2 * aInset.Width - 2 * LINEPADDING;
			// Kept at least 1, since HeightOfText treats zero or less as unlimited width and would
			// measure one long line.
			if (nTextWidth < 1)
				{
				nTextWidth = 1;
				}
			nfloat nHeight = HeightOfText(Value ?? string.Empty, nTextWidth, Font) + 2 * aInset.Height;
			if (nHeight < MinSize.Height)
				{
				nHeight = MinSize.Height;
				}
			// Resizes only on a change, to avoid needless relayout.
			if (nHeight != Frame.Height)
				{
				SetFrameSize(new CGSize(nWidth, nHeight));
				}
			}

		/// <summary>
		/// The height that the text takes when wrapped at the given width (null font: the system font).
		/// </summary>
		public static nfloat HeightOfText(string sText, nfloat nWidth, NSFont aFont)
			{
			if (nWidth <= 0)
				{
				// Zero or less means there is no wrapping limit.
				nWidth = 9999;
				}
			// Empty text is measured as "Xg" so an empty view keeps the height of one line. The
			// result is rounded up to whole points.
			CGRect aRect = _Measure(string.IsNullOrEmpty(sText) ? "Xg" : sText, new CGSize(nWidth, 9999), aFont);
			return (nfloat)Math.Ceiling((double)aRect.Height);
			}

		/// <summary>
		/// The width that the text takes on one line (null font: the system font).
		/// </summary>
		public static nfloat WidthOfText(string sText, NSFont aFont)
			{
			if (string.IsNullOrEmpty(sText))
				{
				return 0;
				}
			CGRect aRect = _Measure(sText, new CGSize(9999, 9999), aFont);
			return (nfloat)Math.Ceiling((double)aRect.Width);
			}

		private static CGRect _Measure(string sText, CGSize aMaxSize, NSFont aFont)
			{
			NSFont aUsedFont = aFont ?? NSFont.SystemFontOfSize(NSFont.SystemFontSize);
			NSObject[] vValues = { aUsedFont };
			NSObject[] vKeys = { NSStringAttributeKey.Font };
			NSDictionary aAttributes = NSDictionary.FromObjectsAndKeys(vValues, vKeys);

			NSString aString = new NSString(sText);
			// UsesLineFragmentOrigin measures the text as wrapped lines within aMaxSize rather
			// than as a single line.
			return aString.BoundingRectWithSize(aMaxSize, NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributes);
			}
		}
	}
