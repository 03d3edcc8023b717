// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSButtonCell : NSActionCell
	{
		string m_sTitle = "";
		NSImage m_aAlternateImage;

		public NSButtonCell() { }
		public NSButtonCell(string title) { m_sTitle = title ?? ""; }
		public NSButtonCell(NSImage image) : base(image) { }
		protected internal NSButtonCell(NativeHandle handle) : base(handle) { }

		public override string Title { get => m_sTitle; set => m_sTitle = value ?? ""; }
		public virtual string AlternateTitle { get; set; } = "";
		public virtual NSAttributedString AttributedTitle { get => new NSAttributedString(Title, Font); set => Title = value?.Value ?? ""; }
		public virtual NSImage AlternateImage { get => m_aAlternateImage; set => m_aAlternateImage = value; }
		public virtual NSCellImagePosition ImagePosition { get; set; } = NSCellImagePosition.NoImage;
		public virtual NSImageScale ImageScaling { get; set; } = NSImageScale.ProportionallyDown;
		public virtual NSBezelStyle BezelStyle { get; set; } = NSBezelStyle.Rounded;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual string KeyEquivalent { get; set; } = "";
		public virtual NSEventModifierMask KeyEquivalentModifierMask { get; set; }
		public virtual bool ShowsBorderOnlyWhileMouseInside { get; set; }
		/// <summary>
		/// ImageDimsWhenDisabled and Transparent are only stored here and change nothing, since
		/// nothing is drawn, while in AppKit they change how the button is rendered.
		/// </summary>
		public virtual bool ImageDimsWhenDisabled { get; set; } = true;
		public virtual bool Transparent { get; set; }
		internal NSButtonType ButtonType { get; private set; } = NSButtonType.MomentaryPushIn;

		public virtual void SetButtonType(NSButtonType aType)
		{
			ButtonType = aType;
			if (aType == NSButtonType.Switch || aType == NSButtonType.Radio)
				ImagePosition = NSCellImagePosition.ImageLeft;
		}

		/// <summary>A button's value is its state.</summary>
		public override string StringValue
		{
			get => ((int)State).ToString();
			set => State = int.TryParse(value, out int n) ? (n < 0 ? NSCellStateValue.Mixed : n > 0 ? NSCellStateValue.On : NSCellStateValue.Off) : NSCellStateValue.Off;
		}
		public override int IntValue { get => (int)State; set => StringValue = value.ToString(); }
		public override double DoubleValue { get => (int)State; set => StringValue = ((int)value).ToString(); }

		/// <summary>The next state after a click, by button type.</summary>
		internal void Toggle()
		{
			switch (ButtonType)
			{
				case NSButtonType.Switch:
				case NSButtonType.PushOnPushOff:
				case NSButtonType.Toggle:
				case NSButtonType.OnOff:
					State = State == NSCellStateValue.On ? NSCellStateValue.Off : State == NSCellStateValue.Off && AllowsMixedState ? NSCellStateValue.Mixed : NSCellStateValue.On;
					break;
				case NSButtonType.Radio:
					State = NSCellStateValue.On;
					break;
			}
		}

		/// <summary>
		/// The drawing methods draw nothing in this stub, unlike AppKit, where they render the
		/// image, title and bezel into the control view.
		/// </summary>
		public virtual void DrawImage(NSImage image, CGRect frame, NSView controlView) { }
		public virtual void DrawImage(CGRect frame, NSView controlView) { }
		public virtual void DrawTitle(CGRect frame, NSView controlView) { }
		/// <summary>
		/// Returns the given frame unchanged, whereas AppKit returns the rectangle the title was
		/// actually drawn in.
		/// </summary>
		public virtual CGRect DrawTitle(NSAttributedString title, CGRect frame, NSView controlView) => frame;
		public virtual void DrawBezelWithFrame(CGRect frame, NSView controlView) { }

		/// <summary>
		/// A rough size from TextMeasure plus fixed padding (28 points for a rounded push button,
		/// otherwise 4, and 8 in height), not AppKit's bezel metrics; for example an untitled
		/// checkbox with no image comes out 20 by 24, from the 16 by 16 default box plus 4 and 8.
		/// </summary>
		public override CGSize CellSize
		{
			get
			{
				CGSize aText = string.IsNullOrEmpty(Title) || ImagePosition == NSCellImagePosition.ImageOnly ? CGSize.Empty : TextMeasure.Size(Title, Font);
				CGSize aImage = ImagePosition == NSCellImagePosition.NoImage && ButtonType != NSButtonType.Switch && ButtonType != NSButtonType.Radio
					? CGSize.Empty : (Image?.Size ?? (ButtonType == NSButtonType.Switch || ButtonType == NSButtonType.Radio ? new CGSize(16, 16) : CGSize.Empty));
				nfloat nPad = BezelStyle == NSBezelStyle.Rounded && ButtonType == NSButtonType.MomentaryPushIn ? 28 : 4;
				return new CGSize(aText.Width + aImage.Width + (aText.Width > 0 && aImage.Width > 0 ? 4 : 0) + nPad, nfloat.Max(aText.Height, aImage.Height) + 8);
			}
		}
	}

	public partial class NSButton : NSControl
	{
		public NSButton() { }
		public NSButton(CGRect frameRect) : base(frameRect) { }
		protected internal NSButton(NativeHandle handle) : base(handle) { }

		protected override NSCell CreateCell() => new NSButtonCell();

		public static NSButton CreateButton(string title, NSImage image, Action action)
		{
			var aButton = new NSButton { Title = title, Image = image, ImagePosition = NSCellImagePosition.ImageLeft };
			aButton.SizeToFit();
			if (action != null)
				aButton.Activated += (s, e) => action();
			return aButton;
		}
		public static NSButton CreateButton(string title, Action action)
		{
			var aButton = new NSButton { Title = title };
			aButton.SizeToFit();
			if (action != null)
				aButton.Activated += (s, e) => action();
			return aButton;
		}
		public static NSButton CreateCheckbox(string title, Action action)
		{
			var aButton = new NSButton { Title = title };
			aButton.SetButtonType(NSButtonType.Switch);
			aButton.SizeToFit();
			if (action != null)
				aButton.Activated += (s, e) => action();
			return aButton;
		}

		NSButtonCell ButtonCell => Cell ?? throw new InvalidOperationException("The button's cell is not an NSButtonCell");

		/// <summary>The button's cell (an NSButtonCell).</summary>
		public new NSButtonCell Cell { get => base.Cell as NSButtonCell; set => base.Cell = value; }

		public virtual string Title { get => Cell.Title; set { Cell.Title = value; InvalidateIntrinsicContentSize(); } }
		public virtual string AlternateTitle { get => ButtonCell.AlternateTitle; set => ButtonCell.AlternateTitle = value; }
		public virtual NSAttributedString AttributedTitle { get => ButtonCell.AttributedTitle; set => ButtonCell.AttributedTitle = value; }
		public virtual NSImage Image { get => Cell.Image; set { Cell.Image = value; InvalidateIntrinsicContentSize(); } }
		public virtual NSImage AlternateImage { get => ButtonCell.AlternateImage; set => ButtonCell.AlternateImage = value; }
		public virtual NSCellImagePosition ImagePosition { get => ButtonCell.ImagePosition; set => ButtonCell.ImagePosition = value; }
		public virtual NSImageScale ImageScaling { get => ButtonCell.ImageScaling; set => ButtonCell.ImageScaling = value; }
		public virtual NSBezelStyle BezelStyle { get => ButtonCell.BezelStyle; set => ButtonCell.BezelStyle = value; }
		public virtual bool Bordered { get => Cell.Bordered; set => Cell.Bordered = value; }
		public virtual bool Transparent { get => ButtonCell.Transparent; set => ButtonCell.Transparent = value; }
		public virtual NSCellStateValue State { get => Cell.State; set => Cell.State = value; }
		public virtual bool AllowsMixedState { get => Cell.AllowsMixedState; set => Cell.AllowsMixedState = value; }
		public virtual string KeyEquivalent { get => ButtonCell.KeyEquivalent; set => ButtonCell.KeyEquivalent = value; }
		public virtual NSEventModifierMask KeyEquivalentModifierMask { get => ButtonCell.KeyEquivalentModifierMask; set => ButtonCell.KeyEquivalentModifierMask = value; }
		public virtual bool ShowsBorderOnlyWhileMouseInside { get => ButtonCell.ShowsBorderOnlyWhileMouseInside; set => ButtonCell.ShowsBorderOnlyWhileMouseInside = value; }
		/// <summary>
		/// ContentTintColor and BezelColor are only stored here; nothing reads them, while AppKit
		/// tints the button with them.
		/// </summary>
		public virtual NSColor ContentTintColor { get; set; }
		public virtual NSColor BezelColor { get; set; }
		public virtual void SetButtonType(NSButtonType aType) => ButtonCell.SetButtonType(aType);

		/// <summary>A click: switches the state by button type, then raises Activated.</summary>
		public override void PerformClick(NSObject sender)
		{
			if (!Enabled)
				return;
			Cell?.Toggle();
			OnActivated();
		}

		/// <summary>Return/Escape key equivalents (“\r”, “\u001b”) press the button.</summary>
		public override bool PerformKeyEquivalent(NSEvent theEvent)
		{
			if (Enabled && !Hidden && !string.IsNullOrEmpty(KeyEquivalent) && theEvent.CharactersIgnoringModifiers == KeyEquivalent
				&& (theEvent.ModifierFlags & NSEventModifierMask.DeviceIndependentModifierFlagsMask & ~NSEventModifierMask.NumericPadKeyMask & ~NSEventModifierMask.FunctionKeyMask) == KeyEquivalentModifierMask)
			{
				PerformClick(this);
				return true;
			}
			return base.PerformKeyEquivalent(theEvent);
		}
	}
}
