// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A date picker; the console sets its date with ChooseDate (then Activated, as a user's edit).</summary>
	public partial class NSDatePicker : NSControl
	{
		NSDate m_aDate = NSDate.Now;

		public NSDatePicker() { }
		public NSDatePicker(CGRect frameRect) : base(frameRect) { }
		protected internal NSDatePicker(NativeHandle handle) : base(handle) { }

		public virtual NSDate DateValue
		{
			get => m_aDate;
			set
			{
				m_aDate = value ?? throw new ArgumentNullException(nameof(value));
				Cell.StringValue = Formatted();
			}
		}
		public virtual NSDate MinDate { get; set; }
		public virtual NSDate MaxDate { get; set; }
		public virtual NSTimeZone TimeZone { get; set; } = NSTimeZone.LocalTimeZone;
		public virtual NSLocale Locale { get; set; } = NSLocale.CurrentLocale;
		public virtual NSDatePickerElementFlags DatePickerElements { get; set; } = NSDatePickerElementFlags.YearMonthDate | NSDatePickerElementFlags.HourMinuteSecond;
		public virtual NSDatePickerMode DatePickerMode { get; set; }
		public virtual NSDatePickerStyle DatePickerStyle { get; set; }
		public virtual bool Bordered { get => Cell.Bordered; set => Cell.Bordered = value; }
		public virtual bool Bezeled { get => Cell.Bezeled; set => Cell.Bezeled = value; }
		/// <summary>
		/// DrawsBackground, BackgroundColor and TextColor are only stored in this stub, which draws
		/// nothing, whereas AppKit paints the picker with them.
		/// </summary>
		public virtual bool DrawsBackground { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSColor TextColor { get; set; }

		string Formatted()
		{
			var aFormatter = new NSDateFormatter { TimeZone = TimeZone, Locale = Locale, DateStyle = NSDateFormatterStyle.Short };
			if ((DatePickerElements & NSDatePickerElementFlags.HourMinute) != 0)
				aFormatter.TimeStyle = NSDateFormatterStyle.Short;
			return aFormatter.ToString(m_aDate);
		}

		public override string StringValue { get => Formatted(); set { } }

		/// <summary>A user's choice of a date: kept within MinDate/MaxDate, then Activated.</summary>
		public virtual void ChooseDate(NSDate date)
		{
			if (!Enabled || date == null)
				return;
			if (MinDate != null && date.SecondsSinceReferenceDate < MinDate.SecondsSinceReferenceDate)
				date = MinDate;
			if (MaxDate != null && date.SecondsSinceReferenceDate > MaxDate.SecondsSinceReferenceDate)
				date = MaxDate;
			DateValue = date;
			OnActivated();
		}

		public override CGSize IntrinsicContentSize
		{
			get
			{
				CGSize aText = TextMeasure.Size(Formatted(), Font);
				return DatePickerStyle == NSDatePickerStyle.ClockAndCalendar ? new CGSize(139, 148) : new CGSize(aText.Width + (DatePickerStyle == NSDatePickerStyle.TextField ? 6 : 22), aText.Height + 6);
			}
		}
		public override void SizeToFit() => SetFrameSize(IntrinsicContentSize);
	}

	/// <summary>A slider; the console sets its value with ChooseValue (then Activated).</summary>
	public partial class NSSlider : NSControl
	{
		double m_dValue;

		public NSSlider() { }
		public NSSlider(CGRect frameRect) : base(frameRect) { }
		protected internal NSSlider(NativeHandle handle) : base(handle) { }

		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 1;
		public virtual double AltIncrementValue { get; set; }
		public virtual nint TickMarksCount { get; set; }
		public virtual bool AllowsTickMarkValuesOnly { get; set; }
		public virtual bool IsVertical { get; set; }

		public override double DoubleValue { get => m_dValue; set => m_dValue = Math.Min(MaxValue, Math.Max(MinValue, value)); }
		public override float FloatValue { get => (float)DoubleValue; set => DoubleValue = value; }
		public override int IntValue { get => (int)Math.Round(DoubleValue); set => DoubleValue = value; }
		public override nint NIntValue { get => (nint)Math.Round(DoubleValue); set => DoubleValue = value; }
		public override string StringValue { get => DoubleValue.ToString(System.Globalization.CultureInfo.InvariantCulture); set => DoubleValue = double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : 0; }

		/// <summary>A user's drag of the knob to a value: kept within the range, then Activated.</summary>
		public virtual void ChooseValue(double value)
		{
			if (!Enabled)
				return;
			DoubleValue = value;
			OnActivated();
		}

		public override CGSize IntrinsicContentSize => IsVertical ? new CGSize(21, NoIntrinsicMetric) : new CGSize(NoIntrinsicMetric, 21);
	}

	public class NSImageCell : NSCell
	{
		public NSImageScale ImageScaling { get; set; } = NSImageScale.ProportionallyDown;
		public override CGSize CellSize => Image?.Size ?? CGSize.Empty;
	}

	public partial class NSImageView : NSControl
	{
		public NSImageView() { }
		public NSImageView(CGRect frameRect) : base(frameRect) { }
		protected internal NSImageView(NativeHandle handle) : base(handle) { }

		protected override NSCell CreateCell() => new NSImageCell();

		/// <summary>The view's cell (an NSImageCell).</summary>
		public new NSImageCell Cell { get => base.Cell as NSImageCell; set => base.Cell = value; }

		public static NSImageView FromImage(NSImage image) => new NSImageView { Image = image };

		public virtual NSImage Image { get => Cell.Image; set { Cell.Image = value; InvalidateIntrinsicContentSize(); } }
		public virtual NSImageScale ImageScaling { get => Cell.ImageScaling; set => Cell.ImageScaling = value; }
		/// <summary>
		/// ImageAlignment, ImageFrameStyle, Editable, Animates and ContentTintColor are only kept
		/// in this stub, which draws nothing, while in AppKit they change how the image is placed,
		/// framed, edited, animated or tinted.
		/// </summary>
		public virtual NSImageAlignment ImageAlignment { get; set; }
		public virtual NSImageFrameStyle ImageFrameStyle { get; set; }
		public virtual bool Editable { get; set; }
		public virtual bool Animates { get; set; }
		public virtual NSColor ContentTintColor { get; set; }
		public override CGSize IntrinsicContentSize => Image?.Size ?? new CGSize(NoIntrinsicMetric, NoIntrinsicMetric);
	}

	public enum NSImageAlignment : ulong
	{
		Center = 0,
		Top = 1,
		TopLeft = 2,
		TopRight = 3,
		Left = 4,
		Bottom = 5,
		BottomLeft = 6,
		BottomRight = 7,
		Right = 8,
	}

	public enum NSImageFrameStyle : ulong
	{
		None = 0,
		Photo = 1,
		GrayBezel = 2,
		Groove = 3,
		Button = 4,
	}
}

