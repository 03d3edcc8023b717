// Stands in for the banks' FinTS and EBICS servers, which can't be had here: a small working bank
// that keeps its customers, accounts and bookings in a folder of JSON files (see the README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Galvira.StandIn.Bank
{
	/// <summary>Reads and writes the folder's JSON files.</summary>
	internal static class BankJson
	{
		private static readonly JsonSerializerOptions s_aOptions = CreateOptions();


		private static JsonSerializerOptions CreateOptions()
		{
			JsonSerializerOptions aOptions = new JsonSerializerOptions {
				WriteIndented = true,
				ReadCommentHandling = JsonCommentHandling.Skip,
				AllowTrailingCommas = true,
				PropertyNameCaseInsensitive = true,
				DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
				IgnoreReadOnlyProperties = true,
			};
			aOptions.Converters.Add(new JsonStringEnumConverter());
			aOptions.Converters.Add(new BankDateConverter());
			return aOptions;
		}


		/// <summary>Reads a file of the folder; a missing file gives a new T, or an error when it is required.</summary>
		internal static T Read<T>(string sFolder, string sFile, bool fRequired) where T : new()
		{
			string sPath = Path.Combine(sFolder, sFile);
			if (!File.Exists(sPath)) {
				if (fRequired) throw new FileNotFoundException("The bank folder " + sFolder + " has no " + sFile + ".", sPath);
				return new T();
			}
			try {
				T aValue = JsonSerializer.Deserialize<T>(File.ReadAllText(sPath), s_aOptions);
				return aValue == null ? new T() : aValue;
			}
			catch (JsonException ex) {
				throw new InvalidDataException("The bank file " + sPath + " is not valid: " + ex.Message, ex);
			}
		}


		/// <summary>Writes a file of the folder (through a temporary file, so a crash leaves the old one).</summary>
		internal static void Write<T>(string sFolder, string sFile, T aValue)
		{
			string sPath = Path.Combine(sFolder, sFile);
			string sTemp = sPath + ".tmp";
			File.WriteAllText(sTemp, JsonSerializer.Serialize(aValue, s_aOptions) + Environment.NewLine);
			File.Move(sTemp, sPath, true);
		}
	}
}
