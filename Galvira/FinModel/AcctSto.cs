using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>A standing order of an account: a payment repeated every few months from its first date until its last.</summary>
	public class AcctSto : Paymt
	{
		[JsonInclude, JsonPropertyName("intervalMonths")] internal int m_IntervalMonths;
		[JsonInclude, JsonPropertyName("lastDate")] internal DateTime? m_LastDate;


		/// <summary>For the JSON reader and the model.</summary>
		[JsonConstructor]
		internal AcctSto()
		{
		}


		/// <summary>Months between two executions.</summary>
		[JsonIgnore]
		public int IntervalMonths
		{
			get { return m_IntervalMonths; }
			set
			{
				BeginUpdate();
				m_IntervalMonths = value;
				EndUpdate();
			}
		}


		/// <summary>The last execution (null = no end).</summary>
		[JsonIgnore]
		public DateTime? LastDate
		{
			get { return m_LastDate; }
			set
			{
				BeginUpdate();
				m_LastDate = value;
				EndUpdate();
			}
		}


		/// <summary>The next execution from today (null when it has ended).</summary>
		[JsonIgnore]
		public DateTime? NextDate
		{
			get
			{
				int nMonths = Math.Max(1, m_IntervalMonths);
				DateTime tNext = m_Date;
				while (tNext < DateTime.Today)
				{
					tNext = tNext.AddMonths(nMonths);
				}
				return (m_LastDate.HasValue && tNext > m_LastDate.Value) ? (DateTime?)null : tNext;
			}
		}


		/// <summary>The cells of a row: "FirstDate", "LastDate", "Interval", "NextDate".</summary>
		public override object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "FirstDate": return m_Date;
				case "LastDate": return m_LastDate;
				case "Interval": return m_IntervalMonths;
				case "NextDate": return NextDate;
			}
			return base.GetTableValue(sColumn);
		}
	}
}
