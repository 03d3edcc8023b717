using System;
using Galvira.Charting;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A bar chart of one period of the category totals, with its labels.
	/// </summary>
	public class BankingChartsBarChart : IChartBarSegment
	{
		/// <summary>The chart.</summary>
		public Chart Chart { get; set; }
		/// <summary>First day of the period.</summary>
		public DateTime StartDate { get; set; }
		/// <summary>Last day of the period.</summary>
		public DateTime EndDate { get; set; }
		/// <summary>The period's label.</summary>
		public string LabelPrimary { get; set; }
		/// <summary>The period's total.</summary>
		public string LabelSecondary { get; set; }
		/// <summary>The tooltip.</summary>
		public string ToolTip { get; set; }
	}
}
