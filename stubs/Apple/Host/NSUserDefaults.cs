// Stand-in for Apple's Foundation framework (BankingZV runs on Linux): the user defaults, kept in a JSON file under the application data folder ($XDG_CONFIG_HOME, else ~/.config).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Foundation
{
	/// <summary>
	/// Each instance loads its domain's JSON file once per computed path and rewrites the whole
	/// file through a temporary file on every change, so Synchronize has nothing left to do. Two
	/// instances of one domain each keep their own copy, so one does not see the other's later
	/// writes, unlike Foundation, where instances of one domain share its values.
	/// </summary>
	public enum NSUserDefaultsType
	{
		UserName,
		SuiteName,
	}

	/// <summary>
	/// Defaults of one domain (the program's bundle id, or a suite), kept in
	/// `<ApplicationData>/Apple.StandIn/<domain>.json`: strings, numbers, booleans and data (base64).
	/// The file's folder is asked for on each use, so a changed $XDG_CONFIG_HOME takes effect at once; each change is written at once.
	/// </summary>
	public class NSUserDefaults : NSObject
	{
		static NSUserDefaults s_aStandard;
		static readonly object s_aLock = new object();

		readonly string m_sDomain;
		string m_sLoadedFrom;
		Dictionary<string, NSObject> m_vValues = new Dictionary<string, NSObject>();

		/// <summary>The program's defaults (domain: the bundle identifier).</summary>
		public static NSUserDefaults StandardUserDefaults
		{
			get {
				lock (s_aLock) {
					return s_aStandard ??= new NSUserDefaults(NSBundle.MainBundle.BundleIdentifier, NSUserDefaultsType.SuiteName);
				}
			}
		}

		/// <summary>Forgets the shared instance (the next StandardUserDefaults reads its file again).</summary>
		public static void ResetStandardUserDefaults()
		{
			lock (s_aLock) {
				s_aStandard = null;
			}
		}

		public NSUserDefaults() : this(NSBundle.MainBundle.BundleIdentifier, NSUserDefaultsType.SuiteName) { }
		public NSUserDefaults(string name) : this(name, NSUserDefaultsType.SuiteName) { }
		/// <summary>
		/// The type argument is ignored here: UserName is treated as a suite name, unlike Xamarin,
		/// where it selects a user's defaults.
		/// </summary>
		public NSUserDefaults(string name, NSUserDefaultsType type)
		{
			m_sDomain = string.IsNullOrEmpty(name) ? NSBundle.MainBundle.BundleIdentifier : name;
		}

		/// <summary>The file that holds this domain's values.</summary>
		public string StandInFilePath
		{
			get {
				string sBase = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify);
				if (string.IsNullOrEmpty(sBase)) {
					sBase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
				}
				string sName = string.Concat(m_sDomain.Split(Path.GetInvalidFileNameChars()));
				return Path.Combine(sBase, "Apple.StandIn", sName + ".json");
			}
		}

		// ---- reading ----

		public NSObject ObjectForKey(string defaultName) => _Get(defaultName);
		public NSObject this[string key] { get => _Get(key); set => _Set(key, value); }
		public NSObject ValueForKey(NSString key) => _Get(key);
		public string StringForKey(string defaultName)
		{
			NSObject aValue = _Get(defaultName);
			return aValue is NSString || aValue is NSNumber ? aValue.Description : null;
		}
		public bool BoolForKey(string defaultName)
		{
			switch (_Get(defaultName))
			{
				case NSNumber n: return n.BoolValue;
				case NSString s:
					string v = ((string)s).Trim();
					return v.Equals("YES", StringComparison.OrdinalIgnoreCase) || v.Equals("true", StringComparison.OrdinalIgnoreCase)
						|| (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && d != 0);
			}
			return false;
		}
		public nint IntForKey(string defaultName) => (nint)DoubleForKey(defaultName);
		public double DoubleForKey(string defaultName)
		{
			switch (_Get(defaultName))
			{
				case NSNumber n: return n.DoubleValue;
				case NSString s: return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
			}
			return 0;
		}
		public float FloatForKey(string defaultName) => (float)DoubleForKey(defaultName);
		public NSData DataForKey(string defaultName) => _Get(defaultName) as NSData;

		// ---- writing ----

		public void SetString(string value, string defaultName) => _Set(defaultName, value == null ? null : new NSString(value));
		public void SetBool(bool value, string defaultName) => _Set(defaultName, NSNumber.FromBoolean(value));
		/// <summary>
		/// An integer is stored as a double, so values beyond 2^53 come back rounded, unlike
		/// Foundation, which keeps an integer NSNumber.
		/// </summary>
		public void SetInt(nint value, string defaultName) => _Set(defaultName, NSNumber.FromDouble(value));
		public void SetDouble(double value, string defaultName) => _Set(defaultName, NSNumber.FromDouble(value));
		public void SetFloat(float value, string defaultName) => _Set(defaultName, NSNumber.FromDouble(value));
		public void SetValueForKey(NSObject value, NSString key) => _Set(key, value);
		public void SetObjectForKey(NSObject value, string defaultName) => _Set(defaultName, value);
		public void RemoveObject(string defaultName) => _Set(defaultName, null);

		/// <summary>The values are written on each change: nothing is left to write.</summary>
		public bool Synchronize() => true;

		// ---- the file ----

		NSObject _Get(string sKey)
		{
			if (sKey == null) {
				return null;
			}
			lock (s_aLock) {
				_EnsureLoaded();
				return m_vValues.TryGetValue(sKey, out NSObject aValue) ? aValue : null;
			}
		}

		void _Set(string sKey, NSObject aValue)
		{
			if (sKey == null) {
				throw new ArgumentNullException(nameof(sKey));
			}
			lock (s_aLock) {
				_EnsureLoaded();
				if (aValue == null || aValue is NSNull) {
					m_vValues.Remove(sKey);
				}
				else {
					m_vValues[sKey] = aValue;
				}
				_Save();
			}
		}

		void _EnsureLoaded()
		{
			string sPath = StandInFilePath;
			if (sPath == m_sLoadedFrom) {
				return;
			}
			m_sLoadedFrom = sPath;
			m_vValues = new Dictionary<string, NSObject>();
			if (!File.Exists(sPath)) {
				return;
			}
			try {
				if (JsonNode.Parse(File.ReadAllText(sPath)) is JsonObject aRoot) {
					foreach (KeyValuePair<string, JsonNode> aPair in aRoot) {
						NSObject aValue = _FromJson(aPair.Value);
						if (aValue != null) {
							m_vValues[aPair.Key] = aValue;
						}
					}
				}
			}
			catch (JsonException) {
				// a broken file reads as empty defaults, as a broken plist does
			}
		}

		void _Save()
		{
			var aRoot = new JsonObject();
			foreach (KeyValuePair<string, NSObject> aPair in m_vValues) {
				aRoot[aPair.Key] = _ToJson(aPair.Value);
			}
			string sPath = m_sLoadedFrom;
			Directory.CreateDirectory(Path.GetDirectoryName(sPath));
			string sTemp = sPath + ".tmp";
			File.WriteAllText(sTemp, aRoot.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
			File.Move(sTemp, sPath, true);
		}

		static JsonNode _ToJson(NSObject aValue)
		{
			switch (aValue)
			{
				case NSString s: return JsonValue.Create((string)s);
				case NSNumber n: return JsonValue.Create(n.DoubleValue);
				case NSData d: return new JsonObject { ["data"] = Convert.ToBase64String(d.ToArray()) };
				case NSDate t: return new JsonObject { ["date"] = t.SecondsSinceReferenceDate };
				// An array or dictionary is stored as its Description text and reads back as a
				// string, unlike Foundation, which keeps property lists as they are.
				default: return JsonValue.Create(aValue.Description);
			}
		}

		static NSObject _FromJson(JsonNode aNode)
		{
			switch (aNode)
			{
				case JsonObject o when o["data"] is JsonValue v:
					return NSData.FromArray(Convert.FromBase64String((string)v));
				case JsonObject o when o["date"] is JsonValue v:
					return NSDate.FromTimeIntervalSinceReferenceDate((double)v);
				case JsonValue v when v.GetValueKind() == JsonValueKind.String:
					return new NSString((string)v);
				case JsonValue v when v.GetValueKind() == JsonValueKind.Number:
					return NSNumber.FromDouble((double)v);
				case JsonValue v when v.GetValueKind() == JsonValueKind.True:
					return NSNumber.FromBoolean(true);
				case JsonValue v when v.GetValueKind() == JsonValueKind.False:
					return NSNumber.FromBoolean(false);
			}
			return null;
		}
	}
}
