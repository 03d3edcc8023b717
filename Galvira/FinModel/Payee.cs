using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A payee: someone the user pays (name, IBAN, BIC, kind).</summary>
	public class Payee : PaymtParty
	{
		[JsonInclude, JsonPropertyName("payeeType")] internal PayeeTypes m_PayeeType;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal Payee()
		{
		}


		/// <summary>Person or company.</summary>
		[JsonIgnore]
		public PayeeTypes PayeeType
		{
			get { return m_PayeeType; }
			set { SetField(ref m_PayeeType, value); }
		}


		/// <summary>The initials of the name (for the avatar).</summary>
		[JsonIgnore]
		public string Initials
		{
			get
			{
				string[] vWords = (m_Name ?? String.Empty).Split(new char[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
				return String.Concat(vWords.Take(2).Select(w => Char.ToUpperInvariant(w[0])));
			}
		}


		/// <summary>The payee's picture: none is kept here (the view draws the initials).</summary>
		public AppKit.NSImage LoadAvatarImage()
		{
			return null;
		}


		/// <summary>The cells of a row: "Name", "IBAN", "BIC", "Picture", "Initials".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Picture": return Initials;
				case "Initials": return Initials;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
