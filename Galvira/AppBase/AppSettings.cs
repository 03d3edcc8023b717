using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The app's settings: text values by key, kept in a file in the app data folder.
	/// </summary>
	public class AppSettings
		{
		/// <summary>Setting: the user interface language (an IETF tag, null = the system's).</summary>
		public const string SETTING_LANGUAGE = "Language";
		/// <summary>Setting: developer mode.</summary>
		public const string SETTING_DEVELOPER = "Developer";
		/// <summary>Setting: the auto-lock timeout in milliseconds.</summary>
		public const string SETTING_TIMEOUT = "Timeout";
		/// <summary>The auto-lock timeout when none is set: 10 minutes.</summary>
		public const int DEFAULT_TIMEOUT = 10 * 60 * 1000;

		private readonly string m_sFilePath;
		private readonly Dictionary<string, string> m_vValues;

		/// <summary>
		/// Loads the settings kept in the given file (none when it doesn't exist).
		/// </summary>
		public AppSettings(string sFilePath)
			{
			m_sFilePath = sFilePath;
			m_vValues = File.Exists(sFilePath)
				? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(sFilePath))
				: new Dictionary<string, string>();
			}

		/// <summary>
		/// The value of a key, or null when it is not set.
		/// </summary>
		public string GetValue(string sKey)
			{
			lock (m_vValues)
				{
				return m_vValues.TryGetValue(sKey, out string sValue) ? sValue : null;
				}
			}

		/// <summary>
		/// Sets the value of a key (null removes it) and saves the settings.
		/// </summary>
		public void SetValue(string sKey, string sValue)
			{
			lock (m_vValues)
				{
				if (sValue == null)
					{
					m_vValues.Remove(sKey);
					}
				else
					{
					m_vValues[sKey] = sValue;
					}
				File.WriteAllText(m_sFilePath, JsonSerializer.Serialize(m_vValues));
				}
			}

		/// <summary>
		/// The yes/no value of a key; false when it is not set.
		/// </summary>
		public bool GetBoolValue(string sKey)
			{
			return GetBoolValue(sKey, false);
			}

		/// <summary>
		/// The yes/no value of a key; the default when it is not set.
		/// </summary>
		public bool GetBoolValue(string sKey, bool fDefault)
			{
			return bool.TryParse(GetValue(sKey), out bool fValue) ? fValue : fDefault;
			}

		/// <summary>
		/// Sets the yes/no value of a key.
		/// </summary>
		public void SetBoolValue(string sKey, bool fValue)
			{
			SetValue(sKey, fValue ? bool.TrueString : bool.FalseString);
			}

		/// <summary>
		/// The whole-number value of a key; the default when it is not set.
		/// </summary>
		public int GetIntValue(string sKey, int nDefault)
			{
			return int.TryParse(GetValue(sKey), NumberStyles.Integer, CultureInfo.InvariantCulture, out int nValue) ? nValue : nDefault;
			}

		/// <summary>
		/// Sets the whole-number value of a key.
		/// </summary>
		public void SetIntValue(string sKey, int nValue)
			{
			SetValue(sKey, nValue.ToString(CultureInfo.InvariantCulture));
			}

		/// <summary>
		/// The number value of a key; the default when it is not set.
		/// </summary>
		public double GetDoubleValue(string sKey, double nDefault)
			{
			return double.TryParse(GetValue(sKey), NumberStyles.Float, CultureInfo.InvariantCulture, out double nValue) ? nValue : nDefault;
			}

		/// <summary>
		/// Sets the number value of a key.
		/// </summary>
		public void SetDoubleValue(string sKey, double nValue)
			{
			SetValue(sKey, nValue.ToString("R", CultureInfo.InvariantCulture));
			}

		/// <summary>
		/// The user interface language (an IETF tag such as "de"), or null for the system's language.
		/// </summary>
		public string Language
			{
			get { return GetValue(SETTING_LANGUAGE); }
			set { SetValue(SETTING_LANGUAGE, string.IsNullOrEmpty(value) ? null : value); }
			}

		/// <summary>
		/// Developer mode (switched on by clicking the About panel's heading six times).
		/// </summary>
		public bool Developer
			{
			get { return GetBoolValue(SETTING_DEVELOPER); }
			set { SetBoolValue(SETTING_DEVELOPER, value); }
			}

		/// <summary>
		/// The auto-lock timeout in milliseconds (int.MaxValue or less than a second = off); 10 minutes when not set.
		/// </summary>
		public int Timeout
			{
			get { return GetIntValue(SETTING_TIMEOUT, DEFAULT_TIMEOUT); }
			set { SetIntValue(SETTING_TIMEOUT, value); }
			}
		}
	}
