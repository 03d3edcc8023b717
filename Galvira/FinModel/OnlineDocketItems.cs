using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>The docket lines of an online trace.</summary>
	public class OnlineDocketItems
	{
		private readonly List<OnlineDocketItem> m_vItems;


		internal OnlineDocketItems(List<OnlineDocketItem> vItems)
		{
			m_vItems = vItems;
		}


		/// <summary>The icon of the worst line (Failure before Warning before the rest).</summary>
		public string WorstIcon
		{
			get
			{
				string[] vOrder = { "Failure", "Warning", "Info", "Success" };
				return m_vItems.Select(i => i.Icon).Where(s => s != null).OrderBy(s => Array.IndexOf(vOrder, s) < 0 ? vOrder.Length : Array.IndexOf(vOrder, s)).FirstOrDefault();
			}
		}


		/// <summary>The lines as an array.</summary>
		public OnlineDocketItem[] ToArray()
		{
			return m_vItems.ToArray();
		}
	}
}
