/*
 * Builds a transient popover 200 wide that shows a centred message in the field-error font. The
 * height is 75 unless the measured text plus 16-pt margins on top and bottom needs more. For
 * example, the text width is 200 − 32 = 168, and text 60 high gives a popover 92 high. The popover
 * is only created here, and the caller shows it.
 */
using System;
using AppKit;
using Foundation;
using Galvira.Forms.Elements;
using CoreGraphics;
using Galvira.AppBase;

namespace Galvira.Forms
{
	public static class PopoverHelper
	{
		public static NSPopover GetMandatoryPopover(string sMsg)
		{
			var border = 16f;
			var width = 200 - 2 * border;
			float popupHeight = 75;
			
			var aFont = AppTheme.Singleton.GetFont(AppThemeFonts.FIELD_ERROR);
			var aHeight = TextView.HeightOfText(sMsg, (nfloat)width, aFont);
			// The height only grows, so short messages keep the 75 minimum.
			if (popupHeight < aHeight + 2 * border)
			{
				popupHeight = (float) aHeight + 2 * border;
			}
			NSViewController aController =new NSViewController();
			aController.View = new FlippedView(true) {Frame = new CGRect (0, 0, 200, popupHeight)};
			var aText = new NSTextField() {
				Frame = new CGRect (border, border, width, aHeight),
				Bordered = false,
				Selectable = false,
				Alignment = NSTextAlignment.Center,
				AutoresizingMask = NSViewResizingMask.MaxXMargin,
				StringValue = sMsg??string.Empty,
				BackgroundColor=NSColor.Clear,
				Font = aFont
			};

			aController.View.AddSubview(aText);
			
			// Transient behaviour makes the popover close when the user interacts outside it.
			var aMandatoryPopup = new NSPopover() {
				Behavior = NSPopoverBehavior.Transient,
				ContentViewController = aController
			};
			
			return aMandatoryPopup;
		}
	}
}
