// Stand-in for Apple's ObjCRuntime (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Threading;

namespace ObjCRuntime
{
	/// <summary>An opaque object handle; the stand-in hands out unique numbers.</summary>
	public readonly struct NativeHandle : IEquatable<NativeHandle>
	{
		static long s_nNext;
		readonly IntPtr m_nHandle;

		public NativeHandle(IntPtr nHandle) { m_nHandle = nHandle; }

		public static NativeHandle Zero => default;
		public IntPtr Handle => m_nHandle;

		internal static NativeHandle NewHandle() => new NativeHandle(new IntPtr(Interlocked.Increment(ref s_nNext)));

		public static implicit operator IntPtr(NativeHandle h) => h.m_nHandle;
		public static implicit operator NativeHandle(IntPtr n) => new NativeHandle(n);
		public static bool operator ==(NativeHandle a, NativeHandle b) => a.m_nHandle == b.m_nHandle;
		public static bool operator !=(NativeHandle a, NativeHandle b) => a.m_nHandle != b.m_nHandle;
		public static bool operator ==(NativeHandle a, IntPtr b) => a.m_nHandle == b;
		public static bool operator !=(NativeHandle a, IntPtr b) => a.m_nHandle != b;
		public bool Equals(NativeHandle other) => m_nHandle == other.m_nHandle;
		public override bool Equals(object obj) => obj is NativeHandle h && h.m_nHandle == m_nHandle;
		public override int GetHashCode() => m_nHandle.GetHashCode();
		public override string ToString() => "0x" + m_nHandle.ToString("x");
	}

	public interface INativeObject
	{
		NativeHandle Handle { get; }
	}
}

namespace ObjCRuntime
{
	/// <summary>A method name an action is sent to.</summary>
	public class Selector : IEquatable<Selector>
	{
		public Selector(string name) { Name = name ?? throw new ArgumentNullException(nameof(name)); }
		public string Name { get; }
		/// <summary>
		/// This stub always returns null, even for a non-zero handle. Xamarin's Selector.FromHandle
		/// gives a Selector for any non-zero handle.
		/// </summary>
		public static Selector FromHandle(NativeHandle handle) => null;
		public bool Equals(Selector other) => other != null && other.Name == Name;
		public override bool Equals(object obj) => obj is Selector s && s.Name == Name;
		public override int GetHashCode() => Name.GetHashCode();
		public override string ToString() => Name;
		public static bool operator ==(Selector a, Selector b) => a is null ? b is null : a.Equals(b);
		public static bool operator !=(Selector a, Selector b) => !(a == b);
	}
}
