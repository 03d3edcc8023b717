using System;
using AppKit;
using CoreGraphics;
using Galvira.AppBase;
using Galvira.Forms.Elements;

namespace Galvira.Forms
	{
	/// <summary>
	/// Creates the plain controls (labels, fields, buttons) in the look of the forms.
	/// <see cref="FormComponentFactoryImpl"/> builds its form controls on these.
	/// </summary>
	public static class ElementFactory
		{
		/// <summary>
		/// Buttons and labels share a fixed height in points. Widths come from the caller or from
		/// SizeToFit.
		/// </summary>
		private const int BUTTONHEIGHT = 24;
		private const int IMAGEBUTTONSIZE = 24;
		private const int LABELHEIGHT = 17;

		/// <summary>
		/// A read-only label in the theme's primary text colour.
		/// </summary>
		/// <param name="sText">The text.</param>
		/// <param name="fSingleLine">True for one line (the default), false to wrap the text.</param>
		public static TextField CreateLabel(string sText, bool fSingleLine = true)
			{
			// A null text becomes an empty label. The zero width is a placeholder that SizeToFit
			// below replaces with the width of the text.
			TextField aLabel = new TextField
				{
				Font = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.BasicText),
				TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary,
				BackgroundColor = NSColor.Clear,
				Bordered = false,
				Bezeled = false,
				Editable = false,
				Selectable = false,
				DrawsBackground = false,
				StringValue = sText ?? string.Empty,
				Frame = new CGRect(0, 0, 0, LABELHEIGHT)
				};
			aLabel.PaddingLeft = 0;
			// A single-line label cuts long text with an ellipsis at the end instead of growing
			// taller.
			if (fSingleLine)
				{
				aLabel.Cell.Wraps = false;
				aLabel.Cell.UsesSingleLineMode = true;
				aLabel.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
				}
			else
				{
				SetMultiline(aLabel);
				}
			// Must run after the line settings, since they change the size the text needs.
			aLabel.SizeToFit();
			return aLabel;
			}

		/// <summary>
		/// A read-only label that wraps its text over several lines.
		/// </summary>
		public static TextField CreateMultiLineLabel(string sText)
			{
			return CreateLabel(sText, false);
			}

		/// <summary>
		/// Lets a text field wrap its text over several lines.
		/// </summary>
		public static void SetMultiline(NSTextField aTextField)
			{
			// A null field is ignored.
			if (aTextField == null)
				{
				return;
				}
			aTextField.Cell.Wraps = true;
			aTextField.Cell.UsesSingleLineMode = false;
			aTextField.Cell.LineBreakMode = NSLineBreakMode.ByWordWrapping;
			// Zero lifts the line limit, so the text wraps over as many lines as it needs.
			aTextField.MaximumNumberOfLines = 0;
			}

		/// <summary>
		/// An editable one-line text field.
		/// </summary>
		public static NSTextField CreateTextField()
			{
			TextField aTextField = new TextField
				{
				Font = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.BasicText),
				TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary,
				Editable = true,
				Selectable = true,
				Bezeled = true,
				BezelStyle = NSTextFieldBezelStyle.Square,
				StringValue = string.Empty
				};
			aTextField.Cell.Wraps = false;
			// Scrollable together with single-line mode lets long input scroll sideways instead of
			// wrapping.
			aTextField.Cell.Scrollable = true;
			aTextField.Cell.UsesSingleLineMode = true;
			return aTextField;
			}

		/// <summary>
		/// A read-only text field with an image left of its text.
		/// </summary>
		public static TextFieldImage CreateImageTextField()
			{
			TextFieldImage aTextField = new TextFieldImage
				{
				Font = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.BasicText),
				TextColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary,
				Editable = false,
				Selectable = true
				};
			return aTextField;
			}

		/// <summary>
		/// The forms' pop-up button (<see cref="FormComponentFactoryImpl.CreateNSPopUpButton()"/>).
		/// </summary>
		public static NSPopUpButton CreateNSPopUpButton()
			{
			// Delegates so both factories hand out the same kind of pop-up button.
			return FormComponentFactoryImpl.CreateNSPopUpButton();
			}

		/// <summary>
		/// A flat themed button with a text and an optional image.
		/// </summary>
		/// <param name="sText">The title.</param>
		/// <param name="aImage">The image left of the title, or null.</param>
		/// <param name="nWidth">The width of the button.</param>
		public static NSButton CreateTextShinyButton(string sText, NSImage aImage, int nWidth)
			{
			ShinyButton aButton = new ShinyButton(new CGRect(0, 0, nWidth, BUTTONHEIGHT))
				{
				Title = sText ?? string.Empty,
				Font = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.BasicText)
				};
			if (aImage != null)
				{
				aButton.Image = aImage;
				aButton.ImagePosition = NSCellImagePosition.ImageLeft;
				}
			return aButton;
			}

		/// <summary>
		/// A borderless button that shows only an image; its text (the hidden title) is also its tool tip and what accessibility reads.
		/// </summary>
		public static NSButton CreateImageButton(NSImage aImage, string sText)
			{
			// ImageOnly hides the title, but the same text still feeds the tool tip and the
			// accessibility label. A null text becomes empty.
			NSButton aButton = new NSButton(new CGRect(0, 0, IMAGEBUTTONSIZE, IMAGEBUTTONSIZE))
				{
				Image = aImage,
				Title = sText ?? string.Empty,
				ImagePosition = NSCellImagePosition.ImageOnly,
				BezelStyle = NSBezelStyle.RegularSquare,
				Bordered = false,
				ToolTip = sText ?? string.Empty,
				AccessibilityLabel = sText ?? string.Empty
				};
			aButton.SetButtonType(NSButtonType.MomentaryPushIn);
			return aButton;
			}

		/// <summary>
		/// A push button with a text.
		/// </summary>
		public static NSButton CreateTextButton(string sText)
			{
			// The width starts at zero; SizeToFit below widens the button to fit its title.
			NSButton aButton = new NSButton(new CGRect(0, 0, 0, BUTTONHEIGHT))
				{
				Title = sText ?? string.Empty,
				BezelStyle = NSBezelStyle.Rounded,
				Font = AppThemeImplBase<NSColor>.Singleton.GetFont(AppThemeFonts.BasicText)
				};
			aButton.SetButtonType(NSButtonType.MomentaryPushIn);
			aButton.SizeToFit();
			return aButton;
			}
		}
	}
