using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A payer: someone who pays the user by direct debit (name, IBAN, BIC, mandate).</summary>
	public class Payer : PaymtParty
	{
		[JsonInclude, JsonPropertyName("mandateID")] internal string m_MandateID;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal Payer()
		{
		}


		/// <summary>The mandate reference.</summary>
		[JsonIgnore]
		public string MandateID
		{
			get { return m_MandateID; }
			set { SetField(ref m_MandateID, value); }
		}


		/// <summary>The cells of a row: "Name", "IBAN", "BIC", "MandateID".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "MandateID": return m_MandateID;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
