using System;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A party of payments: name, IBAN and BIC; the base of payees, payers and payments (whose party is the counterparty).</summary>
	public abstract class PaymtParty : ModelObject
	{
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("iBAN")] internal string m_IBAN;
		[JsonInclude, JsonPropertyName("bIC")] internal string m_BIC;


		/// <summary>The party's name (of a payment: the counterparty's).</summary>
		[JsonIgnore]
		public string Name
		{
			get { return m_Name; }
			set { SetField(ref m_Name, value); }
		}


		/// <summary>The party's IBAN (of a payment: the counterparty's).</summary>
		[JsonIgnore]
		public string IBAN
		{
			get { return m_IBAN; }
			set { SetField(ref m_IBAN, value); }
		}


		/// <summary>The party's BIC (of a payment: the counterparty's).</summary>
		[JsonIgnore]
		public string BIC
		{
			get { return m_BIC; }
			set { SetField(ref m_BIC, value); }
		}


		/// <summary>The cells of a row: "Name", "IBAN", "BIC".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Name": return m_Name;
				case "IBAN": return m_IBAN;
				case "BIC": return m_BIC;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
