// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): only the members the program calls.
using System;
using ObjCRuntime;

namespace Foundation
{
	/// <summary>The root object: a unique handle and disposal; no Objective-C behind it.</summary>
	public partial class NSObject : INativeObject, IDisposable, IEquatable<NSObject>
	{
		NativeHandle m_nHandle;

		public NSObject() { m_nHandle = NativeHandle.NewHandle(); }
		protected internal NSObject(NativeHandle handle) { m_nHandle = handle == NativeHandle.Zero ? NativeHandle.NewHandle() : handle; }
		protected internal NSObject(NativeHandle handle, bool alloced) : this(handle) { }

		public NativeHandle Handle { get => m_nHandle; set => m_nHandle = value; }
		public virtual string Description => GetType().Name;
		public virtual string DebugDescription => Description;
		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only sets IsDisposed, and Handle keeps its value, whereas Xamarin's NSObject releases
		/// the native object and sets Handle to zero.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			IsDisposed = true;
		}

		public virtual bool IsEqual(NSObject anObject) => ReferenceEquals(this, anObject);
		public bool Equals(NSObject obj) => IsEqual(obj);
		public override bool Equals(object obj) => obj is NSObject o && IsEqual(o);
		public override int GetHashCode() => m_nHandle.GetHashCode();
		public override string ToString() => Description;

		public virtual void AwakeFromNib() { }

		/// <summary>Wraps a .NET value the way Apple's bridge does: strings become NSString, numbers NSNumber.</summary>
		public static NSObject FromObject(object obj)
		{
			switch (obj)
			{
				case null: return NSNull.Null;
				case NSObject o: return o;
				case string s: return new NSString(s);
				case bool b: return NSNumber.FromBoolean(b);
				case DateTime d: return (NSDate)d;
				// Every primitive and decimal becomes a double-backed NSNumber, unlike Xamarin,
				// which keeps the integer type, so a long above 2^53 loses digits here.
				case IConvertible c when obj.GetType().IsPrimitive || obj is decimal: return NSNumber.FromDouble(Convert.ToDouble(c));
				case nfloat f: return NSNumber.FromDouble((double)f);
				// Xamarin throws ArgumentException for a type it cannot bridge, but this stub
				// wraps it in NSObjectWrapper.
				default: return new NSObjectWrapper(obj);
			}
		}
	}

	/// <summary>Holds any .NET value passed to NSObject.FromObject.</summary>
	sealed class NSObjectWrapper : NSObject
	{
		public NSObjectWrapper(object value) { Value = value; }
		public object Value { get; }
		public override string Description => Value?.ToString() ?? "";
	}

	public sealed class NSNull : NSObject
	{
		public static readonly NSNull Null = new NSNull();
		public override string Description => "<null>";
	}

	public class NSNumber : NSObject, IComparable<NSNumber>
	{
		readonly double m_dValue;
		public NSNumber(double value) { m_dValue = value; }
		public NSNumber(int value) { m_dValue = value; }
		public NSNumber(bool value) { m_dValue = value ? 1 : 0; }
		public static NSNumber FromDouble(double value) => new NSNumber(value);
		public static NSNumber FromNFloat(nfloat value) => new NSNumber((double)value);
		public static NSNumber FromInt32(int value) => new NSNumber(value);
		public static NSNumber FromBoolean(bool value) => new NSNumber(value);
		public double DoubleValue => m_dValue;
		public int Int32Value => (int)m_dValue;
		public nint NIntValue => (nint)m_dValue;
		public bool BoolValue => m_dValue != 0;
		public string StringValue => m_dValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
		public override string Description => StringValue;
		public override bool IsEqual(NSObject anObject) => anObject is NSNumber n && n.m_dValue == m_dValue;
		public int CompareTo(NSNumber other) => m_dValue.CompareTo(other?.m_dValue ?? 0);
	}
}
