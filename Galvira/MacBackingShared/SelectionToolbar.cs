/*
 * A horizontal selection bar of items keyed by string identifier, where clicking an item makes it
 * the single selected one. AddLeftToolBarItem creates an HSelectionToolBarItem, registers it in
 * m_vButtons and places it left to right; the click handler calls SetSelected, which recolors
 * every item and requests a layout. Layout then shares the bar's Width among the registered items:
 * it pads them evenly when their full widths fit, and otherwise shrinks the unselected ones to
 * icon-only. Each item is an NSButton with a custom ButtonCell that draws the icon and, unless
 * minimised, the title, plus an optional badge.
 */
namespace Galvira.MacBackingShared
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using AppKit;
	using CoreGraphics;
	using Foundation;
	using Galvira.AppBase;
	using Galvira.Forms;
	using Galvira.Forms.Elements;
	using Galvira.Mac;

	public class SelectionToolbar : View
	{
		private const float		MARGIN		= 12f;
		private const float		PADDING		= 4f;
		private const float		HMARGIN		= 24f;
		private const float		HEIGHT		= 48f;
		private const float		WIDTHITEM	= 150f;

		private nfloat m_fNewItemPostionLeft  = 0;
		private nfloat m_fNewItemPostionRight = 0;

		public SelectionToolbar()
		{
			// The 1300 starting width is only provisional; WidthSizable lets the superview stretch
			// the bar, and Layout reads Width at that time.
			Frame									=  new CGRect(0, 0, 1300, HEIGHT);
			AutoresizesSubviews						= true;
			AutoresizingMask						= NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxYMargin;
		}

		public NFloat Width
		{
			get => Frame.Width;
			// Frame is a struct, so the setter copies it, changes the width and assigns it back;
			// changing Frame.Width directly would not resize the view.
			set
			{
				var frame = Frame;
				frame.Width = value;
				Frame = frame;
			}
		}

		public void Clear()
		{
			foreach(NSView aView in Subviews)
				aView.RemoveFromSuperview();

			// Resetting both positions to 0 brings back the sentinel value, so the next
			// AddItemLeft starts again at HMARGIN.
			m_fNewItemPostionLeft  = 0;
			m_fNewItemPostionRight = 0;
			m_vButtons.Clear();
		}

		/// <summary>
		/// Only items added through AddLeftToolBarItem are stored here, and only these take part in
		/// Layout, SetSelected and SetBadgeText.
		/// </summary>
		private Dictionary<string, HSelectionToolBarItem> m_vButtons  = new Dictionary<string, HSelectionToolBarItem>();

		/// <summary>
		/// These are read on every SetSelected call, so assigning them affects the next selection
		/// change, not the current colors.
		/// </summary>
		public NSColor SelectionColor		= AppTheme.Singleton.ShinyColorBackground;
		public NSColor UnSelectionColor		= AppTheme.Singleton.ShinyColorTextPrimary;

		public HSelectionToolBarItem AddLeftToolBarItem(string sIdentifer, string sTitle,  NSImage aImage, EventHandler OnClick, NSImage aAlternativeImage = null)
		{
			HSelectionToolBarItem aButton  = new HSelectionToolBarItem( aImage, sTitle, null);

			if(aAlternativeImage != null)
				aButton.AlternativeImage = aAlternativeImage;
			// Selection runs before the caller's handler, so OnClick already sees the clicked item
			// as On.
			aButton.Activated			   += (sender, e) => { SetSelected(sIdentifer); OnClick(sender,e); };
			// Dictionary.Add throws on a duplicate identifier, after the item has been created but
			// before it is placed in the bar.
			m_vButtons.Add(sIdentifer,aButton);
			AddItemLeft(aButton);
			return aButton;
		}

		public override void Layout()
		{

			if (m_vButtons.Count > 0)
			{
				// Layout sets the x positions itself, starting at 0, so it overrides the
				// HMARGIN-based origins from AddItemLeft.
				nfloat width_original = 0;
				HSelectionToolBarItem[] arr = new HSelectionToolBarItem[m_vButtons.Values.Count];
				m_vButtons.Values.CopyTo(arr, 0);

				foreach (var item in arr)
					width_original += item.FullWidth;

				// The comparison is strict, so a total that exactly equals Width takes the compact
				// branch.
				if (width_original < Width)
				{
					// Compact not needed
					nfloat free = (nfloat)Math.Floor((double)((Width - width_original) / arr.Length));
					// Flooring leaves a remainder that goes to the last item. Example: Width 500,
					// full widths totalling 480 over 3 items gives free = floor(20/3) = 6 and REST
					// = 20 - 18 = 2.
					nfloat REST = (Width - width_original) - arr.Length * free;
					nfloat x = 0;

					for (int i = 0; i < arr.Length; i++)
					{
						var item				= arr[i];
						nfloat width			= item.FullWidth + free;

						if (i == arr.Length - 1)
							width += REST;

						item.Minimised = false;
						item.SetFrameSize(new CGSize(width, item.Frame.Height));
						item.SetFrameOrigin(new CGPoint(x , item.Frame.Y));
						x += width;
					}
				}
				else
				{
					// Compact!
					nfloat width_min = 0;

					foreach (var item in arr)
					{
						// Only items that are not On count toward the minimum. If no item is On,
						// every item is minimised and the leftover width stays empty.
						if (item.State != NSCellStateValue.On)
							width_min += item.MinWidth;
					}

					nfloat width_current = Width - width_min;
					nfloat x = 0;

					foreach (var item in arr)
					{
						if (item.State != NSCellStateValue.On)
						{
							var width			= item.MinWidth;
							item.Minimised		= true;
							item.SetFrameSize(new CGSize(width, item.Frame.Height));
							item.SetFrameOrigin(new CGPoint(x, item.Frame.Y));
							x += width;
						}
						else
						{
							item.Minimised		= false;
							// The selected item takes whatever Width remains after the minimised
							// items, so its title can be cut short.
							item.SetFrameSize(new CGSize(width_current, item.Frame.Height));
							item.SetFrameOrigin(new CGPoint(x, item.Frame.Y));
							x += item.Frame.Width;
						}
					}
				}
			}
			base.Layout();
		}

		public class HSelectionToolBarItem : View
		{
			private NSButton m_aButton;
			private BadgeView m_aBadgeView;
			private const float			BADGEDIAMETER	= 16;

			public	BorderSides	SelectionBorderSides = BorderSides.All;
			public	BorderSides	UnSelectionBorderSides = BorderSides.All;

			/// <summary>
			/// Subscribers attach directly to the inner button, so the sender they receive is the
			/// NSButton, not this item.
			/// </summary>
			public event EventHandler Activated
			{
				add		{ m_aButton.Activated += value; }
				remove	{ m_aButton.Activated -= value; }
			}

			public HSelectionToolBarItem(NSImage buttonImage,  string sTitle,  string sBadgeText) : base( new CGRect(0, 0, WIDTHITEM, HEIGHT))
			{
				m_aButton				= _CreateButton(buttonImage, sTitle);
				m_aButton.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
				m_aButton.AutoresizesSubviews = true;
				AddSubview(m_aButton);
				m_aButton.SizeToFit();

				// The badge is created before SetBadgeText because _Layout reads its frame. A null
				// text hides it.
				m_aBadgeView			= _CreateCircleView();
				AddSubview(m_aBadgeView);

				SetBadgeText(sBadgeText);
			}

			public NSCellStateValue State
			{
				get => m_aButton.State;
				set => m_aButton.State = value;
			}

			public NSImage AlternativeImage
			{
				get => m_aButton.AlternateImage;
				set => m_aButton.AlternateImage = value;
			}

			private NSButton _CreateButton(NSImage buttonImage, string sTitle)
			{
				NSFont font					= AppTheme.Singleton.GetFont(AppThemeFonts.Label2);
				// The initial width is 150 - 24 - 8 = 118; _Layout later stretches the button to
				// the item's full frame.
				NSButton button				= new NSButton(new CGRect(MARGIN, 0, WIDTHITEM - 2 * MARGIN - 2 * PADDING, HEIGHT));
				button.BezelStyle			= NSBezelStyle.RoundRect;
				button.SetButtonType(NSButtonType.Toggle);
				button.ImagePosition		= NSCellImagePosition.ImageLeft;
				// The cell is replaced before image, title and font are set, so those properties
				// are stored on the custom ButtonCell.
				button.Cell					= new ButtonCell();
				button.Image				= buttonImage.TintImage(AppTheme.Singleton.ShinyColorTextSecondary);
				// Both images get the same tint, so On and Off look alike until AlternativeImage
				// is set.
				button.AlternateImage		= buttonImage.TintImage(AppTheme.Singleton.ShinyColorTextSecondary);
				button.IgnoresMultiClick	= true;
				button.Bordered				= false;
				button.ToolTip				= sTitle;
				button.Font					= font;
				button.Alignment			= NSTextAlignment.Left;

				NSMutableParagraphStyle paragraphStyle = new NSMutableParagraphStyle();
				paragraphStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;

				// Parameters for stringWithAttributes:
				var parameters = new List<NSObject> ();
				parameters.Add(AppTheme.Singleton.ShinyColorTextMinusAmount);
				parameters.Add(paragraphStyle);
				parameters.Add(font);

				var keys = new List<NSObject> () {
					NSStringAttributeKey.ForegroundColor,
					NSStringAttributeKey.ParagraphStyle,
					NSStringAttributeKey.Font
				};

				var attributes	= NSDictionary.FromObjectsAndKeys(parameters.ToArray (), keys.ToArray ());
				// The cell draws Title itself with its own font and color attributes, so this
				// attributed string mainly supplies the title text.
				button.AttributedTitle = new NSAttributedString (sTitle, attributes);

				return button;
			}

			private BadgeView _CreateCircleView()
			{
				BadgeView badgeView						= new BadgeView();
				// This origin is provisional; _Layout repositions the badge whenever the text or
				// the layout changes.
				badgeView.SetFrameOrigin(new CGPoint(WIDTHITEM - 2 * MARGIN, 0));
				badgeView.BackgroundColor				= AppTheme.Singleton.ShinyColorBrandingAccent;
				badgeView.TextColor						= AppTheme.Singleton.ShinyColorBrandingAccentText;
				return badgeView;
			}

			public void SetBadgeText(string sValue)
			{
				// A null or empty value hides the badge. FullWidth and MinWidth then leave out its
				// width and padding.
				if(string.IsNullOrEmpty(sValue))
				{
					m_aBadgeView.Hidden					= true;
				}
				else
				{
					m_aBadgeView.Hidden					= false;
					m_aBadgeView.StringValue			= sValue;
					m_aBadgeView.SizeToFit();
				}
				_Layout();
			}

			public override void Layout()
			{
				_Layout();
				base.Layout();
			}

			private void _Layout()
			{
				nfloat width							= m_aBadgeView.Hidden ? 0 : m_aBadgeView.Frame.Width;
				m_aButton.Frame							= new CGRect(0, 0, Frame.Width, HEIGHT);

				if(Minimised)
				{
					// When minimised, the badge sits just right of the icon, at MARGIN + icon
					// width + PADDING, centered vertically.
					m_aBadgeView.Frame					= new CGRect(MARGIN + m_aButton.Image.Size.Width + PADDING, (Frame.Height - m_aBadgeView.Frame.Height)/2, width, m_aBadgeView.Frame.Height);
					return;
				}

				// The cell's FullWidth ends with MARGIN, so subtracting it and adding PADDING
				// places the badge PADDING after the end of the text.
				m_aBadgeView.Frame						= new CGRect(((ButtonCell)m_aButton.Cell).FullWidth() - MARGIN + PADDING, (Frame.Height - m_aBadgeView.Frame.Height)/2, width, m_aBadgeView.Frame.Height);
			}

			public nfloat FullWidth
			{
				get
				{
					// Example: icon 16, text 60, visible badge 20 gives 12+16+4+60+12 = 104 plus
					// 24 = 128; MinWidth is then 12+16+12 = 40 plus 24 = 64.
					nfloat badgewidth = m_aBadgeView.Hidden ? 0 : m_aBadgeView.Frame.Width + PADDING;
					return ((ButtonCell)m_aButton.Cell).FullWidth() + badgewidth;
				}
			}

			public nfloat MinWidth
			{
				get
				{
					nfloat badgewidth = m_aBadgeView.Hidden ? 0 : m_aBadgeView.Frame.Width + PADDING;
					return ((ButtonCell)m_aButton.Cell).MinWidth() + badgewidth;
				}
			}

			public bool Minimised
			{
				get => ((ButtonCell)m_aButton.Cell).Minimised;
				set => ((ButtonCell)m_aButton.Cell).Minimised = value;
			}

			public override void DrawRect(CGRect dirtyRect)
			{
				// Layout runs again before drawing so the badge follows any frame change made
				// since the last layout pass.
				_Layout();
				base.DrawRect(dirtyRect);
			}

			private class ButtonCell : NSButtonCell
			{
				public ButtonCell()
				{

				}

				public override CGSize CellSize {
					get {
						// SizeToFit uses this size: icon width, PADDING and the title width from
						// TextView.WidthOfText, without the MARGIN terms in FullWidth.
						return new CGSize(((Image != null) ? Image.Size.Width : 0) + PADDING + TextView.WidthOfText(Title, Font), base.CellSize.Height);
					}
				}

				public bool Minimised { get; set; }

				public override void DrawInteriorWithFrame (CGRect cellFrame, NSView inView)
				{
					// The icon and the text are each centered on their own height: the icon's size
					// and the font's bounding rect.
					int ypos_icon			= (int)(cellFrame.Height / 2 - Image.Size.Height / 2);
					int ypos_text			= (int)(cellFrame.Height / 2 - Font.BoundingRectForFont.Height / 2);

					NSGraphicsContext context = NSGraphicsContext.CurrentContext;
					CGSize ImageSize = new CGSize(Image.Size.Width, Image.Size.Height);
					CGPoint DrawPoint = new CGPoint(MARGIN, ypos_icon);

					// On draws Image and Off draws AlternateImage, both using Image's size as the
					// source rect.
					if(State == NSCellStateValue.On)
					{
						Image.Draw(new CGRect(DrawPoint,ImageSize), new CGRect(0,0,Image.Size.Width,Image.Size.Height) , NSCompositingOperation.SourceOver, 1, true, null);
					}
					else
					{
						AlternateImage.Draw(new CGRect(DrawPoint,ImageSize), new CGRect(0,0,Image.Size.Width,Image.Size.Height) , NSCompositingOperation.SourceOver, 1, true, null);
					}

					if(!Minimised)
					{
						// The text color is ShinyColorTextSecondary in either state.
						NSColor colorText = (State == NSCellStateValue.On) ? AppTheme.Singleton.ShinyColorTextSecondary : AppTheme.Singleton.ShinyColorTextSecondary;

						NSString ns_string2; NSDictionary dict;  CGRect FULLSIZE;
						ns_string2 = CreateString(Title, Font, colorText, out dict, out FULLSIZE);

						// This x offset matches the one in FullWidth, so the measured width and
						// the drawn text stay aligned.
						nfloat x_text			= MARGIN + Image.Size.Width + PADDING;
						CGRect draw_rect		= new CGRect(x_text , ypos_text , FULLSIZE.Size.Width, FULLSIZE.Size.Height);

						ns_string2.DrawInRect(draw_rect,dict);
					}
				}

				public nfloat FullWidth()
				{
					nfloat x_text = MARGIN + Image.Size.Width + PADDING;

					NSDictionary dict; CGRect FULLSIZE;
					NSString ns_string = CreateString(Title, Font, AppTheme.Singleton.ShinyColorTextSecondary,out dict,out FULLSIZE);

					return x_text + FULLSIZE.Width + MARGIN;
				}

				public nfloat MinWidth()
				{
					return	MARGIN + Image.Size.Width  + MARGIN;
				}

				private NSString CreateString(string sMessage, NSFont aFont, NSColor aColor, out NSDictionary aDict, out CGRect aFittedRect)
				{
					NSObject[] observe1     = new NSObject[2] { aFont, aColor  };
					NSObject[] observe2     = new NSObject[2] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor};

					aDict		= NSDictionary.FromObjectsAndKeys(observe1, observe2);
					NSString s	= new NSString(sMessage);

					// The 9999 by 9999 size leaves the text unconstrained; the result is rounded
					// up to whole points and its origin set to zero.
					aFittedRect	= s.BoundingRectWithSize(new CGSize(9999, 9999), NSStringDrawingOptions.UsesLineFragmentOrigin, aDict);
					aFittedRect	= new CGRect(CGPoint.Empty, new CGSize(Math.Ceiling(aFittedRect.Width), Math.Ceiling(aFittedRect.Height)));

					return s;
				}
			}
		}




		public void SetSelected(string sIdentifer)
		{
			foreach (string key in m_vButtons.Keys)
			{
				// An identifier that is not registered leaves every item Off with the unselected
				// styling.
				bool isSelectedController = key == sIdentifer;
				var aButton = m_vButtons[key];
				aButton.BackgroundColor = isSelectedController ? SelectionColor : UnSelectionColor;
				aButton.State = isSelectedController ? NSCellStateValue.On : NSCellStateValue.Off;
				aButton.DrawBorders = isSelectedController ? aButton.SelectionBorderSides : aButton.UnSelectionBorderSides;
			}

			// A new layout is needed because in compact mode the selected item gets the remaining
			// width.
			NeedsLayout = true;
		}

		public void SetBadgeText(string sIdentifer, string sBadgeText)
		{
			foreach (string key in m_vButtons.Keys)
			{
				// An unknown identifier changes nothing, unlike the dictionary indexer, which
				// would throw.
				if (key != sIdentifer)
					continue;

				m_vButtons[key].SetBadgeText(sBadgeText);
			}

			SetNeedsDisplayInRect(Frame);
		}

		private void AddItemLeft(NSView aView)
		{
			// 0 marks the first item, which starts at HMARGIN. Example: three 150-wide items land
			// at 24, 174 and 324.
			if (m_fNewItemPostionLeft == 0)
			{
				m_fNewItemPostionLeft = HMARGIN;
			}

			aView.SetFrameOrigin(new CGPoint(m_fNewItemPostionLeft, 0));
			base.AddSubview(aView);
			m_fNewItemPostionLeft += aView.Frame.Width;
		}

		private void AddItemRight(NSView aView)
		{
			if (m_fNewItemPostionRight == 0)
			{
				// The first item's right edge sits HMARGIN from the bar's right edge; with width
				// 1300, a 150-wide item goes to x = 1126.
				m_fNewItemPostionRight = Frame.Width - HMARGIN;
			}

			m_fNewItemPostionRight -= aView.Frame.Width;
			aView.SetFrameOrigin(new CGPoint(m_fNewItemPostionRight, 0));
			// MinXMargin keeps the item at a fixed distance from the right edge when the bar is
			// resized; these items are not in m_vButtons, so Layout leaves them alone.
			aView.AutoresizingMask = NSViewResizingMask.MinXMargin;
			base.AddSubview(aView);
		}
	}

}
