/*
 * Draws a pop-up button cell that shows the selected item's image and title plus a drop-down
 * arrow, using the app theme's colors and font. On Big Sur or later, the border and background
 * come from the control view's layer, which is reapplied whenever ControlView or Enabled is set.
 * On earlier systems, DrawBezelWithFrame paints them instead. CellSize derives the height from the
 * image, and DrawInteriorWithFrame lays out the image, title and arrow using the shared PADDING
 * offset.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{
	/// <summary>
	///   The popup cell for the Mac ComboBox control that lets us use an image as the display item.
	/// </summary>
	internal class ImageSelectorPopupCell : NSPopUpButtonCell
	{
		public ImageSelectorPopupCell() : base()
		{
			PreferredEdge = NSRectEdge.MinYEdge;
		}

		protected override void Dispose( bool disposing )
		{
			m_aDropDownImage = null;
			base.Dispose( disposing );
		}

		public override NSView ControlView
		{
			get { return base.ControlView; }
			set 
			{ 
				base.ControlView = value;
				// Border styling needs the control view's layer, so it is reapplied once a view is
				// attached.
				_BigSurBorder();
			}
		}

		private void _BigSurBorder()
		{
			// Nothing changes when there is no control view or the system is older than Big Sur;
			// DrawBezelWithFrame covers that case.
			if ( (ControlView != null) && MacVersion.IsBigSurOrHigher() )
			{
				ControlView.WantsLayer			= true;
				ControlView.Layer.BorderWidth	= 1;
				ControlView.Layer.CornerRadius	= 4;

				// Disabled cells get a clear border and background, so the control blends into its
				// container.
				if ( Enabled != false )
				{
					ControlView.Layer.BorderColor		= AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.CGColor;
					ControlView.Layer.BackgroundColor	= FormTheme.ComponentColorEnabled.CGColor;
				}
				else
				{
					ControlView.Layer.BorderColor		= NSColor.Clear.CGColor;
					ControlView.Layer.BackgroundColor	= NSColor.Clear.CGColor;
				}
			}
		}

		public override bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				base.Enabled = value;
				_BigSurBorder();
			}
		}

		public override CGSize CellSize
		{
			get
			{
				var aImage = Image;
				// The height is the image height, raised to at least SIZE_ICON, plus PADDING above
				// and below. A 16-point image gives 32, and no image gives 8 + 8 + 8 = 24.
				var aSize = (aImage != null) ? aImage.Size.Height : 0;

				if ( aSize < SIZE_ICON )
					aSize = SIZE_ICON;
				return new CGSize(base.CellSize.Width, PADDING + aSize + PADDING );
			}
		}

		public override void DrawInteriorWithFrame( CGRect cellFrame, NSView inView )
		{
			// With no selected item, only the title and the arrow are drawn, with the title at a
			// fixed 18-point-high rect.
			if ( SelectedItem == null )
			{
				DrawString( Title ?? string.Empty, m_aPrimaryFont, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary, 
								new CGRect( PADDING, PADDING, inView.Frame.Width, 18 ) );

				if ( Enabled != false )
				{
				    m_aDropDownImage?.Draw( new CGRect( inView.Frame.Width - m_aDropDownImage.Size.Width - PADDING, inView.Frame.Height/2 - m_aDropDownImage.Size.Height/2, m_aDropDownImage.Size.Width, m_aDropDownImage.Size.Height ), 
											new CGRect( 0, 0, m_aDropDownImage.Size.Width, m_aDropDownImage.Size.Height ), 
											NSCompositingOperation.SourceOver, 1, true, null );
				}
			}
			else
			{
				if ( Enabled != false )
				{
				    m_aDropDownImage?.Draw( new CGRect( inView.Frame.Width - m_aDropDownImage.Size.Width - PADDING, inView.Frame.Height/2 - m_aDropDownImage.Size.Height/2, m_aDropDownImage.Size.Width, m_aDropDownImage.Size.Height ), 
											new CGRect( 0, 0, m_aDropDownImage.Size.Width, m_aDropDownImage.Size.Height ), 
											NSCompositingOperation.SourceOver, 1, true, null );
				}
				
				var aImageSize = CGSize.Empty;
				var aImage = Image;
				// When the cell is disabled, the arrow is not drawn and the image moves flush to
				// the left edge.
				var nPadding = Enabled != false ? PADDING : 0;

				if ( aImage != null )
				{
					aImage.Draw( new CGRect( nPadding, PADDING, aImage.Size.Width, aImage.Size.Height ), 
								new CGRect( 0, 0, aImage.Size.Width, aImage.Size.Height ), 
								NSCompositingOperation.SourceOver, 1, true, null );
					aImageSize = aImage.Size;
				}

				// The title starts one PADDING after the image's right edge and is centered
				// vertically in a 14-point band.
				DrawString( Title ?? string.Empty, m_aPrimaryFont, AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary, 
									new CGRect( nPadding + aImageSize.Width + PADDING, inView.Frame.Height/2 - 7, inView.Frame.Width, 14 ) );
			}
		}

		public override void DrawBezelWithFrame( CGRect frame, NSView controlView )
		{
			// On Big Sur or later, the layer styled by _BigSurBorder takes the place of this
			// bezel, so nothing is drawn here.
			if ( !MacVersion.IsBigSurOrHigher() )
			{
				if ( Enabled != false )
				{ 
					FormTheme.ComponentColorEnabled.Set();
					// The fill and frame are inset by one point from the control view's frame on
					// each side.
					NSGraphics.RectFill( new CGRect( 1, 1, controlView.Frame.Width - 2, controlView.Frame.Height - 2 ) );

					AppThemeImplBase<NSColor>.Singleton.ShinyColorDivider.Set();
					NSGraphics.FrameRectWithWidth( new CGRect( 1, 1, controlView.Frame.Width - 2, controlView.Frame.Height - 2 ), SIZE_BORDER );
				}
				else
				{ 
					FormTheme.ComponentColorDisabled.Set();
					NSGraphics.RectFill( new CGRect( 1, 1, controlView.Frame.Width - 2, controlView.Frame.Height - 2 ) );
				}
			}
		}

		private void DrawString( string sMessage, NSFont aFont, NSColor aColor, CGRect aRect )
		{
			// FromObjectsAndKeys takes values first, so the font and color pair by position with
			// the font and foreground-color attribute keys.
			var aKeyList = new NSObject[] { aFont, aColor };
			var aValList = new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor };
			var aAttributes = NSDictionary.FromObjectsAndKeys( aKeyList, aValList );

			var aString = new NSString( sMessage );
			// The text is measured without limits so the drawing rect matches the string's own
			// size; only the origin of aRect is used.
			var aStringRect = aString.BoundingRectWithSize( new CGSize( 9999, 9999 ), NSStringDrawingOptions.UsesLineFragmentOrigin, aAttributes );
			CGRect r = new CGRect( aRect.Location.X, aRect.Location.Y, aStringRect.Size.Width, aStringRect.Size.Height );
			NSStringDrawing_NSString.DrawInRect( aString, r, aAttributes );
		}

		public override CGRect GetFocusRingMaskBounds( CGRect cellFrame, NSView controlView )
		{
			// The focus ring covers the whole control view rather than only the cell frame.
			return controlView.Bounds;
		}

		private const int				SIZE_ICON			= 8;

		private const float				SIZE_BORDER			= 1f;

		private static nfloat			PADDING 			= 8;
		
		private NSFont m_aPrimaryFont = AppThemeImplBase<NSColor>.Singleton.GetFont( AppThemeFonts.PRIMARY );
		
		/// <summary>
		/// Each cell loads the arrow image once and scales it to 18 by 18.
		/// </summary>
		private NSImage? m_aDropDownImage		= FormIconsSourceCollection.Singleton.GetImage( FormAccessory.DropDown ).Resize( new CGSize( 18, 18 ) );
	}
}
