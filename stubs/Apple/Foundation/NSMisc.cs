// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Foundation
{
	public struct NSRange : IEquatable<NSRange>
	{
		public nint Location;
		public nint Length;
		public static readonly nint NotFound = nint.MaxValue;

		public NSRange(nint start, nint len) { Location = start; Length = len; }
		public bool Equals(NSRange other) => Location == other.Location && Length == other.Length;
		public override bool Equals(object obj) => obj is NSRange r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(Location, Length);
		public override string ToString() => $"[Location={Location},Length={Length}]";
	}

	public class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		protected readonly SortedSet<nuint> m_aIndexes = new SortedSet<nuint>();

		public NSIndexSet() { }
		public NSIndexSet(nuint index) { m_aIndexes.Add(index); }
		public NSIndexSet(nint index) { m_aIndexes.Add((nuint)index); }
		public NSIndexSet(int index) { m_aIndexes.Add((nuint)index); }

		public static NSIndexSet FromNSRange(NSRange range)
		{
			var aSet = new NSIndexSet();
			for (nint i = 0; i < range.Length; i++)
				aSet.m_aIndexes.Add((nuint)(range.Location + i));
			return aSet;
		}
		public static NSIndexSet FromArray(int[] items)
		{
			var aSet = new NSIndexSet();
			foreach (int i in items)
				aSet.m_aIndexes.Add((nuint)i);
			return aSet;
		}

		public nuint Count => (nuint)m_aIndexes.Count;
		/// <summary>nuint.MaxValue (NSNotFound) when empty.</summary>
		public nuint FirstIndex => m_aIndexes.Count == 0 ? nuint.MaxValue : m_aIndexes.Min;
		/// <summary>
		/// An empty set gives nuint.MaxValue here for both FirstIndex and LastIndex, while
		/// Foundation gives NSNotFound, which is NSIntegerMax (nint.MaxValue).
		/// </summary>
		public nuint LastIndex => m_aIndexes.Count == 0 ? nuint.MaxValue : m_aIndexes.Max;
		public bool Contains(nuint index) => m_aIndexes.Contains(index);
		public bool Contains(nint index) => index >= 0 && m_aIndexes.Contains((nuint)index);
		public nuint[] ToArray() => new List<nuint>(m_aIndexes).ToArray();
		public IEnumerator<nuint> GetEnumerator() => m_aIndexes.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class NSMutableIndexSet : NSIndexSet
	{
		public NSMutableIndexSet() { }
		public NSMutableIndexSet(nuint index) : base(index) { }
		public void Add(nuint index) => m_aIndexes.Add(index);
		public void Add(NSIndexSet other) { foreach (nuint i in other) m_aIndexes.Add(i); }
		public void Remove(nuint index) => m_aIndexes.Remove(index);
		public void Clear() => m_aIndexes.Clear();
	}

	public class NSNotification : NSObject
	{
		public NSNotification(string name, NSObject obj, NSDictionary userInfo = null) { Name = name; Object = obj; UserInfo = userInfo; }
		public string Name { get; }
		public NSObject Object { get; }
		public NSDictionary UserInfo { get; }
	}

	public partial class NSThread : NSObject
	{
		[ThreadStatic] static NSThread t_aCurrent;

		public static NSThread Current => t_aCurrent ??= new NSThread();
	}

	public class NSData : NSObject
	{
		readonly byte[] m_vBytes;
		NSData(byte[] bytes) { m_vBytes = bytes; }
		public static NSData FromArray(byte[] buffer) => new NSData((byte[])buffer.Clone());
		public static NSData FromStream(Stream stream)
		{
			using var aMem = new MemoryStream();
			stream.CopyTo(aMem);
			return new NSData(aMem.ToArray());
		}
		public static NSData FromFile(string path) => File.Exists(path) ? new NSData(File.ReadAllBytes(path)) : null;
		public nuint Length => (nuint)m_vBytes.Length;
		public byte[] ToArray() => (byte[])m_vBytes.Clone();
		public Stream AsStream() => new MemoryStream(m_vBytes, false);
		/// <summary>
		/// Ignores auxiliaryFile, which makes Foundation write through a temporary file first, and
		/// always returns true; a failed write throws from File.WriteAllBytes instead of giving
		/// false as Foundation does.
		/// </summary>
		public bool Save(string file, bool auxiliaryFile) { File.WriteAllBytes(file, m_vBytes); return true; }
		/// <summary>The bytes as UTF-8 text (as .NET for macOS gives them).</summary>
		public override string ToString() => System.Text.Encoding.UTF8.GetString(m_vBytes);
	}
}
