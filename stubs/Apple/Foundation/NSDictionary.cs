// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): only the members the program calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Foundation
{
	public class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
	{
		protected readonly Dictionary<NSObject, NSObject> m_aItems = new Dictionary<NSObject, NSObject>();

		public NSDictionary() { }
		/// <summary>initWithContentsOfFile: reads an XML property list whose top dict holds plain values (string, number, bool); values of other kinds are skipped.</summary>
		public NSDictionary(string path)
		{
			var aRoot = System.Xml.Linq.XDocument.Load(path).Root?.Element("dict");
			if (aRoot == null) {
				return;
			}
			string sKey = null;
			foreach (var e in aRoot.Elements()) {
				if (e.Name.LocalName == "key") {
					sKey = e.Value;
					continue;
				}
				if (sKey == null) {
					continue;
				}
				switch (e.Name.LocalName)
				{
					case "string": m_aItems[new NSString(sKey)] = new NSString(e.Value); break;
					// Plist integers are parsed as double here, so values above 2^53 lose
					// precision, e.g. 9007199254740993 becomes 9007199254740992, while
					// CoreFoundation keeps them as 64-bit integers.
					case "integer": m_aItems[new NSString(sKey)] = new NSNumber(double.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
					case "real": m_aItems[new NSString(sKey)] = new NSNumber(double.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture)); break;
					case "true": m_aItems[new NSString(sKey)] = new NSNumber(true); break;
					case "false": m_aItems[new NSString(sKey)] = new NSNumber(false); break;
				}
				sKey = null;
			}
		}
		public NSDictionary(NSObject key, NSObject value) { m_aItems[key] = value; }
		public NSDictionary(object key, object value) { m_aItems[FromObject(key)] = FromObject(value); }
		public NSDictionary(NSObject first, NSObject second, params NSObject[] args)
		{
			m_aItems[second] = first;
			for (int i = 0; i + 1 < args.Length; i += 2)
				m_aItems[args[i + 1]] = args[i];
		}

		public static NSDictionary FromObjectsAndKeys(NSObject[] objects, NSObject[] keys)
		{
			if (objects.Length != keys.Length)
				throw new ArgumentException("The number of keys and values must be the same");
			var aDict = new NSDictionary();
			for (int i = 0; i < objects.Length; i++)
				aDict.m_aItems[keys[i]] = objects[i];
			return aDict;
		}
		public static NSDictionary FromObjectsAndKeys(object[] objects, object[] keys)
		{
			if (objects.Length != keys.Length)
				throw new ArgumentException("The number of keys and values must be the same");
			var aDict = new NSDictionary();
			for (int i = 0; i < objects.Length; i++)
				aDict.m_aItems[FromObject(keys[i])] = FromObject(objects[i]);
			return aDict;
		}
		public static NSDictionary FromObjectAndKey(NSObject obj, NSObject key) => new NSDictionary(key, obj);

		public virtual NSObject this[NSObject key]
		{
			get => key != null && m_aItems.TryGetValue(key, out NSObject o) ? o : null;
			set => m_aItems[key] = value;
		}
		public NSObject this[NSString key]
		{
			get => this[(NSObject)key];
			set => this[(NSObject)key] = value;
		}
		public NSObject this[string key]
		{
			get => this[(NSObject)new NSString(key)];
			set => this[(NSObject)new NSString(key)] = value;
		}
		public nuint Count => (nuint)m_aItems.Count;
		public NSObject[] Keys => new List<NSObject>(m_aItems.Keys).ToArray();
		public NSObject[] Values => new List<NSObject>(m_aItems.Values).ToArray();
		public bool ContainsKey(NSObject key) => m_aItems.ContainsKey(key);
		public bool TryGetValue(NSObject key, out NSObject value) => m_aItems.TryGetValue(key, out value);
		public NSObject ObjectForKey(NSObject key) => this[key];
		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator() => m_aItems.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class NSMutableDictionary : NSDictionary
	{
		public NSMutableDictionary() { }
		public void Add(NSObject key, NSObject value) => m_aItems[key] = value;
		public void SetValueForKey(NSObject value, NSString key) => m_aItems[key] = value;
		public void Remove(NSObject key) => m_aItems.Remove(key);
		public void Clear() => m_aItems.Clear();
	}
}
