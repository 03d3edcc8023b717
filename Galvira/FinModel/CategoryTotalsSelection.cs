using System;

namespace Galvira.FinModel
{
	/// <summary>The period the category totals add up.</summary>
	public class CategoryTotalsSelection
	{
		/// <summary>A period.</summary>
		internal CategoryTotalsSelection(string sTitle, DateTime tStart, DateTime tEnd)
		{
			Title = sTitle;
			StartDate = tStart;
			EndDate = tEnd;
		}


		/// <summary>The period's name (e.g. "March 2025").</summary>
		public string Title { get; }

		/// <summary>First day.</summary>
		public DateTime StartDate { get; }

		/// <summary>Last day.</summary>
		public DateTime EndDate { get; }
	}
}
