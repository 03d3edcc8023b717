using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Galvira.AppBase
	{
	/// <summary>
	/// The app's manifest: its names, copyright, web links, support address, texts and parameters (product SKUs, update URL…).
	/// Read at start from the data file <see cref="FILENAME"/> that ships beside the program.
	/// </summary>
	public class AppManifest
		{
		/// <summary>
		/// The manifest file's name (in the program's folder).
		/// </summary>
		public const string FILENAME = "AppManifest.json";

		private const string PARAMETERS = "AppParameters";
		private const string LANGUAGES = "AppLanguages";

		private readonly Dictionary<string, string> m_vValues = new Dictionary<string, string>(StringComparer.Ordinal);
		private readonly Dictionary<string, string> m_vParameters = new Dictionary<string, string>(StringComparer.Ordinal);
		private string[] m_vsLanguages;

		/// <summary>
		/// Reads the manifest file: a JSON object of texts, with the list "AppLanguages" and the object "AppParameters".
		/// A missing file gives an empty manifest (and a log entry).
		/// </summary>
		public static AppManifest Load(string sFilePath)
			{
			AppManifest aManifest = new AppManifest();
			if (!File.Exists(sFilePath))
				{
				Console.Error.WriteLine("manifest missing: " + sFilePath);
				return aManifest;
				}

			using (JsonDocument aDocument = JsonDocument.Parse(File.ReadAllText(sFilePath), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
				{
				foreach (JsonProperty aProperty in aDocument.RootElement.EnumerateObject())
					{
					if (aProperty.Name == PARAMETERS && aProperty.Value.ValueKind == JsonValueKind.Object)
						{
						foreach (JsonProperty aParameter in aProperty.Value.EnumerateObject())
							{
							aManifest.m_vParameters[aParameter.Name] = aParameter.Value.ToString();
							}
						}
					else if (aProperty.Name == LANGUAGES && aProperty.Value.ValueKind == JsonValueKind.Array)
						{
						List<string> vsLanguages = new List<string>();
						foreach (JsonElement aLanguage in aProperty.Value.EnumerateArray())
							{
							vsLanguages.Add(aLanguage.GetString());
							}
						aManifest.m_vsLanguages = vsLanguages.ToArray();
						}
					else if (aProperty.Value.ValueKind != JsonValueKind.Null)
						{
						aManifest.m_vValues[aProperty.Name] = aProperty.Value.ToString();
						}
					}
				}
			return aManifest;
			}

		/// <summary>
		/// The manifest's text of this name, or null.
		/// </summary>
		public string GetValue(string sName)
			{
			return m_vValues.TryGetValue(sName, out string sValue) && !string.IsNullOrEmpty(sValue) ? sValue : null;
			}

		/// <summary>
		/// The app parameter of this name (from "AppParameters"), or null.
		/// </summary>
		public string GetAppParameter(string sName)
			{
			return m_vParameters.TryGetValue(sName, out string sValue) && !string.IsNullOrEmpty(sValue) ? sValue : null;
			}

		/// <summary>The app's short name.</summary>
		public string AppName { get { return GetValue(nameof(AppName)) ?? "BankingZV"; } }
		/// <summary>The app's full name (window captions, menus, About).</summary>
		public string AppFullName { get { return GetValue(nameof(AppFullName)) ?? AppName; } }
		/// <summary>The copyright line.</summary>
		public string AppCopyright { get { return GetValue(nameof(AppCopyright)); } }
		/// <summary>What the app is, for the About panel.</summary>
		public string AppAbout { get { return GetValue(nameof(AppAbout)); } }
		/// <summary>The publisher.</summary>
		public string AppPublisher { get { return GetValue(nameof(AppPublisher)); } }
		/// <summary>The support web page.</summary>
		public string AppSupportLink { get { return GetValue(nameof(AppSupportLink)); } }
		/// <summary>The FAQ web page.</summary>
		public string AppFAQLink { get { return GetValue(nameof(AppFAQLink)); } }
		/// <summary>The manual.</summary>
		public string AppManualLink { get { return GetValue(nameof(AppManualLink)); } }
		/// <summary>The support mail address.</summary>
		public string AppSupportEMail { get { return GetValue(nameof(AppSupportEMail)); } }
		/// <summary>The hotline's phone number.</summary>
		public string AppHotlinePhoneNumber { get { return GetValue(nameof(AppHotlinePhoneNumber)); } }
		/// <summary>The Twitter page.</summary>
		public string AppTwitterLink { get { return GetValue(nameof(AppTwitterLink)); } }
		/// <summary>The Bluesky page.</summary>
		public string AppBlueskyLink { get { return GetValue(nameof(AppBlueskyLink)); } }
		/// <summary>The imprint page.</summary>
		public string AppImprintLink { get { return GetValue(nameof(AppImprintLink)); } }
		/// <summary>The end user licence agreement.</summary>
		public string AppEulaLink { get { return GetValue(nameof(AppEulaLink)); } }
		/// <summary>The privacy statement.</summary>
		public string AppPrivacyLink { get { return GetValue(nameof(AppPrivacyLink)); } }
		/// <summary>The accessibility statement.</summary>
		public string AppAccessibilityLink { get { return GetValue(nameof(AppAccessibilityLink)); } }
		/// <summary>The heading of the licence panel's banner.</summary>
		public string AppLicenseHeadingText { get { return GetValue(nameof(AppLicenseHeadingText)); } }
		/// <summary>The text of the licence panel's banner (no banner when empty).</summary>
		public string AppLicenseBodyText { get { return GetValue(nameof(AppLicenseBodyText)); } }
		/// <summary>The caption of the licence panel's buy button.</summary>
		public string AppShopLinkButton { get { return GetValue(nameof(AppShopLinkButton)); } }

		/// <summary>
		/// The languages the app is translated into (IETF tags).
		/// </summary>
		public string[] AppLanguages
			{
			get { return m_vsLanguages ?? new string[0]; }
			}
		}
	}
