// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Globalization;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A cell holds a control's value and look; its drawing methods draw nothing.</summary>
	public class NSCell : NSObject
	{
		string m_sValue = "";
		NSObject m_aObjectValue;

		public NSCell() { }
		public NSCell(string aString) { m_sValue = aString ?? ""; }
		public NSCell(NSImage image) { m_aImage = image; }
		protected internal NSCell(NativeHandle handle) : base(handle) { }

		/// <summary>The control that shows this cell.</summary>
		public virtual NSView ControlView { get; set; }

		public virtual string StringValue
		{
			get => m_aObjectValue is NSObject o && !(o is NSString) ? o.Description : m_sValue;
			set { m_sValue = value ?? ""; m_aObjectValue = null; }
		}
		public virtual NSObject ObjectValue
		{
			get => m_aObjectValue ?? new NSString(m_sValue);
			set { m_aObjectValue = value; m_sValue = value?.Description ?? ""; }
		}
		public virtual int IntValue
		{
			get => (int)DoubleValue;
			set => StringValue = value.ToString(CultureInfo.InvariantCulture);
		}
		public virtual nint NIntValue
		{
			get => (nint)DoubleValue;
			set => StringValue = value.ToString(CultureInfo.InvariantCulture);
		}
		public virtual double DoubleValue
		{
			get => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
			set => StringValue = value.ToString(CultureInfo.InvariantCulture);
		}
		public virtual float FloatValue { get => (float)DoubleValue; set => DoubleValue = value; }
		public virtual NSAttributedString AttributedStringValue
		{
			get => new NSAttributedString(StringValue, Font);
			set => StringValue = value?.Value ?? "";
		}

		public virtual string Title { get => StringValue; set => StringValue = value; }
		NSImage m_aImage;
		public virtual NSImage Image { get => m_aImage; set => m_aImage = value; }
		public virtual NSCellStateValue State { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Highlighted { get; set; }
		public virtual NSFont Font { get; set; } = NSFont.SystemFontOfSize(NSFont.SystemFontSize);
		public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
		public virtual NSLineBreakMode LineBreakMode { get; set; } = NSLineBreakMode.ByWordWrapping;
		public virtual bool TruncatesLastVisibleLine { get; set; }
		public virtual bool UsesSingleLineMode { get; set; }
		public virtual bool Wraps { get; set; }
		public virtual bool Scrollable { get; set; }
		bool m_fEditable, m_fSelectable;
		/// <summary>Editable (as AppKit: an editable cell is also selectable).</summary>
		public virtual bool Editable { get => m_fEditable; set { m_fEditable = value; if (value) m_fSelectable = true; } }
		/// <summary>Selectable (as AppKit: a cell that isn't selectable isn't editable either).</summary>
		public virtual bool Selectable { get => m_fSelectable; set { m_fSelectable = value; if (!value) m_fEditable = false; } }
		public virtual bool Bezeled { get; set; }
		public virtual bool Bordered { get; set; }
		public virtual bool AllowsMixedState { get; set; }
		public virtual nint Tag { get; set; }
		public virtual NSObject Target { get; set; }
		public virtual Selector Action { get; set; }
		public virtual NSControlSize ControlSize { get; set; }
		/// <summary>
		/// Formatter is only stored: StringValue and DoubleValue never pass through it, unlike
		/// AppKit, which formats and parses the value with the cell's formatter.
		/// </summary>
		public virtual NSFormatter Formatter { get; set; }
		public virtual NSFocusRingType FocusRingType { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public virtual NSMenu Menu { get; set; }
		public virtual bool ShowsFirstResponder { get; set; }
		public virtual bool Continuous { get; set; }
		public virtual string AccessibilityLabel { get; set; }
		public virtual string AccessibilityTitle { get; set; }
		public virtual string AccessibilityHelp { get; set; }

		/// <summary>The natural size: text estimate plus a margin, and the image.</summary>
		public virtual CGSize CellSize
		{
			get
			{
				CGSize aText = string.IsNullOrEmpty(Title) ? CGSize.Empty : TextMeasure.Size(Title, Font);
				CGSize aImage = Image?.Size ?? CGSize.Empty;
				nfloat nWidth = aText.Width + aImage.Width + (aText.Width > 0 && aImage.Width > 0 ? 4 : 0) + 4;
				nfloat nHeight = nfloat.Max(aText.Height, aImage.Height) + 4;
				return new CGSize(nWidth, nHeight);
			}
		}
		/// <summary>
		/// Ignores the bounds and returns CellSize, whereas AppKit fits the size to the given
		/// bounds, for instance wrapping text to their width.
		/// </summary>
		public virtual CGSize CellSizeForBounds(CGRect bounds) => CellSize;
		/// <summary>
		/// These return the rectangle unchanged, with none of the inset for bezel or border that
		/// AppKit applies.
		/// </summary>
		public virtual CGRect DrawingRectForBounds(CGRect theRect) => theRect;
		public virtual CGRect TitleRectForBounds(CGRect theRect) => theRect;
		public virtual CGRect ImageRectForBounds(CGRect theRect) => theRect;
		public virtual CGRect GetFocusRingMaskBounds(CGRect cellFrame, NSView controlView) => cellFrame;

		public virtual void DrawWithFrame(CGRect cellFrame, NSView inView) { }
		public virtual void DrawInteriorWithFrame(CGRect cellFrame, NSView inView) { }
		public virtual void DrawFocusRing(CGRect cellFrameMask, NSView inControlView) { }
		public virtual void DrawFocusRingMask(CGRect cellFrame, NSView controlView) { }
		public virtual void Highlight(bool flag, CGRect withFrame, NSView inView) => Highlighted = flag;
		/// <summary>
		/// No field editor is set up and no editing takes place, unlike AppKit, which starts
		/// editing or selects text in the given range.
		/// </summary>
		public virtual void EditWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, NSEvent theEvent) { }
		public virtual void SelectWithFrame(CGRect aRect, NSView inView, NSText editor, NSObject delegateObject, nint selStart, nint selLength) { }
		public virtual void EndEditing(NSText textObj) { }
		public virtual void SetNeedsDisplay() => ControlView?.SetNeedsDisplayInRect(ControlView.Bounds);
	}

	public class NSActionCell : NSCell
	{
		public NSActionCell() { }
		public NSActionCell(string aString) : base(aString) { }
		public NSActionCell(NSImage image) : base(image) { }
		protected internal NSActionCell(NativeHandle handle) : base(handle) { }
	}
}
