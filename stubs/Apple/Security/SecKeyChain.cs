// Stand-in for Apple's Security framework (BankingZV runs on Linux): the keychain, kept in a file:
// Environment.SpecialFolder.ApplicationData ($XDG_CONFIG_HOME, else ~/.config) / Apple.StandIn / Keychain.json,
// readable by the user only. A generic password is keyed by its service and account. An item kept with an access
// control is given only to a query whose AuthenticationContext has evaluated its policy: the stand-in prompts no one
// itself, and answers InteractionNotAllowed instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Foundation;

namespace Security
{
	/// <summary>Adds, finds and removes keychain items.</summary>
	public static class SecKeyChain
	{
		static readonly object s_aLock = new object();

		/// <summary>Adds the item; DuplicateItem when an item with its service and account is there already.</summary>
		public static SecStatusCode Add(SecRecord record)
		{
			if (record == null || record.Service == null && record.Account == null) {
				return SecStatusCode.Param;
			}
			lock (s_aLock)
			{
				if (!_Load(out List<KeychainItem> vItems)) {
					return SecStatusCode.IO;
				}
				KeychainItem aItem = KeychainItem.From(record);
				if (vItems.Exists(i => i.Class == aItem.Class && i.Service == aItem.Service && i.Account == aItem.Account)) {
					return SecStatusCode.DuplicateItem;
				}
				vItems.Add(aItem);
				return _Save(vItems);
			}
		}

		/// <summary>The first item that matches the query, with its attributes and data; null (ItemNotFound) when none does.</summary>
		public static SecRecord QueryAsRecord(SecRecord query, out SecStatusCode result)
		{
			if (query == null) {
				result = SecStatusCode.Param;
				return null;
			}
			lock (s_aLock)
			{
				if (!_Load(out List<KeychainItem> vItems)) {
					result = SecStatusCode.IO;
					return null;
				}
				KeychainItem aItem = vItems.Find(i => i.Matches(query));
				if (aItem != null && aItem.Protected && query.AuthenticationContext?.StandInEvaluated != true) {
					result = SecStatusCode.InteractionNotAllowed;
					return null;
				}
				result = aItem == null ? SecStatusCode.ItemNotFound : SecStatusCode.Success;
				return aItem?.ToRecord();
			}
		}

		/// <summary>Removes every item that matches the query; ItemNotFound when none does.</summary>
		public static SecStatusCode Remove(SecRecord record)
		{
			if (record == null) {
				return SecStatusCode.Param;
			}
			lock (s_aLock)
			{
				if (!_Load(out List<KeychainItem> vItems)) {
					return SecStatusCode.IO;
				}
				if (vItems.RemoveAll(i => i.Matches(record)) == 0) {
					return SecStatusCode.ItemNotFound;
				}
				return _Save(vItems);
			}
		}

		// ---- the file ----

		/// <summary>The keychain file (asked each time: tests point XDG_CONFIG_HOME elsewhere).</summary>
		static string _FilePath()
		{
			string sFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
			return Path.Combine(sFolder, "Apple.StandIn", "Keychain.json");
		}

		static bool _Load(out List<KeychainItem> vItems)
		{
			vItems = new List<KeychainItem>();
			string sPath = _FilePath();
			try
			{
				if (File.Exists(sPath)) {
					vItems = JsonSerializer.Deserialize<List<KeychainItem>>(File.ReadAllText(sPath)) ?? new List<KeychainItem>();
				}
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is JsonException)
			{
				return false;
			}
		}

		static SecStatusCode _Save(List<KeychainItem> vItems)
		{
			string sPath = _FilePath();
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(sPath));
				string sTemp = sPath + ".tmp";
				File.WriteAllText(sTemp, JsonSerializer.Serialize(vItems, new JsonSerializerOptions { WriteIndented = true }));
				if (!OperatingSystem.IsWindows()) {
					File.SetUnixFileMode(sTemp, UnixFileMode.UserRead | UnixFileMode.UserWrite);
				}
				File.Move(sTemp, sPath, true);
				return SecStatusCode.Success;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				return SecStatusCode.IO;
			}
		}

		/// <summary>One item as the file keeps it.</summary>
		sealed class KeychainItem
		{
			public string Class { get; set; }
			public string Service { get; set; }
			public string Account { get; set; }
			public string Data { get; set; }
			public bool Protected { get; set; }

			public static KeychainItem From(SecRecord aRecord) => new KeychainItem {
				Class = aRecord.Kind.ToString(),
				Service = aRecord.Service,
				Account = aRecord.Account,
				Data = aRecord.ValueData == null ? null : Convert.ToBase64String(aRecord.ValueData.ToArray()),
				Protected = aRecord.AccessControl != null
			};

			public bool Matches(SecRecord aQuery) =>
				Class == aQuery.Kind.ToString()
				&& (aQuery.Service == null || aQuery.Service == Service)
				&& (aQuery.Account == null || aQuery.Account == Account);

			public SecRecord ToRecord() => new SecRecord(Enum.Parse<SecKind>(Class)) {
				Service = Service,
				Account = Account,
				ValueData = Data == null ? null : NSData.FromArray(Convert.FromBase64String(Data))
			};
		}
	}
}
