namespace Galvira.Charting
{
	/// <summary>One segment (period) of a row of bar charts.</summary>
	public interface IChartBarSegment
	{
		/// <summary>The segment's chart (a series per bar).</summary>
		Chart Chart { get; }
	}
}
