namespace Galvira.Charting
{
	/// <summary>Shows a chart's series as lines over time (balances, portfolio values).</summary>
	public class ChartLineRenderer : ChartRenderer
	{
		/// <summary>A line renderer of a chart.</summary>
		public ChartLineRenderer(Chart aChart)
			: base(aChart)
		{
		}
	}
}
