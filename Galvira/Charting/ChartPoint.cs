using System;

namespace Galvira.Charting
{
	/// <summary>A point of a chart series: a date and its value.</summary>
	public readonly struct ChartPoint
	{
		/// <summary>A point.</summary>
		public ChartPoint(DateTime tDate, decimal dValue)
		{
			Date = tDate;
			Value = dValue;
		}

		/// <summary>The date.</summary>
		public DateTime Date { get; }

		/// <summary>The value.</summary>
		public decimal Value { get; }
	}
}
