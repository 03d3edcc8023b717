// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): NSSet, as far as StoreKit's callers use it (a set of product identifiers).
using System;
using System.Collections.Generic;
using ObjCRuntime;

namespace Foundation
{
	/// <summary>An unordered set of distinct objects (kept in the order they were given).</summary>
	public partial class NSSet : NSObject
	{
		readonly List<NSObject> m_vObjects = new List<NSObject>();

		public NSSet() { }

		/// <summary>A set of the given objects (repeats are dropped).</summary>
		public static NSSet MakeNSObjectSet<T>(T[] values) where T : class, INativeObject
		{
			var aSet = new NSSet();
			if (values != null) {
				foreach (T aValue in values) {
					var aObject = aValue as NSObject ?? throw new ArgumentException("Only NSObjects can be put in an NSSet", nameof(values));
					if (!aSet.m_vObjects.Exists(o => o.IsEqual(aObject))) {
						aSet.m_vObjects.Add(aObject);
					}
				}
			}
			return aSet;
		}

		/// <summary>The objects (for the stand-in's own use).</summary>
		internal NSObject[] HostObjects => m_vObjects.ToArray();
	}
}
