/*
 * Shows a category name as a borderless, wrapping button whose title is underlined while the
 * pointer is over it. Clicking it, or invoking it programmatically, raises the Clicked event. The
 * title is rebuilt as an attributed string whenever the text, the colour or the hover state
 * changes. A tracking area set up in the constructor delivers the enter and exit events that
 * switch the underline on and off. The accessibility label follows the category text and falls
 * back to a generic category name when the text is empty.
 */
using System.Collections.Generic;
using System.Drawing;
using CoreGraphics;
using AppKit;
using Foundation;
using Galvira.AppBase;
using Galvira.FinModel;

namespace Galvira.MacBackingShared
{
	public class CategoryTableCellControl : NSButton 
	{
		/// <summary>
		/// Draws the title at the view's origin with the given frame's size, so the frame's offset
		/// is ignored. Returns the frame unchanged.
		/// </summary>
		class CustomCell : NSButtonCell
		{
			public CustomCell()
			{
			}

			public override CGRect DrawTitle(NSAttributedString title, CGRect frame, NSView controlView)
			{
				if (title != null)
				{
					title.DrawString(new CGRect(CGPoint.Empty, frame.Size));
				}

				return frame;
			}
		}
			
		/// <summary>
		/// Raised with empty args by both MouseDown and PerformClick; a plain delegate field, so
		/// callers assign or combine handlers directly.
		/// </summary>
		public System.EventHandler	Clicked;

		private string m_sCategoryText = string.Empty;

		/// <summary>
		/// Initialised once from the theme singleton when the control is created.
		/// </summary>
		AppKit.NSColor	aTextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary; 

		public CategoryTableCellControl(RectangleF aFrame) : base((CGRect)aFrame)
		{
			this.AutoresizesSubviews = true;
			this.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
			this.AcceptsTouchEvents = true;
			this.WantsLayer = true;
			// The custom cell replaces the default one, so the wrap, background and border
			// settings below must come after this line to land on it.
			base.Cell = new CustomCell();
			base.Cell.Wraps = true;
			base.Cell.BackgroundColor = NSColor.Clear;
			base.Cell.Bordered = false;
			this.Font =  AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.ToolTip);

			_CreateTrackingArea();
			_SetAccessibilty();
		}

		public override void PerformClick(NSObject sender)
		{
			OnActivated();
		}

		/// <summary>
		/// Raises Clicked on press without calling base, so the normal button tracking and
		/// highlight are skipped.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
		{
			OnActivated();
		}
			
		private void OnActivated()
		{
			if (Clicked != null)
			{
				Clicked(this, System.EventArgs.Empty);
			}
		}

		public string CategoryText
		{
			get { return m_sCategoryText; }
			set
			{
				// Re-applies non-hovered styling, so a change made while the pointer is inside
				// drops the underline until the next enter event.
				m_sCategoryText = value;
				_SetAttrbutedText(false);
				_SetAccessibilty();
			}
		}

		public NSColor TextColor
		{
			get { return aTextColor; }
			set 
			{ 
				aTextColor = value; 

				_SetAttrbutedText(false);
			}
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			_SetAttrbutedText(true);
			base.MouseEntered(theEvent);
			SetNeedsDisplay();
		}

		public override void MouseExited(NSEvent theEvent)
		{
			_SetAttrbutedText(false);
			base.MouseExited(theEvent);
			SetNeedsDisplay();
		}

		/// <summary>
		/// Values and keys are paired by list position, so each Add on one list needs a matching
		/// Add on the other. The attributed title carries its own 12-point system font, and that
		/// font is what the title is drawn with.
		/// </summary>
		void _SetAttrbutedText(bool fHovered)
		{
			var text = CategoryText;
			var textcolor = TextColor;

			NSMutableParagraphStyle aStyle = new NSMutableParagraphStyle();
			aStyle.LineBreakMode = NSLineBreakMode.ByWordWrapping;

			var aDict = new List<NSObject>();
			aDict.Add(textcolor);
			aDict.Add(NSColor.Clear);
			aDict.Add(aStyle);
			aDict.Add(NSFont.SystemFontOfSize(12));

			var aKeys = new List<NSObject>();
			aKeys.Add(NSStringAttributeKey.ForegroundColor);
			aKeys.Add(NSStringAttributeKey.BackgroundColor);
			aKeys.Add(NSStringAttributeKey.ParagraphStyle);
			aKeys.Add(NSStringAttributeKey.Font);

			if (fHovered)
			{
				// A value of 1 is the single-line underline style.
				aDict.Add(new NSNumber(1)); //UnderlineStyle
				aKeys.Add(NSStringAttributeKey.UnderlineStyle);
			}

			var attributes = NSDictionary.FromObjectsAndKeys(aDict.ToArray(), aKeys.ToArray());

			var str = new NSAttributedString(text, attributes);

			AttributedTitle = str;
		}

		void _CreateTrackingArea()
		{
			// InVisibleRect makes the area follow the visible rect, so the Bounds passed below
			// need not stay current as the control resizes.
			NSTrackingAreaOptions nOptions = NSTrackingAreaOptions.MouseEnteredAndExited
								| NSTrackingAreaOptions.ActiveInActiveApp
								| NSTrackingAreaOptions.AssumeInside
								| NSTrackingAreaOptions.InVisibleRect;

			var aTrackingArea = new NSTrackingArea(this.Bounds, nOptions, this, null);

			this.AddTrackingArea(aTrackingArea);
		}

		private void _SetAccessibilty()
		{
			if (!string.IsNullOrEmpty(m_sCategoryText))
			{
				Cell.AccessibilityLabel = Txt.Format("CategoryTableCellControl_CategoryIconToolTip", m_sCategoryText);
			}
			else
			{
				Cell.AccessibilityLabel = Txt.Format("CategoryTableCellControl_CategoryIconToolTip", Categories.NeedCategoryName);
			}
		}

	}
}
