/*
 * A borderless, layer-backed button whose custom cell fills a background colour, draws square edge
 * strips in a border colour, and draws its image tinted. The button's colour and border properties
 * forward to that cell. Setting Image or AlternateImage clears the cell's cached tinted images so
 * they are rebuilt on the next draw. A tracking area made in the constructor lets MouseEntered and
 * MouseExited fire, which invoke the MouseIn and MouseOut delegates. The layer adds rounded
 * corners and its own 1-point divider-coloured border on top of the cell's drawing.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;

namespace Galvira.Forms
{
	public class ShinyButton : NSButton
	{
		/// <summary>
		/// These are public delegate fields, not events, so callers assign or combine handlers on
		/// them directly.
		/// </summary>
		public EventHandler MouseIn;
		public EventHandler MouseOut;

		/// <summary>
		/// Holds all drawing state, including colours, border settings and the tinted-image caches.
		/// </summary>
		protected class ButtonCell : NSButtonCell
		{
			private NSColor m_aBackgroundColor = null;
			private NSColor m_aTint = null;

			private NSColor m_aOnTint = null;
			private NSColor m_aOnBackgroundColor= null;

			/// <summary>
			/// Each cached tinted image is kept together with the tint it was built from, and is
			/// reused while the same tint is asked for.
			/// </summary>
			NSColor m_aTintedImageColorCached = null;
			NSColor m_aAlternativeTintedImageColorCached = null;
			NSImage m_aTintedImageCached = null;
			NSImage m_aAlternativeTintedImageCached = null;

			int m_nBorderWidth = 0;
			/// <summary>
			/// With the default width of 0 the border strips are empty, so this colour draws
			/// nothing until BorderWidth is set.
			/// </summary>
			NSColor m_aBorderColor = NSColor.Grid;

			public ButtonCell ()
			{
			}

			public override void DrawWithFrame (CGRect cellFrame, NSView inView)
			{
				var context = NSGraphicsContext.CurrentContext;


				NSColor backgroundColor = BackgroundColor;
				// In the On state, a non-clear OnBackgroundColor replaces the normal background.
				if (State==NSCellStateValue.On && OnBackgroundColor != null && OnBackgroundColor != NSColor.Clear) {
					backgroundColor = OnBackgroundColor;
				}

				// A clear or null colour skips the fill.
				bool fDrawBackgroundColor = (backgroundColor!=NSColor.Clear && backgroundColor!=null);
				bool fDrawBorder = (m_aBorderColor != NSColor.Clear);

				if (fDrawBackgroundColor == true) {
					backgroundColor.Set ();
					NSGraphics.RectFill (new CGRect (0, 0, cellFrame.Width, cellFrame.Height));
				}

				if (fDrawBorder == true) {
					m_aBorderColor.Set ();
					// Four strips, each BorderWidth thick, along the edges. Example: width 2 on a
					// 100 by 30 cell fills 100x2 strips at y=28 and y=0, and 2x30 strips at x=0
					// and x=98.
					NSGraphics.RectFill (new CGRect (0, cellFrame.Height - m_nBorderWidth, cellFrame.Width, m_nBorderWidth));
					NSGraphics.RectFill (new CGRect (0, 0, cellFrame.Width, m_nBorderWidth));
					NSGraphics.RectFill (new CGRect (0, 0, m_nBorderWidth, cellFrame.Height));
					NSGraphics.RectFill (new CGRect (cellFrame.Width - m_nBorderWidth, 0, m_nBorderWidth, cellFrame.Height));
				}

				// Background and border are drawn first so the title and image paint over them.
				this.DrawInteriorWithFrame (cellFrame, inView);
			}

			private void _DrawBoarder()
			{
				if (BorderWidth < 1) {
					return;
				}

				BorderColor.Set ();
			}

			public override CGRect ImageRectForBounds (CGRect theRect)
			{
				CGRect imageRect = base.ImageRectForBounds (theRect);
				if (this.ImagePosition == NSCellImagePosition.ImageLeft) {
					// An image on the left is pinned 4 points from the left edge.
					imageRect = new CGRect (4	, imageRect.Y, imageRect.Width, imageRect.Height);
				}
				return imageRect;
			}

			public override void DrawImage (NSImage image, CGRect frame, NSView controlView)
			{
				var context = NSGraphicsContext.CurrentContext;

				// Enabled cells draw opaque, using OnTint in the On state when it is set and Tint
				// otherwise. Disabled cells draw at 40% opacity in the theme's secondary text
				// colour.
				nfloat alpha;
				NSColor tint;

				// calc image distortion
				if (this.Enabled == true) {
					alpha = 1;
					if (this.State != NSCellStateValue.On) {
						tint = Tint;
					} else {
						tint = m_aOnTint ?? Tint;
					}
				} else {
					alpha = 0.4f;
					tint = AppTheme.Singleton.ShinyColorTextSecondary;
				}

				NSImage image2Draw;
				// The On state uses the main image. Other states prefer the alternate image and
				// fall back to the main one when there is none.
				if (this.State == NSCellStateValue.On) {
					image2Draw = this._GetTintedImage (tint);
				} else {
					image2Draw = this._GetAltenativeTintedImage (tint) ?? this._GetTintedImage (tint);
				}

				if (image2Draw != null) {
					// The image is centred by default, while ImageLeft and ImageRight pin it 4
					// points from that edge, still centred vertically. Example: a 20x20 image in a
					// 100x30 control lands at (40,5).
					CGRect imageRect = new CGRect (controlView.Frame.Width / 2 - image2Draw.Size.Width / 2, controlView.Frame.Height / 2 - image2Draw.Size.Height / 2, image2Draw.Size.Width, image2Draw.Size.Height);
					if (this.ImagePosition == NSCellImagePosition.ImageLeft) {
						imageRect = new CGRect (4	, controlView.Frame.Height / 2 - image2Draw.Size.Height / 2, image2Draw.Size.Width, image2Draw.Size.Height);
					}
					if (this.ImagePosition == NSCellImagePosition.ImageRight) {
						imageRect = new CGRect (controlView.Frame.Width - image2Draw.Size.Width - 4	, controlView.Frame.Height / 2 - image2Draw.Size.Height / 2, image2Draw.Size.Width, image2Draw.Size.Height);
					}
					image2Draw.Draw (imageRect, new CGRect (0, 0, image2Draw.Size.Width, image2Draw.Size.Height), NSCompositingOperation.SourceOver, alpha, true, null);
				}
			}

			public override CGSize CellSize {
				get {
					return base.CellSize;
				}
			}

			/// <summary>
			/// The cell's background color.
			/// </summary>
			public NSColor BackgroundColor {
				get {
					return m_aBackgroundColor;
				}
				set {
					m_aBackgroundColor = value;
				}
			}

			/// <summary>
			/// Gets or sets the tint.
			/// </summary>
			/// <value>The tint.</value>
			public NSColor Tint {
				get {
					return m_aTint;
				}
				set {
					m_aTint = value;
				}
			}

			public int BorderWidth {
				get {
					return m_nBorderWidth;
				}
				set {
					m_nBorderWidth = value;
				}
			}

			public NSColor BorderColor {
				get {
					return m_aBorderColor;
				}
				set {
					m_aBorderColor = value;
				}
			}

			public NSColor OnTint {
				get {
					return m_aOnTint;
				}
				set {
					m_aOnTint = value;
				}
			}

			public NSColor OnBackgroundColor {
				get {
					return m_aOnBackgroundColor;
				}
				set {
					m_aOnBackgroundColor = value;
				}
			}

			/// <summary>
			/// Only the images are dropped. The stored tint colours stay, but they are ignored
			/// because a cache hit also needs a non-null image.
			/// </summary>
			public void ClearCache()
			{
				m_aTintedImageCached = null;
				m_aAlternativeTintedImageCached = null;
			}

			NSImage _GetTintedImage (NSColor aTint)
			{
				// A hit needs a cached image built with the same tint. Otherwise the image is
				// rebuilt and the tint is recorded.
				if ((m_aTintedImageCached != null) && (aTint == m_aTintedImageColorCached)) {
					return m_aTintedImageCached;
				}

				if (this.Image == null) {	// should not happen
					return null;
				}

				// A null tint caches the untinted image itself.
				if (aTint == null) {
					m_aTintedImageCached = this.Image;
				} else {
					m_aTintedImageCached = Galvira.Mac.Image.TintImage (this.Image, aTint);
				}
				m_aTintedImageColorCached = aTint;
				return m_aTintedImageCached;
			}

			NSImage _GetAltenativeTintedImage (NSColor aTint)
			{
				if ((m_aAlternativeTintedImageCached != null) && (aTint == m_aAlternativeTintedImageColorCached)) {
					return m_aAlternativeTintedImageCached;
				}

				// A null result here makes DrawImage use the main image.
				if (this.AlternateImage == null) {
					return null;
				}

				if (aTint == null) {
					m_aAlternativeTintedImageCached = this.AlternateImage;
				} else {
					m_aAlternativeTintedImageCached = Galvira.Mac.Image.TintImage (this.AlternateImage, aTint);
				}
				m_aAlternativeTintedImageColorCached = aTint;
				return m_aAlternativeTintedImageCached;
			}
		}

		public override NSImage AlternateImage {
			get {
				return base.AlternateImage;
			}
			set {
				base.AlternateImage = value;
				// Clearing the cache makes the next draw tint the new image.
				ButtonCellRef.ClearCache ();
			}
		}

		public override NSImage Image {
			get {
				return base.Image;
			}
			set {
				base.Image = value;
				// Clearing the cache makes the next draw tint the new image.
				ButtonCellRef.ClearCache ();
			}
		}

		public NSColor Tint {
			get {
				return this.ButtonCellRef.Tint;
			}
			set {
				this.ButtonCellRef.Tint = value;
			}
		}

		/// <summary>
		/// Replaces the title with an attributed string in the given colour, centred, with null
		/// text turned into an empty string.
		/// </summary>
		public void SetText (string sText, NSColor aColor)
		{
			NSMutableParagraphStyle oParagraphStyle = new NSMutableParagraphStyle ();
			oParagraphStyle.Alignment = NSTextAlignment.Center;
			List<NSObject> oNSObjectsList = new List<NSObject> ();
			oNSObjectsList.Add (aColor);
			oNSObjectsList.Add (oParagraphStyle);
			List<NSObject> oKeyList = new List<NSObject> () { NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.ParagraphStyle };
			NSDictionary oTextAttributes = NSDictionary.FromObjectsAndKeys (oNSObjectsList.ToArray (), oKeyList.ToArray ());
			NSAttributedString aTitleString = new NSAttributedString (sText?? string.Empty, oTextAttributes);
			this.AttributedTitle = aTitleString;
		}

		public int BorderWidth {
			get {
				return ButtonCellRef.BorderWidth;
			}
			set {
				ButtonCellRef.BorderWidth = value;
			}
		}

		public NSColor BorderColor {
			get {
				return this.ButtonCellRef.BorderColor;
			}
			set {
				ButtonCellRef.BorderColor = value;
				// The colour is applied to both the cell's drawn strips and the layer's own
				// border.
				Layer.BorderColor = value.CGColor;
			}
		}

		public NSColor BackgroundColor {
			get {
				return this.ButtonCellRef.BackgroundColor;
			}
			set {
				this.ButtonCellRef.BackgroundColor = value;
			}
		}

		public NSColor OnTint {
			get {
				return this.ButtonCellRef.OnTint;
			}
			set {
				this.ButtonCellRef.OnTint = value;
			}
		}

		public NSColor OnBackgroundColor {
			get {
				return this.ButtonCellRef.OnBackgroundColor;
			}
			set {
				this.ButtonCellRef.OnBackgroundColor = value;
			}
		}

		protected ButtonCell ButtonCellRef {
			// The cast assumes Cell is still the ButtonCell installed in the constructor, and
			// every forwarding property relies on it.
			get { return (ButtonCell)this.Cell; }
		}

		public override void MouseEntered (NSEvent theEvent)
		{
			base.MouseEntered (theEvent);
			if (this.MouseIn != null) {
				this.MouseIn (this, EventArgs.Empty);
			}
		}

		public override void MouseExited (NSEvent theEvent)
		{
			base.MouseExited (theEvent);
			if (this.MouseOut != null) {
				this.MouseOut (this, EventArgs.Empty);
			}
		}

		void _CreateTrackingArea()
		{
			// InVisibleRect makes AppKit track the visible rectangle and ignore the rectangle
			// passed in, so the area needs no update when the button resizes.
			NSTrackingAreaOptions trackingOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInActiveApp | NSTrackingAreaOptions.AssumeInside | NSTrackingAreaOptions.InVisibleRect;
			var trackingArea = new NSTrackingArea (Bounds, trackingOptions, this, null);
			this.AddTrackingArea (trackingArea);
		}

		public ShinyButton (CGRect frame) : base(frame)
		{
			this._CreateTrackingArea ();
			// The custom cell must be in place before the setters below, because they all reach it
			// through ButtonCellRef.
			this.Cell = new ButtonCell ();
			this.IgnoresMultiClick = true;
			this.Bordered = false;
			// Clear normal and On backgrounds mean no fill in either state until callers set
			// colours.
			this.BackgroundColor = NSColor.Clear;
			this.OnTint = AppTheme.Singleton.ShinyColorBrandingAccent;
			this.Tint = AppTheme.Singleton.ShinyColorBrandingAccent;
			this.OnBackgroundColor = NSColor.Clear;
			// The layer must exist before its corner radius and border are set.
			this.WantsLayer = true;
			Layer.CornerRadius = 4f;
			Layer.BorderColor = AppTheme.Singleton.ShinyColorDivider.CGColor;
			Layer.BorderWidth = 1f;
		}
	}
}
