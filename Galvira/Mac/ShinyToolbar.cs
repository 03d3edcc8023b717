using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;

namespace Galvira.Mac
	{
	/// <summary>
	/// A bar of buttons: some aligned to the left edge, some to the right edge (the first added is outermost).
	/// </summary>
	public class ShinyToolbar : NSView
		{
		/// <summary>
		/// Default height of the bar.
		/// </summary>
		public static readonly nfloat DEFAULTHEIGHT = 44;

		/// <summary>
		/// Space between the buttons.
		/// </summary>
		public const int BUTTONSPACING = 8;

		private readonly List<NSButton> m_vLeftButtons = new List<NSButton>();
		private readonly List<NSButton> m_vRightButtons = new List<NSButton>();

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
		/// Least width of a text button.
		/// </summary>
		public nfloat DefaultTextButtonWidth { get; set; } = 80;

		/// <summary>
		/// Width of the bar.
		/// </summary>
		public nfloat Width
			{
			get { return Frame.Width; }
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
			return _AddButton(m_vRightButtons, sTitle, null, fnClick);
			}

		/// <summary>
		/// Adds a text button at the left; <paramref name="fnClick"/> runs when it is pressed.
		/// </summary>
		public NSButton AddLeftTextToolBarButton(string sTitle, EventHandler fnClick)
			{
			return _AddButton(m_vLeftButtons, sTitle, null, fnClick);
			}

		/// <summary>
		/// Adds an image button (with an optional title) at the left; <paramref name="fnClick"/> runs when it is pressed.
		/// </summary>
		public NSButton AddLeftImageToolBarButton(string sTitle, NSImage aImage, EventHandler fnClick)
			{
			return _AddButton(m_vLeftButtons, sTitle, aImage, fnClick);
			}

		/// <summary>
		/// Places the buttons.
		/// </summary>
		public override void Layout()
			{
			base.Layout();
			_LayoutButtons();
			}

		/// <summary>
		/// Places the buttons after a change of size.
		/// </summary>
		public override void ResizeSubviewsWithOldSize(CGSize aOldSize)
			{
			base.ResizeSubviewsWithOldSize(aOldSize);
			_LayoutButtons();
			}

		private NSButton _AddButton(List<NSButton> vButtons, string sTitle, NSImage aImage, EventHandler fnClick)
			{
			var aButton = new NSButton();
			aButton.SetButtonType(NSButtonType.MomentaryPushIn);
			aButton.BezelStyle = NSBezelStyle.Rounded;
			aButton.Title = sTitle ?? string.Empty;
			if (aImage != null)
				{
				aButton.Image = aImage;
				aButton.ImagePosition = string.IsNullOrEmpty(sTitle) ? NSCellImagePosition.ImageOnly : NSCellImagePosition.ImageLeft;
				}
			if (fnClick != null)
				{
				aButton.Activated += fnClick;
				}

			vButtons.Add(aButton);
			AddSubview(aButton);
			_LayoutButtons();
			return aButton;
			}

		private void _LayoutButtons()
			{
			nfloat nLeft = HMARGIN;
			foreach (NSButton aButton in m_vLeftButtons)
				{
				CGSize aSize = _ButtonSize(aButton);
				aButton.Frame = new CGRect(nLeft, (Frame.Height - aSize.Height) / 2, aSize.Width, aSize.Height);
				nLeft += aSize.Width + BUTTONSPACING;
				}

			nfloat nRight = Frame.Width - HMARGIN;
			foreach (NSButton aButton in m_vRightButtons)
				{
				CGSize aSize = _ButtonSize(aButton);
				nRight -= aSize.Width;
				aButton.Frame = new CGRect(nRight, (Frame.Height - aSize.Height) / 2, aSize.Width, aSize.Height);
				nRight -= BUTTONSPACING;
				}
			}

		private CGSize _ButtonSize(NSButton aButton)
			{
			aButton.SizeToFit();
			nfloat nWidth = aButton.Frame.Width;
			if (!string.IsNullOrEmpty(aButton.Title) && nWidth < DefaultTextButtonWidth)
				{
				nWidth = DefaultTextButtonWidth;
				}
			return new CGSize(nWidth, aButton.Frame.Height);
			}
		}
	}
