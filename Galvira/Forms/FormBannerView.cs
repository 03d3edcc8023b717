/*
 * Draws a banner panel: a layer-backed background with a theme colour and corner radius, an
 * optional icon in an NSImageView subview, and a title with an optional wrapped subtitle drawn in
 * DrawRect. All text measurement goes through _FittedString. CellSizeForWidth and
 * IntrinsicContentSize use it to compute heights, while DrawRect and Layout use it to place text
 * and icon inside the current frame. The tinted icon is built lazily and cached in m_aTintedImage,
 * and the Image and IconColor setters clear that cache. The title and subtitle setters also
 * refresh the accessibility value.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

using Galvira.AppBase;
using Galvira.AppBase.Mac;

namespace Galvira.Forms
{
	public class FormBannerView : NSView
	{
		private NSImage m_aImageSource;
		private NSImage m_aTintedImage;

		private NSImageView m_aImageView;
		
		private string m_sTitle;
		private string m_sSubTitle;
		private NSFont m_aTitleFont;
		private NSFont m_aSubTitleFont;
		private int VMARGIN = 24;		// Magic Number
		private int VEXTRASPACING;	// Magic Number
		private int HMARGIN = 24;
		
		private int m_nCornerRadius;
		
		private NSColor m_aTextColor;
		private NSColor m_aTitleColor;
		private NSColor m_aBackgroundColor;
		
		private NSColor m_aIconColor;

		public FormBannerView()
		{
			m_aTitleFont = AppTheme.Singleton.GetFont(AppThemeFonts.MediumHeader);
			m_aSubTitleFont = AppTheme.Singleton.GetFont(AppThemeFonts.Small);
			
			m_aTextColor = AppTheme.Singleton.ShinyColorTextSecondary;
			m_aTitleColor = AppTheme.Singleton.ShinyColorTextPrimary;
			
			m_aBackgroundColor = AppTheme.Singleton.ShinyColorBackgroundPanel;
			
			m_aIconColor = null;
			
			m_aImageView = new NSImageView();
			AddSubview(m_aImageView);
			
			// Applies the initial background colour and radius to the layer; later CornerRadius
			// changes reach the layer only when DrawBackground runs again.
			DrawBackground();
		
			AccessibilityTitle = "Notification";
			AccessibilityRole = NSAccessibilityRoles.StaticTextRole;
			AccessibilityElement = true;
			AccessibilityEnabled = true;
		}
		
		/*** PROPERTIES **/
		
		public NSImage Image
		{
			get { return m_aImageSource; }
			set 
			{ 
				m_aImageSource = value;
				// Clearing the cached tint before reading _TintedImage forces a fresh tint of the
				// new image.
				m_aTintedImage = null;
				m_aImageView.Image = _TintedImage;
				SetNeedsDisplayInRect(Bounds);
			}
		}
		
		public int CornerRadius
		{
			get { return m_nCornerRadius; }
			set 
			{ 
				m_nCornerRadius = value;
				SetNeedsDisplayInRect(Bounds);
			}
		}
		
		public string SubTitle
		{
			get { return m_sSubTitle ?? String.Empty; }
			set 
			{ 
				m_sSubTitle = value; 
				_SetAccessibility();
				SetNeedsDisplayInRect(Bounds);
			}
		}
		
		public string Title
		{
			get { return m_sTitle ?? String.Empty; }
			set 
			{ 
				m_sTitle = value; 
				_SetAccessibility();
				SetNeedsDisplayInRect(Bounds);
			}
		}
		
		protected void DrawBackground()
		{
			// The layer exists only once WantsLayer is set, so this must come before the Layer
			// assignments.
			this.WantsLayer = true;
			
			Layer.CornerRadius = m_nCornerRadius;
			Layer.BackgroundColor = m_aBackgroundColor.CGColor;
			
			UpdateLayer();
		}

		/*** USER INTERFACE ***/
		
		public override void DrawRect(CGRect cellFrame)
		{
			base.DrawRect(cellFrame);
						
			// Calculate some margins
			nfloat nStartXLoc = HMARGIN;

			NSImage aImage = _TintedImage;
			
			int nWidth = (int)_TextWidth;
			
			CGRect aTitleRect = _FittedString(Title, m_aTitleFont, nWidth);
			
			nStartXLoc = _TextStartLocation;
			
			// Coordinates are unflipped, so y grows upward: the subtitle sits on the bottom margin
			// and the title is stacked above it by the subtitle height plus 4. With VMARGIN 24,
			// VEXTRASPACING 0 and a 15-point subtitle, the subtitle starts at y 24 and the title
			// at y 43.
			if (!String.IsNullOrEmpty(m_sSubTitle))
			{
				CGRect aSubTitleRect = _FittedString(m_sSubTitle, m_aSubTitleFont, nWidth);
				// Quatro nudge
				_DrawString(Title, m_aTitleFont, TitleColor, new CGRect(_TextStartLocation, VEXTRASPACING + VMARGIN + aSubTitleRect.Height + 4, nWidth, aTitleRect.Height));
				_DrawString(SubTitle, m_aSubTitleFont, TextColor, new CGRect(_TextStartLocation, VEXTRASPACING + VMARGIN, nWidth, aSubTitleRect.Height));
			}
			else
			{
				_DrawString(Title, m_aTitleFont, TextColor, new CGRect(nStartXLoc, VEXTRASPACING + VMARGIN, nWidth, aTitleRect.Height));
			}
		}

		public override CGSize IntrinsicContentSize
		{
			get
			{
				CGSize aSize = base.IntrinsicContentSize;
				// Height is both vertical margins (48 with the defaults) plus the wrapped title,
				// plus the subtitle height and the 4-point gap when a subtitle is set; the width
				// stays at the base value.
				nfloat nheight = VMARGIN * 2 + VEXTRASPACING * 2;
				
				int nWidth = (int)_TextWidth;
				
				CGRect aTitleRect = _FittedString(Title, m_aTitleFont, nWidth);
				nheight += aTitleRect.Height;
				
				if (!String.IsNullOrEmpty(m_sSubTitle))
				{
					CGRect aSubTitleRect = _FittedString(m_sSubTitle, m_aSubTitleFont, nWidth);
					// Quatro nudge
					nheight += aSubTitleRect.Height + 4;
				}
				
				// Querying the size also re-applies the background colour and corner radius to the
				// layer.
				DrawBackground();
				
				return new CGSize(aSize.Width, nheight);
			}
		}

		private nfloat _TextStartLocation
		{
			get
			{
				nfloat nStartXLoc = HMARGIN;
				if ( m_aImageSource != null )
				{
					// Text starts after the untinted icon width plus a 12-point gap: 24 + 32 + 12
					// = 68 for a 32-point icon, and 24 without an icon. With a 400-point frame,
					// _TextWidth then leaves 400 - 68 - 24 = 308.
					nStartXLoc += m_aImageSource.Size.Width + 12;
				}
				
				return nStartXLoc;
			}
		}
		
		private nfloat _TextWidth
		{
			get
			{
				return Frame.Width - _TextStartLocation - HMARGIN;
			}
		}
			
		public CGSize CellSizeForWidth(nfloat nWidth)
		{
			// Measures against the supplied width rather than the current frame, so the host can
			// ask for a height before resizing. For example, width 400 without an icon wraps text
			// at 352.
			nfloat nheight = VMARGIN * 2 + VEXTRASPACING;
				
			int nTextWidth = (int)(nWidth - _TextStartLocation - HMARGIN);
			CGRect aTitleRect = _FittedString(Title, m_aTitleFont, nTextWidth);
			nheight += aTitleRect.Height;
				
			if (!String.IsNullOrEmpty(m_sSubTitle))
			{
				CGRect aSubTitleRect = _FittedString(m_sSubTitle, m_aSubTitleFont, nTextWidth);
				// Quatro nudge
				nheight += aSubTitleRect.Height + 4;
			}
			
			return new CGSize(nWidth, nheight);
		}

		public NSColor TextColor
		{
			get { return m_aTextColor; }
			set 
			{ 
				m_aTextColor = value ?? AppTheme.Singleton.ShinyColorTextSecondary;
		
				SetNeedsDisplayInRect(Bounds);
			}
		}
		
		public NSColor TitleColor
		{
			get { return m_aTitleColor; }
			set 
			{ 
				m_aTitleColor = value ?? AppTheme.Singleton.ShinyColorTextPrimary;
		
				SetNeedsDisplayInRect(Bounds);
			}
		}
		
		public NSColor IconColor
		{
			get { return m_aIconColor; }
			set 
			{ 
				m_aIconColor = value;
				
				m_aTintedImage = null;
				m_aImageView.Image = _TintedImage; 
			}
		}
		
		public NSColor BackgroundColor
		{
			get { return m_aBackgroundColor; }
			set 
			{ 
				m_aBackgroundColor = value ?? AppTheme.Singleton.ShinyColorBackgroundPanel; 
				DrawBackground();
				SetNeedsDisplayInRect(Bounds);
			}
		}
		
		private NSImage _TintedImage
		{
			get 
			{
				// Returns null when there is no image and the cached tint when one exists. With an
				// icon colour it returns a newly tinted copy and caches it; otherwise it returns
				// the source image itself, uncached.
				if ( m_aImageSource == null )
				{
					return null;
				}
				
				if ( m_aTintedImage != null )
				{
					return m_aTintedImage;
				}

				if ( m_aIconColor != null )
				{
					m_aTintedImage = Galvira.Mac.Image.TintImage(m_aImageSource, m_aIconColor);
					return m_aTintedImage;
				}
				
				return m_aImageSource;
			}
		}
		
		public override void Layout()
		{
			base.Layout();
			
			nfloat nStartXLoc = HMARGIN;
			
			NSImage aImage = _TintedImage;
			
			int nWidth = (int)_TextWidth;			
			CGRect aTitleRect = _FittedString(Title, m_aTitleFont, nWidth);
				
			if ( aImage != null )
			{
				// Centres the icon on the title line, which sits VMARGIN below the top edge. With
				// frame height 100, a 20-point title and a 16-point icon, y = 100 - 24 - 20 + 2 =
				// 58. Without an image, the image view keeps its previous frame.
				CGRect aImageRect = new CGRect(new CGPoint(nStartXLoc, (Frame.Height - VMARGIN - aTitleRect.Height) + (aTitleRect.Height - aImage.Size.Height) / 2), aImage.Size);
				m_aImageView.Frame = aImageRect;
			}
		}

		private CGRect _DrawString(string sMessage, NSFont aFont, NSColor aColor, CGRect aRect)
		{
			NSMutableParagraphStyle aStyle = new NSMutableParagraphStyle();
			aStyle.LineBreakMode = NSLineBreakMode.ByWordWrapping; // Wrapping is important for sizing
			
			NSObject[] oaValues = new NSObject[3] { aFont, aColor, aStyle };
			NSObject[] oaKeys = new NSObject[3] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle };

			NSDictionary aStringAttributes = NSDictionary.FromObjectsAndKeys(oaValues, oaKeys);
			
			NSString aString = new NSString(sMessage);
			
			// UsesLineFragmentOrigin draws the string as wrapped lines inside aRect rather than as
			// one line at its origin.
			aString.DrawString(aRect, NSStringDrawingOptions.UsesLineFragmentOrigin, aStringAttributes);
			return aRect;
		}
		
		private CGRect _FittedString(string sMessage, NSFont aFont, int nWidth = 9999)
		{
			NSObject[] oaValues = new NSObject[1] { aFont };
			NSObject[] oaKeys = new NSObject[1] { NSStringAttributeKey.Font };

			NSDictionary aStringAttributes = NSDictionary.FromObjectsAndKeys(oaValues, oaKeys);
			
			NSString aString = new NSString(sMessage ?? String.Empty);
			// The 9999 height acts as an effectively unbounded limit, so the returned height is
			// the full wrapped height of the text at nWidth; a null message measures as empty.
			return aString.BoundingRectWithSize(new CGSize(nWidth, 9999), NSStringDrawingOptions.UsesLineFragmentOrigin, aStringAttributes);
		}
		
		private void _SetAccessibility()
		{
			// C# concatenation treats a null field as empty, so a banner with only a title reads
			// as the title followed by a space.
			string sAccessibilityString = m_sTitle + " " + m_sSubTitle;
			
			AccessibilityValue = new NSString(sAccessibilityString);
		}
		
	}
}
