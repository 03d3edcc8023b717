// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Globalization;

namespace Foundation
{
	public class NSDate : NSObject
	{
		static readonly DateTime s_dtReference = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public NSDate() : this((DateTime.UtcNow - s_dtReference).TotalSeconds) { }
		NSDate(double seconds) { SecondsSinceReferenceDate = seconds; }

		public double SecondsSinceReferenceDate { get; }
		public static NSDate Now => new NSDate();
		public static NSDate DistantPast { get; } = new NSDate(-63114076800);
		public static NSDate DistantFuture { get; } = new NSDate(63113904000);
		public static NSDate FromTimeIntervalSinceReferenceDate(double secs) => new NSDate(secs);
		public static NSDate FromTimeIntervalSinceNow(double secs) => new NSDate(new NSDate().SecondsSinceReferenceDate + secs);
		public NSDate AddSeconds(double seconds) => new NSDate(SecondsSinceReferenceDate + seconds);
		public NSComparisonResult Compare(NSDate other) => (NSComparisonResult)SecondsSinceReferenceDate.CompareTo(other.SecondsSinceReferenceDate);
		public override bool IsEqual(NSObject anObject) => anObject is NSDate d && d.SecondsSinceReferenceDate == SecondsSinceReferenceDate;
		public override int GetHashCode() => SecondsSinceReferenceDate.GetHashCode();
		public override string Description => ((DateTime)this).ToString("yyyy-MM-dd HH:mm:ss +0000", CultureInfo.InvariantCulture);

		/// <summary>As on macOS: a DateTime of unspecified kind cannot be converted.</summary>
		public static explicit operator NSDate(DateTime dt)
		{
			if (dt.Kind == DateTimeKind.Unspecified)
				throw new InvalidOperationException("An unspecified DateTime kind cannot be converted to NSDate");
			return new NSDate((dt.ToUniversalTime() - s_dtReference).TotalSeconds);
		}

		/// <summary>Returns a UTC DateTime (clamped to the DateTime range).</summary>
		public static explicit operator DateTime(NSDate d)
		{
			double dSecs = d.SecondsSinceReferenceDate;
			if (dSecs < -63113904000) return DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
			if (dSecs > 252423993599) return DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc);
			return s_dtReference.AddSeconds(dSecs);
		}
	}

	public enum NSComparisonResult : long
	{
		Ascending = -1,
		Same = 0,
		Descending = 1,
	}

	public class NSTimeZone : NSObject
	{
		NSTimeZone(TimeZoneInfo tz) { TimeZoneInfo = tz; }
		public TimeZoneInfo TimeZoneInfo { get; }
		public string Name => TimeZoneInfo.Id;
		public static NSTimeZone LocalTimeZone => new NSTimeZone(TimeZoneInfo.Local);
		public static NSTimeZone SystemTimeZone => new NSTimeZone(TimeZoneInfo.Local);
		public static NSTimeZone FromName(string name) => new NSTimeZone(TimeZoneInfo.FindSystemTimeZoneById(name));
	}

	public class NSLocale : NSObject
	{
		NSLocale(CultureInfo culture) { Culture = culture; }
		public NSLocale(string identifier) : this(new CultureInfo(identifier.Replace('_', '-'))) { }
		internal CultureInfo Culture { get; }
		public string Identifier => Culture.Name.Replace('-', '_');
		public static NSLocale CurrentLocale => new NSLocale(CultureInfo.CurrentCulture);
		public static NSLocale SystemLocale => new NSLocale(CultureInfo.InvariantCulture);
	}

	public enum NSDateFormatterStyle : ulong
	{
		None = 0,
		Short = 1,
		Medium = 2,
		Long = 3,
		Full = 4,
	}

	public class NSFormatter : NSObject
	{
		public virtual string StringFor(NSObject value) => value?.Description ?? "";

		public virtual bool GetObjectValue(out NSObject obj, string str, out NSString error)
		{
			obj = new NSString(str ?? "");
			error = null;
			return true;
		}

		public virtual bool IsPartialStringValid(string partialString, out string newString, out NSString error)
		{
			newString = null;
			error = null;
			return true;
		}
	}

	public class NSDateFormatter : NSFormatter
	{
		public NSDateFormatterStyle DateStyle { get; set; } = NSDateFormatterStyle.None;
		public NSDateFormatterStyle TimeStyle { get; set; } = NSDateFormatterStyle.None;
		public string DateFormat { get; set; }
		public NSLocale Locale { get; set; } = NSLocale.CurrentLocale;
		public NSTimeZone TimeZone { get; set; } = NSTimeZone.LocalTimeZone;

		string Pattern
		{
			get
			{
				// DateFormat is handed to .NET as a custom format string, not read as the Unicode
				// pattern Foundation uses, so shared letters like yyyy-MM-dd work the same, but
				// Unicode letters such as EEE for the weekday or a for AM/PM mean nothing here.
				if (!string.IsNullOrEmpty(DateFormat))
					return DateFormat;
				DateTimeFormatInfo aInfo = Locale.Culture.DateTimeFormat;
				// A Medium date style falls back to the short pattern in this stub, so it gives an
				// all-numeric date, where Foundation's medium style writes an abbreviated month
				// name.
				string sDate = DateStyle switch
				{
					NSDateFormatterStyle.None => "",
					NSDateFormatterStyle.Short => aInfo.ShortDatePattern,
					NSDateFormatterStyle.Medium => aInfo.ShortDatePattern,
					_ => aInfo.LongDatePattern,
				};
				string sTime = TimeStyle switch
				{
					NSDateFormatterStyle.None => "",
					NSDateFormatterStyle.Short => aInfo.ShortTimePattern,
					_ => aInfo.LongTimePattern,
				};
				return (sDate + " " + sTime).Trim();
			}
		}

		public override string StringFor(NSObject value) => value is NSDate d ? ToString(d) : base.StringFor(value);

		public string ToString(NSDate date)
		{
			if (date == null)
				return null;
			DateTime dt = TimeZoneInfo.ConvertTimeFromUtc((DateTime)date, TimeZone.TimeZoneInfo);
			return dt.ToString(Pattern, Locale.Culture);
		}

		public NSDate Parse(string date)
		{
			// If the exact pattern fails, this stub still accepts any text DateTime.TryParse
			// understands in the locale, whereas Foundation's formatter, non-lenient by default,
			// returns nil for a string that doesn't match its format.
			if (DateTime.TryParseExact(date, Pattern, Locale.Culture, DateTimeStyles.None, out DateTime dt)
				|| DateTime.TryParse(date, Locale.Culture, DateTimeStyles.None, out dt))
				return (NSDate)TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(dt, DateTimeKind.Unspecified), TimeZone.TimeZoneInfo);
			return null;
		}
	}
}
