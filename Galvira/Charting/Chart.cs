using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.Charting
{
	/// <summary>
	/// A chart: its series of dated values, made by its callers from the model (balances, portfolio values, category totals).
	/// A renderer shows it in a <see cref="ChartView"/>.
	/// </summary>
	public class Chart
	{
		private readonly List<ChartSeries> m_vSeries = new List<ChartSeries>();


		/// <summary>An empty chart.</summary>
		/// <param name="sTitle">The chart's heading</param>
		/// <param name="sCurrencyCode">The currency of its values (null: none)</param>
		public Chart(string sTitle, string sCurrencyCode)
		{
			Title = sTitle;
			CurrencyCode = sCurrencyCode;
		}


		/// <summary>The chart's heading.</summary>
		public string Title { get; }

		/// <summary>The currency of its values.</summary>
		public string CurrencyCode { get; }

		/// <summary>The series, in drawing order.</summary>
		public ChartSeries[] Series
		{
			get { return m_vSeries.ToArray(); }
		}


		/// <summary>Adds an empty series.</summary>
		/// <param name="sName">The series' name (its legend)</param>
		public ChartSeries AddSeries(string sName)
		{
			ChartSeries aSeries = new ChartSeries(sName);
			m_vSeries.Add(aSeries);
			return aSeries;
		}


		/// <summary>True when no series holds a point.</summary>
		public bool IsEmpty
		{
			get { return m_vSeries.All(s => s.Points.Length == 0); }
		}


		/// <summary>The smallest value of all series (0 when empty).</summary>
		public decimal MinValue
		{
			get { return IsEmpty ? 0 : m_vSeries.SelectMany(s => s.Points).Min(p => p.Value); }
		}


		/// <summary>The largest value of all series (0 when empty).</summary>
		public decimal MaxValue
		{
			get { return IsEmpty ? 0 : m_vSeries.SelectMany(s => s.Points).Max(p => p.Value); }
		}
	}
}