namespace AppKit
{
	public enum NSSegmentSwitchTracking : ulong
	{
		SelectOne = 0,
		SelectAny = 1,
		Momentary = 2,
		MomentaryAccelerator = 3,
	}

	public enum NSSegmentStyle : long
	{
		Automatic = 0,
		Rounded = 1,
		TexturedRounded = 2,
		RoundRect = 3,
		TexturedSquare = 4,
		Capsule = 5,
		SmallSquare = 6,
		Separated = 8,
	}

	/// <summary>Segments with labels, images and a selection; the console selects a segment, then Activated.</summary>
	public partial class NSSegmentedControl : NSControl
	{
		sealed class Segment
		{
			public string Label = "";
			public NSImage Image;
			public nfloat Width;
			public bool Enabled = true;
			public bool Selected;
			public nint Tag;
			public string ToolTip;
		}

		readonly System.Collections.Generic.List<Segment> m_aSegments = new System.Collections.Generic.List<Segment>();

		public NSSegmentedControl() { }
		public NSSegmentedControl(CGRect frameRect) : base(frameRect) { }
		protected internal NSSegmentedControl(NativeHandle handle) : base(handle) { }

		public virtual NSSegmentSwitchTracking TrackingMode { get; set; }
		public virtual NSSegmentStyle SegmentStyle { get; set; }

