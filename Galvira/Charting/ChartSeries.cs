using System;
using System.Collections.Generic;

namespace Galvira.Charting
{
	/// <summary>A series of a chart: dated values in date order.</summary>
	public class ChartSeries
	{
		private readonly List<ChartPoint> m_vPoints = new List<ChartPoint>();


		/// <summary>An empty series.</summary>
		internal ChartSeries(string sName)
		{
			Name = sName;
		}


		/// <summary>The series' name (its legend).</summary>
		public string Name { get; }

		/// <summary>The points.</summary>
		public ChartPoint[] Points
		{
			get { return m_vPoints.ToArray(); }
		}


		/// <summary>Adds a point (a later date than the last; a point on the same date replaces it).</summary>
		public void AddPoint(DateTime tDate, decimal dValue)
		{
			if (m_vPoints.Count > 0 && m_vPoints[m_vPoints.Count - 1].Date == tDate)
			{
				m_vPoints[m_vPoints.Count - 1] = new ChartPoint(tDate, dValue);
				return;
			}
			m_vPoints.Add(new ChartPoint(tDate, dValue));
		}
	}
}
