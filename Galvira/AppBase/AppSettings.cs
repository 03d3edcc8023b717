using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The app's settings: text values by key, kept in a file in the app data folder.
	/// </summary>
	public class AppSettings
		{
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
		}
	}