		public virtual nint SegmentCount
		{
			get => m_aSegments.Count;
			set
			{
				while (m_aSegments.Count < value) m_aSegments.Add(new Segment());
				while (m_aSegments.Count > value) m_aSegments.RemoveAt(m_aSegments.Count - 1);
			}
		}

		/// <summary>The selected segment (the first selected one), -1 when none.</summary>
		public virtual nint SelectedSegment
		{
			get => m_aSegments.FindIndex(s => s.Selected);
			set
			{
				if (TrackingMode != NSSegmentSwitchTracking.SelectAny)
					foreach (Segment s in m_aSegments)
						s.Selected = false;
				if (value >= 0 && value < m_aSegments.Count)
					m_aSegments[(int)value].Selected = true;
			}
		}

		Segment At(nint segment) => segment >= 0 && segment < m_aSegments.Count ? m_aSegments[(int)segment] : throw new ArgumentOutOfRangeException(nameof(segment));

		public virtual void SetLabel(string label, nint segment) => At(segment).Label = label ?? "";
		public virtual string GetLabel(nint segment) => At(segment).Label;
		public virtual void SetImage(NSImage image, nint segment) => At(segment).Image = image;
		public virtual NSImage GetImage(nint segment) => At(segment).Image;
		public virtual void SetWidth(nfloat width, nint segment) => At(segment).Width = width;
		public virtual nfloat GetWidth(nint segment) => At(segment).Width;
		public virtual void SetEnabled(bool enabled, nint segment) => At(segment).Enabled = enabled;
		public virtual bool IsEnabled(nint segment) => At(segment).Enabled;
		public virtual void SetSelected(bool selected, nint segment)
		{
			if (selected)
				SelectedSegment = segment;
			else
				At(segment).Selected = false;
		}
		public virtual bool IsSelectedForSegment(nint segment) => At(segment).Selected;
		public virtual void SetTag(nint tag, nint segment) => At(segment).Tag = tag;
		public virtual void SetToolTip(string toolTip, nint segment) => At(segment).ToolTip = toolTip;
		public virtual bool SelectSegment(nint tag)
		{
			int n = m_aSegments.FindIndex(s => s.Tag == tag);
			if (n < 0)
				return false;
			SelectedSegment = n;
			return true;
		}
	}

	public enum NSBoxType : ulong
	{
		Primary = 0,
		Secondary = 1,
		Separator = 2,
		OldStyle = 3,
		Custom = 4,
	}

	public enum NSTitlePosition : ulong
	{
		NoTitle = 0,
		AboveTop = 1,
		AtTop = 2,
		BelowTop = 3,
		AboveBottom = 4,
		AtBottom = 5,
		BelowBottom = 6,
	}

	public partial class NSBox : NSView
	{
		NSView m_aContentView;

		public NSBox() { }
		public NSBox(CGRect frameRect) : base(frameRect) { }
		protected internal NSBox(NativeHandle handle) : base(handle) { }

		public virtual string Title { get; set; } = "";
		public virtual NSBoxType BoxType { get; set; }
		public virtual NSBorderType BorderType { get; set; } = NSBorderType.LineBorder;
		public virtual NSTitlePosition TitlePosition { get; set; } = NSTitlePosition.AtTop;
		/// <summary>
		/// FillColor, BorderColor, BorderWidth, CornerRadius and Transparent are only stored, since
		/// no box is drawn in this stub, unlike AppKit, where they set how the box is painted.
		/// </summary>
		public virtual NSColor FillColor { get; set; }
		public virtual NSColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; } = 1;
		public virtual nfloat CornerRadius { get; set; }
		public virtual bool Transparent { get; set; }

		/// <summary>The box's content: a subview filling the box.</summary>
		public virtual NSView ContentView
		{
			get
			{
				if (m_aContentView == null)
					ContentView = new NSView(Bounds);
				return m_aContentView;
			}
			set
			{
				m_aContentView?.RemoveFromSuperview();
				m_aContentView = value;
				if (value != null)
				{
					value.Frame = Bounds;
					value.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
					AddSubview(value);
				}
			}
		}
	}
}
