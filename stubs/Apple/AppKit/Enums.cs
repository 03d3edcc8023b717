// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;

namespace AppKit
{
	[Flags]
	public enum NSViewResizingMask : ulong
	{
		NotSizable = 0,
		MinXMargin = 1,
		WidthSizable = 2,
		MaxXMargin = 4,
		MinYMargin = 8,
		HeightSizable = 16,
		MaxYMargin = 32,
	}

	public enum NSBezelStyle : ulong
	{
		Rounded = 1,
		RegularSquare = 2,
		Disclosure = 5,
		ShadowlessSquare = 6,
		Circular = 7,
		TexturedSquare = 8,
		HelpButton = 9,
		SmallSquare = 10,
		TexturedRounded = 11,
		RoundRect = 12,
		Recessed = 13,
		RoundedDisclosure = 14,
		Inline = 15,
	}

	public enum NSButtonType : ulong
	{
		MomentaryLightButton = 0,
		PushOnPushOff = 1,
		Toggle = 2,
		Switch = 3,
		Radio = 4,
		MomentaryChange = 5,
		OnOff = 6,
		MomentaryPushIn = 7,
		Accelerator = 8,
		MultiLevelAccelerator = 9,
	}

	public enum NSCellStateValue : long
	{
		Mixed = -1,
		Off = 0,
		On = 1,
	}

	[Flags]
	public enum NSWindowStyle : ulong
	{
		Borderless = 0,
		Titled = 1,
		Closable = 2,
		Miniaturizable = 4,
		Resizable = 8,
		Utility = 16,
		DocModal = 64,
		NonactivatingPanel = 128,
		TexturedBackground = 256,
		Unscaled = 2048,
		UnifiedTitleAndToolbar = 4096,
		Hud = 8192,
		FullScreenWindow = 16384,
		FullSizeContentView = 32768,
	}

	public enum NSBackingStore : ulong
	{
		Retained = 0,
		Nonretained = 1,
		Buffered = 2,
	}

	public enum NSWindowLevel : long
	{
		Normal = 0,
		Floating = 3,
		Submenu = 3,
		TornOffMenu = 3,
		ModalPanel = 8,
		Dock = 20,
		MainMenu = 24,
		Status = 25,
		PopUpMenu = 101,
		ScreenSaver = 1000,
	}

	public enum NSWindowOrderingMode : long
	{
		Below = -1,
		Out = 0,
		Above = 1,
	}

	[Flags]
	public enum NSDragOperation : ulong
	{
		None = 0,
		Copy = 1,
		Link = 2,
		Generic = 4,
		Private = 8,
		AllObsolete = 15,
		Move = 16,
		Delete = 32,
		All = ulong.MaxValue,
	}

	[Flags]
	public enum NSEventModifierMask : ulong
	{
		AlphaShiftKeyMask = 65536,
		ShiftKeyMask = 131072,
		ControlKeyMask = 262144,
		AlternateKeyMask = 524288,
		CommandKeyMask = 1048576,
		NumericPadKeyMask = 2097152,
		HelpKeyMask = 4194304,
		FunctionKeyMask = 8388608,
		DeviceIndependentModifierFlagsMask = 4294901760,
	}

	public enum NSEventType : ulong
	{
		LeftMouseDown = 1,
		LeftMouseUp = 2,
		RightMouseDown = 3,
		RightMouseUp = 4,
		MouseMoved = 5,
		LeftMouseDragged = 6,
		RightMouseDragged = 7,
		MouseEntered = 8,
		MouseExited = 9,
		KeyDown = 10,
		KeyUp = 11,
		FlagsChanged = 12,
		AppKitDefined = 13,
		SystemDefined = 14,
		ApplicationDefined = 15,
		Periodic = 16,
		CursorUpdate = 17,
		ScrollWheel = 22,
	}

	public enum NSTextAlignment : ulong
	{
		Left = 0,
		Right = 1,
		Center = 2,
		Justified = 3,
		Natural = 4,
	}

	public enum NSLineBreakMode : ulong
	{
		ByWordWrapping = 0,
		CharWrapping = 1,
		Clipping = 2,
		TruncatingHead = 3,
		TruncatingTail = 4,
		TruncatingMiddle = 5,
	}

	public enum NSImageScale : ulong
	{
		ProportionallyDown = 0,
		AxesIndependently = 1,
		None = 2,
		ProportionallyUpOrDown = 3,
	}

	public enum NSCompositingOperation : ulong
	{
		Clear = 0,
		Copy = 1,
		SourceOver = 2,
		SourceIn = 3,
		SourceOut = 4,
		SourceAtop = 5,
		DestinationOver = 6,
		DestinationIn = 7,
		DestinationOut = 8,
		DestinationAtop = 9,
		Xor = 10,
		PlusDarker = 11,
		Highlight = 12,
		PlusLighter = 13,
		Multiply = 14,
		Screen = 15,
		Overlay = 16,
		Darken = 17,
		Lighten = 18,
		ColorDodge = 19,
		ColorBurn = 20,
		SoftLight = 21,
		HardLight = 22,
		Difference = 23,
		Exclusion = 24,
		Hue = 25,
		Saturation = 26,
		Color = 27,
		Luminosity = 28,
	}

	public enum NSBorderType : ulong
	{
		NoBorder = 0,
		LineBorder = 1,
		BezelBorder = 2,
		GrooveBorder = 3,
	}

	public enum NSCellImagePosition : ulong
	{
		NoImage = 0,
		ImageOnly = 1,
		ImageLeft = 2,
		ImageRight = 3,
		ImageBelow = 4,
		ImageAbove = 5,
		ImageOverlaps = 6,
		ImageLeading = 7,
		ImageTrailing = 8,
	}

