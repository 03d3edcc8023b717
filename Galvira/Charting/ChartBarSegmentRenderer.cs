namespace Galvira.Charting
{
	/// <summary>Shows one segment of a row of bar charts (a bar per series).</summary>
	public class ChartBarSegmentRenderer : ChartRenderer
	{
		/// <summary>A bar renderer of a segment.</summary>
		public ChartBarSegmentRenderer(IChartBarSegment aSegment)
			: base(aSegment?.Chart)
		{
			Segment = aSegment;
		}

		/// <summary>The segment shown.</summary>
		public IChartBarSegment Segment { get; }
	}
}
