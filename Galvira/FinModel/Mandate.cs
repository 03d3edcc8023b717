using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A direct debit mandate: its reference, the payer, when it was signed and last used, single or recurring, hidden.</summary>
	public class Mandate : ModelObject
	{
		[JsonInclude, JsonPropertyName("mandateID")] internal string m_MandateID;
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("iBAN")] internal string m_IBAN;
		[JsonInclude, JsonPropertyName("signedDate")] internal DateTime m_SignedDate;
		[JsonInclude, JsonPropertyName("lastUsed")] internal DateTime? m_LastUsed;
		[JsonInclude, JsonPropertyName("single")] internal bool m_Single;
		[JsonInclude, JsonPropertyName("hidden")] internal bool m_Hidden;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal Mandate()
		{
		}


		/// <summary>The mandate reference.</summary>
		[JsonIgnore]
		public string MandateID
		{
			get { return m_MandateID; }
			set { SetField(ref m_MandateID, value); }
		}


		/// <summary>The payer's name.</summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_Name; }
			set { SetField(ref m_Name, value); }
		}


		/// <summary>The payer's IBAN.</summary>
		[JsonIgnore]
		public string IBAN
		{
			get { return m_IBAN; }
			set { SetField(ref m_IBAN, value); }
		}


		/// <summary>Date of signature.</summary>
		[JsonIgnore]
		public DateTime SignedDate
		{
			get { return m_SignedDate; }
			set { SetField(ref m_SignedDate, value); }
		}


		/// <summary>Date of the last direct debit.</summary>
		[JsonIgnore]
		public DateTime? LastUsed
		{
			get { return m_LastUsed; }
			set { SetField(ref m_LastUsed, value); }
		}


		/// <summary>True for a one-off mandate.</summary>
		[JsonIgnore]
		public bool Single
		{
			get { return m_Single; }
			set { SetField(ref m_Single, value); }
		}


		/// <summary>True when the user hid it.</summary>
		[JsonIgnore]
		public bool Hidden
		{
			get { return m_Hidden; }
			set { SetField(ref m_Hidden, value); }
		}


		/// <summary>True when the mandate was not used for 36 months (it has expired).</summary>
		[JsonIgnore]
		internal bool IsOutdated
		{
			get { return (m_LastUsed ?? m_SignedDate) < DateTime.Today.AddMonths(-36); }
		}


		/// <summary>The cells of a row: "MandateID", "Name", "IBAN", "Date", "LastUsed", "Single".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "MandateID": return m_MandateID;
				case "Name": return m_Name;
				case "IBAN": return m_IBAN;
				case "Date": return m_SignedDate;
				case "LastUsed": return m_LastUsed;
				case "Single": return m_Single;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
