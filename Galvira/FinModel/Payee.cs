using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A payee: someone the user pays (name, IBAN, BIC, kind).</summary>
	public class Payee : ModelObject
	{
		[JsonInclude, JsonPropertyName("name")] internal string m_Name;
		[JsonInclude, JsonPropertyName("iBAN")] internal string m_IBAN;
		[JsonInclude, JsonPropertyName("bIC")] internal string m_BIC;
		[JsonInclude, JsonPropertyName("payeeType")] internal PayeeTypes m_PayeeType;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal Payee()
		{
		}


		/// <summary>The payee's name.</summary>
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


		/// <summary>The payee's IBAN.</summary>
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


		/// <summary>The payee's BIC.</summary>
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


		/// <summary>Person or company.</summary>
		[JsonIgnore]
		public PayeeTypes PayeeType
		{
			get { return m_PayeeType; }
			set
			{
				BeginUpdate();
				m_PayeeType = value;
				EndUpdate();
			}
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
				case "Name": return m_Name;
				case "IBAN": return m_IBAN;
				case "BIC": return m_BIC;
				case "Picture": return Initials;
				case "Initials": return Initials;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
