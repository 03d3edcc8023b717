using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A payer: someone who pays the user by direct debit (name, IBAN, BIC, mandate).</summary>
	public class Payer : ModelObject
	{
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("iBAN")] internal string m_IBAN;
		[JsonInclude, JsonPropertyName("bIC")] internal string m_BIC;
		[JsonInclude, JsonPropertyName("mandateID")] internal string m_MandateID;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal Payer()
		{
		}


		/// <summary>The payer's name.</summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_Name; }
			set
			{
				BeginUpdate();
				m_Name = value;
				EndUpdate();
			}
		}


		/// <summary>The payer's IBAN.</summary>
		[JsonIgnore]
		public string IBAN
		{
			get { return m_IBAN; }
			set
			{
				BeginUpdate();
				m_IBAN = value;
				EndUpdate();
			}
		}


		/// <summary>The payer's BIC.</summary>
		[JsonIgnore]
		public string BIC
		{
			get { return m_BIC; }
			set
			{
				BeginUpdate();
				m_BIC = value;
				EndUpdate();
			}
		}


		/// <summary>The mandate reference.</summary>
		[JsonIgnore]
		public string MandateID
		{
			get { return m_MandateID; }
			set
			{
				BeginUpdate();
				m_MandateID = value;
				EndUpdate();
			}
		}


		/// <summary>The cells of a row: "Name", "IBAN", "BIC", "MandateID".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_Name;
				case "IBAN": return m_IBAN;
				case "BIC": return m_BIC;
				case "MandateID": return m_MandateID;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
