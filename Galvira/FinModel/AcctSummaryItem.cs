using System;

namespace Galvira.FinModel
{
	/// <summary>One extra line of a sidebar card: a label and a value (or a date).</summary>
	public class AcctSummaryItem
	{
		/// <summary>A line.</summary>
		internal AcctSummaryItem(string sLabel, string sValue, string sDate, AcctSummaryFlags nFlags)
		{
			Label = sLabel;
			ValueString = sValue;
			DateString = sDate;
			Flags = nFlags;
		}


		/// <summary>How the line is drawn.</summary>
		public AcctSummaryFlags Flags { get; }

		/// <summary>The label (left).</summary>
		public string Label { get; }

		/// <summary>The value (right).</summary>
		public string ValueString { get; }

		/// <summary>A date, where the line shows one instead of a value.</summary>
		public string DateString { get; }
	}
}
