using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;

namespace Galvira.Mac
	{
	/// <summary>
	/// A bar of buttons and other items: some aligned to the left edge, some to the right edge (the first added is outermost).
	/// Buttons are text buttons, image buttons (their text is the tooltip), toggle buttons (on/off) and pop-up buttons with a menu.
	/// </summary>
	public class ShinyToolbar : NSView
		{
		/// <summary>
		/// Default height of the bar.
		/// </summary>
		public static readonly nfloat DEFAULTHEIGHT = 44;

		/// <summary>
		/// Default height of an item in the bar (a search field, a pop-up button).
		/// </summary>
		public static readonly nfloat DEFAULITEMHEIGHT = 28;

		/// <summary>
		/// Space between the buttons.
		/// </summary>
		public const int BUTTONSPACING = 8;

		/// <summary>
		/// Left items are placed from the left margin inward and right items from the right margin
		/// inward, each in the order added, so the first added sits nearest its edge.
		/// </summary>
		private readonly List<ToolbarEntry> m_vLeftItems = new List<ToolbarEntry>();
		private readonly List<ToolbarEntry> m_vRightItems = new List<ToolbarEntry>();

		/// <summary>
		/// Creates an empty bar of the default height.
		/// </summary>
		public ShinyToolbar() : base(new CGRect(0, 0, 400, DEFAULTHEIGHT))
			{
			}

		/// <summary>
		/// Margin at the left and right edge.
		/// </summary>
		public nfloat HMARGIN { get; set; } = 16;

		/// <summary>
		/// Space between the items.
		/// </summary>
		public nfloat PADDING { get; set; } = BUTTONSPACING;

		/// <summary>
		/// Least width of a text button.
		/// </summary>
		public nfloat DefaultTextButtonWidth { get; set; } = 80;

		/// <summary>
		/// Colour of the line along the top edge (null: none).
		/// </summary>
		public NSColor BorderTopColor { get; set; }

		/// <summary>
		/// Width of the bar.
		/// </summary>
		public nfloat Width
			{
			get { return Frame.Width; }
			// SetFrameSize keeps the origin, so the bar grows or shrinks to the right (for Width)
			// or upward (for Height).
			set { SetFrameSize(new CGSize(value, Frame.Height)); }
			}

		/// <summary>
		/// Height of the bar.
		/// </summary>
		public nfloat Height
			{
			get { return Frame.Height; }
			set { SetFrameSize(new CGSize(Frame.Width, value)); }
			}

		/// <summary>
		/// Adds a text button at the right; <paramref name="fnClick"/> runs when it is pressed.
		/// </summary>
		public NSButton AddRightTextToolBarButton(string sTitle, EventHandler fnClick)
			{
			return _AddButton(m_vRightItems, sTitle, null, null, fnClick);
			}

		/// <summary>
		/// Adds a text button at the left; <paramref name="fnClick"/> runs when it is pressed.
		/// </summary>
		public NSButton AddLeftTextToolBarButton(string sTitle, EventHandler fnClick)
			{
			return _AddButton(m_vLeftItems, sTitle, null, null, fnClick);
			}

		/// <summary>
		/// Adds an image button (with an optional title) at the left; <paramref name="fnClick"/> runs when it is pressed.
		/// </summary>
		public NSButton AddLeftImageToolBarButton(string sTitle, NSImage aImage, EventHandler fnClick)
			{
			return _AddButton(m_vLeftItems, sTitle, aImage, null, fnClick);
			}

		/// <summary>
		/// Adds an image button at the right, <paramref name="sToolTip"/> its tooltip; <paramref name="fnClick"/> (may be null) runs when it is pressed.
		/// </summary>
		public NSButton AddRightImageToolBarButton(string sToolTip, NSImage aImage, EventHandler fnClick)
			{
			return _AddButton(m_vRightItems, null, aImage, sToolTip, fnClick);
			}

		/// <summary>
		/// Adds an image toggle button at the right, on or off; a press switches it and runs <paramref name="fnClick"/>.
		/// </summary>
		public NSButton AddRightToggleImageButton(string sToolTip, NSImage aImage, bool fOn, EventHandler fnClick)
			{
			return _AddToggle(m_vRightItems, null, aImage, sToolTip, fOn, fnClick);
			}

		/// <summary>
		/// Adds a text toggle button at the left, on or off; a press switches it and runs <paramref name="fnClick"/>.
		/// </summary>
		public NSButton AddLeftToggleTextButton(string sTitle, bool fOn, EventHandler fnClick)
			{
			return _AddToggle(m_vLeftItems, sTitle, null, null, fOn, fnClick);
			}

		/// <summary>
		/// Adds a text toggle button at the right, on or off; a press switches it and runs <paramref name="fnClick"/>.
		/// </summary>
		public NSButton AddRightToggleTextButton(string sTitle, bool fOn, EventHandler fnClick)
			{
			return _AddToggle(m_vRightItems, sTitle, null, null, fOn, fnClick);
			}

		/// <summary>
		/// Sets a toggle button on or off (without running its handler).
		/// </summary>
		/// <param name="aButton">A toggle button of the bar</param>
		/// <param name="fOn">On or off</param>
		/// <param name="fAnimate">True: the change is animated (where the bar animates)</param>
		public void SetToggleButtonState(NSButton aButton, bool fOn, bool fAnimate = true)
			{
			// Setting State in code doesn't send Activated, so the button's handler doesn't run.
			if (aButton != null)
				{
				aButton.State = fOn ? NSCellStateValue.On : NSCellStateValue.Off;
				}
			}

		/// <summary>
		/// Adds space after the left items (a negative width draws the next item nearer).
		/// </summary>
		public void AddLeftSpacer(nfloat nWidth)
			{
			// A spacer entry has no item; only its Space is used, and no PADDING is added after
			// it.
			m_vLeftItems.Add(new ToolbarEntry(null, nWidth));
			_LayoutItems();
			}

		/// <summary>
		/// Creates a pop-up button with a menu (not added to the bar); its title and image show when it pulls down.
		/// </summary>
		public NSPopUpButton CreatePopupButton(NSMenu aMenu, string sTitle, NSImage aImage)
			{
			// Created as a pull-down button (true), so the title shows on the closed button. The
			// bar uses this frame as the button's size, because pop-ups are never sized to fit.
			var aButton = new NSPopUpButton(new CGRect(0, 0, DefaultTextButtonWidth, DEFAULITEMHEIGHT), true);
			aButton.Menu = aMenu ?? new NSMenu();
			aButton.Title = sTitle ?? string.Empty;
			if (aImage != null)
				{
				aButton.Image = aImage;
				}
			// Unlike _AddButton, the tooltip is set even when sTitle is null or empty.
			aButton.ToolTip = sTitle;
			return aButton;
			}

		/// <summary>
		/// Adds a pop-up button with a menu at the left.
		/// </summary>
		public NSPopUpButton AddLeftToolBarPopUpButton(NSMenu aMenu, string sTitle, NSImage aImage)
			{
			NSPopUpButton aButton = CreatePopupButton(aMenu, sTitle, aImage);
			AddLeftToolBarItem(aButton);
			return aButton;
			}

		/// <summary>
		/// Adds a pop-up button with a menu at the right.
		/// </summary>
		public NSPopUpButton AddRightToolBarPopUpButton(NSMenu aMenu, string sTitle, NSImage aImage)
			{
			NSPopUpButton aButton = CreatePopupButton(aMenu, sTitle, aImage);
			AddRightToolBarItem(aButton);
			return aButton;
			}

		/// <summary>
		/// Adds a view (a search field, a pop-up button) at the left.
		/// </summary>
		public void AddLeftToolBarItem(NSView aItem)
			{
			_AddItem(m_vLeftItems, aItem);
			}

		/// <summary>
		/// Adds a view at the right.
		/// </summary>
		public void AddRightToolBarItem(NSView aItem)
			{
			_AddItem(m_vRightItems, aItem);
			}

		/// <summary>
		/// Gives a button of a bar another image.
		/// </summary>
		public static void SetImage(NSImage aImage, NSButton aButton)
			{
			if (aButton != null)
				{
				aButton.Image = aImage;
				}
			}

		/// <summary>
		/// Places the items.
		/// </summary>
		public override void Layout()
			{
			base.Layout();
			_LayoutItems();
			}

		/// <summary>
		/// Places the items after a change of size.
		/// </summary>
		public override void ResizeSubviewsWithOldSize(CGSize aOldSize)
			{
			base.ResizeSubviewsWithOldSize(aOldSize);
			_LayoutItems();
			}

		private NSButton _AddToggle(List<ToolbarEntry> vItems, string sTitle, NSImage aImage, string sToolTip, bool fOn, EventHandler fnClick)
			{
			NSButton aButton = _AddButton(vItems, sTitle, aImage, sToolTip, fnClick);
			// The toggle type is set after _AddButton has already added and placed the button. The
			// type doesn't change the fitted size used for layout.
			aButton.SetButtonType(NSButtonType.PushOnPushOff);
			aButton.State = fOn ? NSCellStateValue.On : NSCellStateValue.Off;
			return aButton;
			}

		private NSButton _AddButton(List<ToolbarEntry> vItems, string sTitle, NSImage aImage, string sToolTip, EventHandler fnClick)
			{
			var aButton = new NSButton();
			aButton.SetButtonType(NSButtonType.MomentaryPushIn);
			aButton.BezelStyle = NSBezelStyle.Rounded;
			aButton.Title = sTitle ?? string.Empty;
			if (aImage != null)
				{
				aButton.Image = aImage;
				// With an image, a button with no title shows only the image; otherwise the image
				// sits left of the title.
				aButton.ImagePosition = string.IsNullOrEmpty(sTitle) ? NSCellImagePosition.ImageOnly : NSCellImagePosition.ImageLeft;
				}
			if (!string.IsNullOrEmpty(sToolTip))
				{
				aButton.ToolTip = sToolTip;
				aButton.AccessibilityLabel = sToolTip;
				}
			if (fnClick != null)
				{
				// A null handler leaves the button with no action.
				aButton.Activated += fnClick;
				}
			_AddItem(vItems, aButton);
			return aButton;
			}

		private void _AddItem(List<ToolbarEntry> vItems, NSView aItem)
			{
			// A null item is ignored and nothing is added.
			if (aItem == null)
				{
				return;
				}
			// A real item's entry has Space 0; the gap after it comes from PADDING.
			vItems.Add(new ToolbarEntry(aItem, 0));
			AddSubview(aItem);
			_LayoutItems();
			}

		private void _LayoutItems()
			{
			nfloat nLeft = HMARGIN;
			foreach (ToolbarEntry aEntry in m_vLeftItems)
				{
				if (aEntry.Item == null)
					{
					nLeft += aEntry.Space;
					continue;
					}
				CGSize aSize = _ItemSize(aEntry.Item);
				// Items are centred vertically. Example: bar 44 high, item 28 high, y = 8.
				aEntry.Item.Frame = new CGRect(nLeft, (Frame.Height - aSize.Height) / 2, aSize.Width, aSize.Height);
				// Example: HMARGIN 16, PADDING 8, buttons 80 and 40 wide give x = 16 and x = 104;
				// the next item starts at 152.
				nLeft += aSize.Width + PADDING;
				}

			// Each right item's right edge sits at nRight. Example: bar 400 wide, HMARGIN 16,
			// first item 30 wide at x 354; the next item's right edge is at 346.
			nfloat nRight = Frame.Width - HMARGIN;
			foreach (ToolbarEntry aEntry in m_vRightItems)
				{
				CGSize aSize = _ItemSize(aEntry.Item);
				nRight -= aSize.Width;
				aEntry.Item.Frame = new CGRect(nRight, (Frame.Height - aSize.Height) / 2, aSize.Width, aSize.Height);
				nRight -= PADDING;
				}
			}

		private CGSize _ItemSize(NSView aItem)
			{
			// Views that aren't buttons, and pop-up buttons, keep their current frame size. Other
			// buttons are sized to fit before every layout.
			if (!(aItem is NSButton aButton) || aItem is NSPopUpButton)
				{
				return aItem.Frame.Size;
				}
			aButton.SizeToFit();
			nfloat nWidth = aButton.Frame.Width;
			// Titled buttons are widened to at least DefaultTextButtonWidth. Example: fitted at
			// 52, laid out at 80. Image-only buttons keep their fitted width.
			if (!string.IsNullOrEmpty(aButton.Title) && nWidth < DefaultTextButtonWidth)
				{
				nWidth = DefaultTextButtonWidth;
				}
			return new CGSize(nWidth, aButton.Frame.Height);
			}

		/// <summary>An item of one side of the bar, or a space (no item).</summary>
		private sealed class ToolbarEntry
			{
			public ToolbarEntry(NSView aItem, nfloat nSpace)
				{
				Item = aItem;
				Space = nSpace;
				}

			public NSView Item { get; }

			public nfloat Space { get; }
			}
		}
	}
