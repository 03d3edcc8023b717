namespace Galvira.Charting
{
	/// <summary>Shows a chart in a <see cref="ChartView"/> (a line, bars, an axis).</summary>
	public abstract class ChartRenderer
	{
		/// <summary>A renderer of a chart.</summary>
		protected ChartRenderer(Chart aChart)
		{
			Chart = aChart;
		}

		/// <summary>The chart shown.</summary>
		public Chart Chart { get; }
	}
}
