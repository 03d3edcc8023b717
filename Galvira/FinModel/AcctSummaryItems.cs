using System;
using System.Collections.Generic;

namespace Galvira.FinModel
{
	/// <summary>The extra lines of a sidebar card.</summary>
	public class AcctSummaryItems
	{
		private readonly List<AcctSummaryItem> m_vItems = new List<AcctSummaryItem>();


		/// <summary>How many lines there are.</summary>
		public int Count
		{
			get { return m_vItems.Count; }
		}


		/// <summary>The line at an index.</summary>
		public AcctSummaryItem this[int nIndex]
		{
			get { return m_vItems[nIndex]; }
		}


		/// <summary>Removes every line.</summary>
		public void Clear()
		{
			m_vItems.Clear();
		}


		/// <summary>Adds a line.</summary>
		internal void Add(AcctSummaryItem aItem)
		{
			m_vItems.Add(aItem);
		}
	}
}