	public enum NSFocusRingType : ulong
	{
		Default = 0,
		None = 1,
		Exterior = 2,
	}

	[Flags]
	public enum NSFontTraitMask : ulong
	{
		Italic = 1,
		Bold = 2,
		Unbold = 4,
		NonStandardCharacterSet = 8,
		Narrow = 16,
		Expanded = 32,
		Condensed = 64,
		SmallCaps = 128,
		Poster = 256,
		Compressed = 512,
		FixedPitch = 1024,
		Unitalic = 16777216,
	}

	public enum NSPopoverBehavior : long
	{
		ApplicationDefined = 0,
		Transient = 1,
		Semitransient = 2,
	}

	public enum NSRectEdge : ulong
	{
		MinXEdge = 0,
		MinYEdge = 1,
		MaxXEdge = 2,
		MaxYEdge = 3,
	}

	[Flags]
	public enum NSStringDrawingOptions : long
	{
		UsesLineFragmentOrigin = 1,
		UsesFontLeading = 2,
		DisableScreenFontSubstitution = 4,
		UsesDeviceMetrics = 8,
		OneShot = 16,
		TruncatesLastVisibleLine = 32,
	}

	[Flags]
	public enum NSTableColumnResizing : ulong
	{
		None = 0,
		Autoresizing = 1,
		UserResizing = 2,
		UserResizingMask = UserResizing,
	}

	public enum NSTableViewDropOperation : ulong
	{
		On = 0,
		Above = 1,
	}

	[Flags]
	public enum NSTableViewGridStyle : ulong
	{
		None = 0,
		SolidVerticalLine = 1,
		SolidHorizontalLine = 2,
		DashedHorizontalGridLine = 8,
	}

	public enum NSTableViewSelectionHighlightStyle : long
	{
		None = -1,
		Regular = 0,
		SourceList = 1,
	}

	public enum NSTextFieldBezelStyle : ulong
	{
		Square = 0,
		Rounded = 1,
	}

	public enum NSToolbarDisplayMode : ulong
	{
		Default = 0,
		IconAndLabel = 1,
		Icon = 2,
		Label = 3,
	}

	[Flags]
	public enum NSTrackingAreaOptions : ulong
	{
		MouseEnteredAndExited = 1,
		MouseMoved = 2,
		CursorUpdate = 4,
		ActiveWhenFirstResponder = 16,
		ActiveInKeyWindow = 32,
		ActiveInActiveApp = 64,
		ActiveAlways = 128,
		AssumeInside = 256,
		InVisibleRect = 512,
		EnabledDuringMouseDrag = 1024,
	}

	public enum NSAlertStyle : ulong
	{
		Warning = 0,
		Informational = 1,
		Critical = 2,
	}

	[Flags]
	public enum NSDatePickerElementFlags : ulong
	{
		HourMinute = 12,
		HourMinuteSecond = 14,
		TimeZone = 16,
		YearMonthDate = 192,
		YearMonthDateDay = 224,
		Era = 256,
	}

	public enum NSDatePickerMode : ulong
	{
		Single = 0,
		Range = 1,
	}

	public enum NSDatePickerStyle : ulong
	{
		TextFieldAndStepper = 0,
		ClockAndCalendar = 1,
		TextField = 2,
	}

	public enum NSLayoutAttribute : long
	{
		NoAttribute = 0,
		Left = 1,
		Right = 2,
		Top = 3,
		Bottom = 4,
		Leading = 5,
		Trailing = 6,
		Width = 7,
		Height = 8,
		CenterX = 9,
		CenterY = 10,
		Baseline = 11,
	}

	public enum NSLayoutRelation : long
	{
		LessThanOrEqual = -1,
		Equal = 0,
		GreaterThanOrEqual = 1,
	}

	/// <summary>Named system images; NSImage.ImageNamed maps each to "NS" + its name.</summary>
	public enum NSImageName
	{
		AddTemplate,
		ApplicationIcon,
		Caution,
		RemoveTemplate,
	}

	public enum NSControlSize : ulong
	{
		Regular = 0,
		Small = 1,
		Mini = 2,
		Large = 3,
	}

	public enum NSViewLayerContentsPlacement : long
	{
		ScaleAxesIndependently = 0,
		ScaleProportionallyToFit = 1,
		ScaleProportionallyToFill = 2,
		Center = 3,
		Top = 4,
		TopRight = 5,
		Right = 6,
		BottomRight = 7,
		Bottom = 8,
		BottomLeft = 9,
		Left = 10,
		TopLeft = 11,
	}

	public enum NSUserInterfaceLayoutDirection : long
	{
		LeftToRight = 0,
		RightToLeft = 1,
	}

	public enum NSTableViewStyle : long
	{
		Automatic = 0,
		FullWidth = 1,
		Inset = 2,
		SourceList = 3,
		Plain = 4,
	}

	public enum NSTabViewBorderType : ulong
	{
		None = 0,
		Line = 1,
		Bezel = 2,
	}

	[Flags]
	public enum NSApplicationActivationOptions : ulong
	{
		Default = 0,
		ActivateAllWindows = 1,
		ActivateIgnoringOtherApps = 2,
	}

	public enum NSTableViewColumnAutoresizingStyle : ulong
	{
		None = 0,
		Uniform = 1,
		Sequential = 2,
		ReverseSequential = 3,
		LastColumnOnly = 4,
		FirstColumnOnly = 5,
	}
}
