using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A paycheck of an account: date, employer, gross and net pay.</summary>
	public class AcctPayCheck : ModelObject
	{
		[JsonInclude, JsonPropertyName("date")] internal DateTime m_Date;
		[JsonInclude, JsonPropertyName("employer")] internal string m_Employer;
		[JsonInclude, JsonPropertyName("gross")] internal decimal m_Gross;
		[JsonInclude, JsonPropertyName("net")] internal decimal m_Net;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctPayCheck()
		{
		}


		/// <summary>The pay date.</summary>
		[JsonIgnore]
		public DateTime Date
		{
			get { return m_Date; }
			set { SetField(ref m_Date, value); }
		}


		/// <summary>The employer.</summary>
		[JsonIgnore]
		public string Employer
		{
			get { return m_Employer; }
			set { SetField(ref m_Employer, value); }
		}


		/// <summary>Gross pay.</summary>
		[JsonIgnore]
		public decimal Gross
		{
			get { return m_Gross; }
			set { SetField(ref m_Gross, value); }
		}


		/// <summary>Net pay.</summary>
		[JsonIgnore]
		public decimal Net
		{
			get { return m_Net; }
			set { SetField(ref m_Net, value); }
		}


		/// <summary>The account the paycheck belongs to.</summary>
		[JsonIgnore]
		public Acct Acct
		{
			get { return Parent as Acct; }
		}


		/// <summary>The cells of a row: "Date", "Name", "Gross", "Value".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Date": return m_Date;
				case "Name": return m_Employer;
				case "Gross": return m_Gross;
				case "Value": return m_Net;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
