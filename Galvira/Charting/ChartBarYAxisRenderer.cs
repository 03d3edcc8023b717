namespace Galvira.Charting
{
	/// <summary>Shows the value axis of a row of bar charts (the scale of <see cref="Chart.MinValue"/>..<see cref="Chart.MaxValue"/>).</summary>
	public class ChartBarYAxisRenderer : ChartRenderer
	{
		/// <summary>An axis renderer of a chart (the chart may be null: no axis).</summary>
		public ChartBarYAxisRenderer(Chart aChart)
			: base(aChart)
		{
		}
	}
}
