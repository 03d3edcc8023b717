/*
 * Draws a notification banner with an optional tinted icon at the left, a title, and an optional
 * subtitle below the title. The Style value is turned into text, background and icon colors
 * through a FormMessageStyleConvertor that _ApplyStyle rebuilds. Changing Style or Image drops the
 * cached tinted icon, so the next draw tints it again. The Title and SubTitle setters refresh the
 * accessibility value and request a redraw. DrawRect, IntrinsicContentSize and CellSizeForWidth
 * all measure text with _FittedString at the width left over after the margins and icon, so any
 * change to that layout has to be made in all three places.
 */
using System;
using Foundation;
using AppKit;
using Galvira.AppBase;

namespace Galvira.Forms
{
public class FormNotificationView : NSView
{
	public FormNotificationView()
	{
		// The fonts are read from the theme once, here, and reused by every measure and draw call
		// after that.
		m_aTitleFont = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.BodyPlain);
		m_aSubTitleFont = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.Caption01);

		// This must run before any drawing, because it creates m_aConvertor, which the color
		// properties read. It uses the default m_nStyle, since the Style setter only reacts to a
		// change.
		_ApplyStyle();

		AccessibilityTitle = "Notification";

		AccessibilityRole = NSAccessibilityRoles.StaticTextRole;
		// The view is exposed as static text, and _SetAccessibility fills in its value whenever
		// Title or SubTitle is set.
		AccessibilityElement = true;
		AccessibilityEnabled = true;
    }

	public NSImage Image
    {
		get => m_aImageSource;
		set
        {
            m_aImageSource = value;
            // Clearing the cache makes _TintedImage tint the new image with the current icon color
            // the next time it is read.
            m_aTintedImage = null;
			SetNeedsDisplayInRect(Bounds);
		}
    }

	public string SubTitle
	{
		// Returning an empty string for null means the measuring and drawing code never receives
		// null.
		get => m_sSubTitle ?? String.Empty;
		set
		{
			m_sSubTitle = value;

			_SetAccessibility();

            SetNeedsDisplayInRect(Bounds);
		}
	}

	public string Title
	{
		get => m_sTitle ?? String.Empty;
		set 
		{
			m_sTitle = value;

            _SetAccessibility();

            SetNeedsDisplayInRect(Bounds);
        }
	}

	protected void DrawBackground()
    {
		// Before Big Sur no layer background is set, so the view has no rounded, colored backdrop.
		if (Mac.MacVersion.IsBigSurOrHigher() == false)
        {
			return;
        }

		// Turning on WantsLayer makes sure a backing layer exists before its corner radius and
		// color are set.
		WantsLayer = true;

        Layer.CornerRadius = 8;
        // This copies the color once into the layer, so it has to be applied again after a style
        // change, which _ApplyStyle does.
        Layer.BackgroundColor = _ThemeBackColor.CGColor;
    }

	public override void DrawRect(CoreGraphics.CGRect cellFrame)
	{
		//background already taken care of in DrawBackground
		nfloat nRight = HMARGIN;

		NSImage aTintedImage = _TintedImage;

        int nWidth = (int)_TextWidth;

        //determine title only height. Strange but yes...
        CoreGraphics.CGRect rcTitleOnlySize = _FittedString(Title, m_aTitleFont, nWidth);

		// The icon sits at HMARGIN and is centered vertically on the title line at the top of the
		// view. For example, with height 80, VMARGIN 12, title height 17 and an image 16 high, y =
		// 80 - 12 - 17 + 0.5 = 51.5.
		if(aTintedImage != null)
        {
			//draw image center top aligned with title

			CoreGraphics.CGRect rc = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(nRight, cellFrame.Size.Height - VMARGIN - rcTitleOnlySize.Height + (rcTitleOnlySize.Height - aTintedImage.Size.Height) / 2), aTintedImage.Size);
			CoreGraphics.CGRect rcSource = new CoreGraphics.CGRect(CoreGraphics.CGPoint.Empty, aTintedImage.Size);
			aTintedImage.Draw(rc, rcSource, NSCompositingOperation.SourceOver, 1, true, null);
        }

		//determine text start
		nRight = _TextStartLocation;

		//draw title and sub-title vertically centered as a whole
		bool fHasSubTitle = !String.IsNullOrEmpty(m_sSubTitle);
        // Text is placed upward from the bottom margin. The subtitle sits at VMARGIN +
        // VEXTRASPACING and the title sits above it, raised by the subtitle's height plus 4
        // points.
        if (fHasSubTitle)
        {
            CoreGraphics.CGRect rcSubTitle = _FittedString(m_sSubTitle, m_aSubTitleFont, nWidth);

            // For example, with VMARGIN 12, VEXTRASPACING 0 and a subtitle 14 high, the title's y
            // is 12 + 14 + 4 = 30.
            _DrawString(Title, m_aTitleFont, _ThemeTextColor, new CoreGraphics.CGRect(nRight, VEXTRASPACING + VMARGIN + rcSubTitle.Height + 4, nWidth, rcTitleOnlySize.Height));

			_DrawString(SubTitle, m_aSubTitleFont, _ThemeTextColor, new CoreGraphics.CGRect(nRight, VEXTRASPACING + VMARGIN, nWidth, rcSubTitle.Height));
        }
        else
        {
            _DrawString(Title, m_aTitleFont, _ThemeTextColor, new CoreGraphics.CGRect(nRight, VEXTRASPACING + VMARGIN, nWidth, rcTitleOnlySize.Height));
        }
    }

	public override CoreGraphics.CGSize IntrinsicContentSize
	{
		get
		{
			CoreGraphics.CGSize aSize = base.IntrinsicContentSize;

            // The height is built from both margins, VEXTRASPACING counted twice, the title
            // height, and, when there is a subtitle, its height plus a 4-point gap. For example,
            // 24 + 0 + 17 + 14 + 4 = 59.
            nfloat nHeight = VMARGIN * 2 + VEXTRASPACING * 2;

            int nWidth = (int)_TextWidth;
			CoreGraphics.CGRect rcTitle = _FittedString(Title, m_aTitleFont, nWidth);
			nHeight += rcTitle.Height;

            bool fHasSubTitle = !String.IsNullOrEmpty(m_sSubTitle);
            if (fHasSubTitle)
            {
                CoreGraphics.CGRect rcSubTitle = _FittedString(m_sSubTitle, m_aSubTitleFont, nWidth);
                nHeight += rcSubTitle.Height + 4;
            }

			// Reading this property also applies the layer background, so the background is
			// refreshed on every layout query.
			DrawBackground(); //needed to draw background

			return new CoreGraphics.CGSize(aSize.Width, nHeight);
		}
	}

	/// <summary>
	/// Text starts at the left margin, plus the source image width and a 12-point gap when an image
	/// is set. For example, 16 + 24 + 12 = 52.
	/// </summary>
	nfloat _TextStartLocation
	{
		get
		{
			nfloat nLocation = HMARGIN;

			if (m_aImageSource != null)
			{
				nLocation += m_aImageSource.Size.Width + 12;
			}

			return nLocation;
		}
	}

	/// <summary>
	/// This depends on the current Frame. For example, 300 - 52 - 16 = 232, and a frame that has
	/// not been sized yet gives a tiny or negative width.
	/// </summary>
	nfloat _TextWidth
	{
		get
		{
			return Frame.Width - _TextStartLocation - HMARGIN;
		}
	}

	public FormMessageStyle Style
	{
		get => m_nStyle;
		set
		{
			if (m_nStyle != value)
			{
				m_nStyle = value;
				_ApplyStyle();
			}
		}
	}

	void _ApplyStyle()
    {
        m_aConvertor = new FormMessageStyleConvertor<NSColor>(m_nStyle, AppThemeImplBase<NSColor>.Singleton);
        m_aTintedImage = null;

        //redraw
        DrawBackground();

        SetNeedsDisplayInRect(Bounds);
    }

	/// <summary>
	/// The returned width is the caller's nWidth, but the height is measured at the view's own text
	/// width. VEXTRASPACING is added once here.
	/// </summary>
	public CoreGraphics.CGSize CellSizeForWidth(nfloat nWidth)
	{
        //ignore the passed-in width - let the caller adjust

        nfloat nHeight = VMARGIN * 2 + VEXTRASPACING;

        CoreGraphics.CGRect rcTitle = _FittedString(Title, m_aTitleFont, (int)_TextWidth);
        nHeight += rcTitle.Height;

		if (String.IsNullOrEmpty(m_sSubTitle) == false)
		{
            CoreGraphics.CGRect rcSubTitle = _FittedString(m_sSubTitle, m_aSubTitleFont, (int)_TextWidth);
            nHeight += rcSubTitle.Height + 4;
        }
        
        return new CoreGraphics.CGSize(nWidth, nHeight);
	}

	NSColor _ThemeTextColor => m_aConvertor.TextColor;

	NSColor _ThemeBackColor
	{
		get
		{
			// The Tool style replaces the convertor's background with the theme's panel color.
			if (m_aConvertor.MessageStyle == FormMessageStyle.Tool)
            {
				return AppThemeImplBase<NSColor>.Singleton.ShinyColorBackgroundPanel;
			}
			return m_aConvertor?.BackgroundColor ?? NSColor.Clear;
		}
	}

	NSColor _ThemeBorderColor => m_aConvertor?.TextColor ?? NSColor.Clear;
	NSColor _ThemeIconColor => m_aConvertor.IconColor ?? NSColor.Clear;

    NSImage _TintedImage
    {
        get
        {
            if (m_aTintedImage != null)
            {
                return m_aTintedImage;
            }
            if(m_aImageSource == null)
            {
                return m_aImageSource;
            }

            // The tinted copy is cached until Image or Style changes.
            m_aTintedImage = Mac.Image.TintImage(m_aImageSource, _ThemeIconColor);
            return m_aTintedImage;
        }
    }

    /// <summary>
    /// These are the vertical and horizontal margins in points, shared by drawing and measuring.
    /// </summary>
    int VMARGIN = 12;
    int HMARGIN = 16;

    int VEXTRASPACING;

    NSImage m_aImageSource;
    NSImage m_aTintedImage;
    string m_sTitle;
	string m_sSubTitle;
    NSFont m_aTitleFont;
    NSFont m_aSubTitleFont;

    FormMessageStyle m_nStyle;
    FormMessageStyleConvertor<NSColor> m_aConvertor;

    CoreGraphics.CGRect _DrawString(string sMessage, NSFont aFont, NSColor aColor, CoreGraphics.CGRect aRect)
	{
		//note - it's a bug that we have to pass in drawing options (they get dropped if there's a horizontal alignment in attributes).
		NSMutableParagraphStyle aParaStyle = new NSMutableParagraphStyle();
		// Word wrapping lets long text break within the rectangle's width, which matches the
		// multi-line height that _FittedString measures.
		aParaStyle.LineBreakMode = NSLineBreakMode.ByWordWrapping;

		string[] keys = new string[3];
        keys[0] = NSStringAttributeKey.Font;
        keys[1] = NSStringAttributeKey.ForegroundColor;
        keys[2] = NSStringAttributeKey.ParagraphStyle;

        NSObject[] objects = new NSObject[3];
        objects[0] = aFont;
        objects[1] = aColor;
        objects[2] = aParaStyle;

		NSDictionary Attributes = NSDictionary.FromObjectsAndKeys(objects, keys);

        NSString str = new NSString(sMessage);

		//draw
		str.DrawString(aRect, NSStringDrawingOptions.UsesLineFragmentOrigin, Attributes);

		// The rectangle passed in is returned as-is, not the area the text actually took up.
		return aRect;
	}

    /// <summary>
    /// The text is measured with its font only. UsesLineFragmentOrigin gives the wrapped multi-line
    /// height, and the 9999 height acts as an unbounded limit.
    /// </summary>
    CoreGraphics.CGRect _FittedString(string sMessage, NSFont aFont, int nWidth = 9999)
    {
        NSObject[] nsObjects = { aFont };
        NSObject[] nsKeys = { NSStringAttributeKey.Font };
        NSDictionary aAttributes = NSDictionary.FromObjectsAndKeys(nsObjects, nsKeys);

        NSString str = new NSString(sMessage ?? String.Empty);
        CoreGraphics.CGRect aRect = str.BoundingRectWithSize(new CoreGraphics.CGSize(nWidth, 9999), NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributes);

        return aRect;
    }
    void _SetAccessibility()
	{
		// When there is no subtitle, the value is the title followed by a trailing space.
		string sMessage = m_sTitle + " " + m_sSubTitle;
		AccessibilityValue = new Foundation.NSString(sMessage);
	}
}
}
