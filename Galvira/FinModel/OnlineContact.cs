using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A bank contact (FinTS or EBICS): the bank, the login and the server address; send and receive fills its accounts.</summary>
	public class OnlineContact : ModelObject
	{
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("kind")] internal string m_Kind;
		[JsonInclude, JsonPropertyName("bankCode")] internal string m_BankCode;
		[JsonInclude, JsonPropertyName("userID")] internal string m_UserID;
		[JsonInclude, JsonPropertyName("url")] internal string m_Url;
		[JsonInclude, JsonPropertyName("lastSync")] internal DateTime? m_LastSync;
		[JsonInclude, JsonPropertyName("hostID")] internal string m_HostID;
		[JsonInclude, JsonPropertyName("partnerID")] internal string m_PartnerID;
		[JsonInclude, JsonPropertyName("pin")] internal string m_Pin;
		[JsonInclude, JsonPropertyName("entryIDs")] internal List<string> m_vEntryIDs = new List<string>();

		/// <summary>"FinTS".</summary>
		public const string KIND_FINTS = "FinTS";
		/// <summary>"EBICS".</summary>
		public const string KIND_EBICS = "EBICS";


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal OnlineContact()
		{
		}


		/// <summary>A new contact of a kind (FinTS: bank code and login; EBICS: host, partner and user id).</summary>
		internal OnlineContact(string sKind, string sBankCode, string sUserID, string sHostID, string sPartnerID)
		{
			m_Kind = sKind;
			m_BankCode = sBankCode?.Trim();
			m_UserID = sUserID?.Trim();
			m_HostID = sHostID?.Trim();
			m_PartnerID = sPartnerID?.Trim();
		}


		/// <summary>True for an EBICS contact.</summary>
		[JsonIgnore]
		public bool IsEbics
		{
			get { return m_Kind == KIND_EBICS; }
		}


		/// <summary>The EBICS host id (null for FinTS).</summary>
		[JsonIgnore]
		public string HostID
		{
			get { return m_HostID; }
		}


		/// <summary>The EBICS partner id (null for FinTS).</summary>
		[JsonIgnore]
		public string PartnerID
		{
			get { return m_PartnerID; }
		}


		/// <summary>True when the PIN is kept with the contact (in the encrypted wallet); else it is asked at each exchange.</summary>
		[JsonIgnore]
		public bool HasStoredPin
		{
			get { return !String.IsNullOrEmpty(m_Pin); }
		}


		/// <summary>The contact's name (the bank).</summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_Name; }
			set { SetField(ref m_Name, value); }
		}


		/// <summary>\"FinTS\" or \"EBICS\".</summary>
		[JsonIgnore]
		public string Kind
		{
			get { return m_Kind; }
			set { SetField(ref m_Kind, value); }
		}


		/// <summary>The bank code.</summary>
		[JsonIgnore]
		public string BankCode
		{
			get { return m_BankCode; }
			set { SetField(ref m_BankCode, value); }
		}


		/// <summary>The login.</summary>
		[JsonIgnore]
		public string UserID
		{
			get { return m_UserID; }
			set { SetField(ref m_UserID, value); }
		}


		/// <summary>The bank's server address.</summary>
		[JsonIgnore]
		public string Url
		{
			get { return m_Url; }
			set { SetField(ref m_Url, value); }
		}


		/// <summary>The last send and receive.</summary>
		[JsonIgnore]
		public DateTime? LastSync
		{
			get { return m_LastSync; }
			set { SetField(ref m_LastSync, value); }
		}


		/// <summary>The cells of a row: "Name", "Kind", "BankCode", "UserID", "Date".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_Name;
				case "Kind": return m_Kind;
				case "BankCode": return m_BankCode;
				case "UserID": return m_UserID;
				case "Date": return m_LastSync;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
