using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A line of an online exchange's docket: a text and its icon.</summary>
	public class OnlineDocketItem : ModelObject
	{
		[JsonInclude, JsonPropertyName("text")] internal string m_Text;
		[JsonInclude, JsonPropertyName("icon")] internal string m_Icon;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal OnlineDocketItem()
		{
		}


		/// <summary>The line's text.</summary>
		[JsonIgnore]
		public string Text
		{
			get { return m_Text; }
		}


		/// <summary>The line's icon name (e.g. \"Success\", \"Warning\", \"Failure\").</summary>
		[JsonIgnore]
		public string Icon
		{
			get { return m_Icon; }
		}


		/// <summary>A docket line.</summary>
		internal OnlineDocketItem(string sText, string sIcon)
		{
			m_Text = sText;
			m_Icon = sIcon;
		}


		/// <summary>The cells of a row: "Text".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Text": return m_Text;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
