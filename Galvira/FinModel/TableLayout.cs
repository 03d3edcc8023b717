using System;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>The columns of a view's table, in order.</summary>
	public class TableLayout
	{
		private readonly TableColumn[] m_vColumns;


		/// <summary>A layout; columns are given as "Id:width", a '*' after the width marks the column that takes the rest (e.g. "Date:80", "Purpose:200*"); a width of 24 or less is an icon column.</summary>
		internal TableLayout(params string[] vsColumns)
		{
			m_vColumns = vsColumns.Select(s =>
			{
				string[] v = s.Split(':');
				bool fAuto = v[1].EndsWith("*");
				return new TableColumn(v[0], int.Parse(v[1].TrimEnd('*')), fAuto ? ModelDisplayStyle.Autosizable : ModelDisplayStyle.None);
			}).ToArray();
		}


		/// <summary>The columns in order.</summary>
		public TableColumn[] Columns
		{
			get { return m_vColumns; }
		}


		/// <summary>The column with the id (null if none).</summary>
		/// <param name="sIdentifier">Column id</param>
		public TableColumn FindColumn(string sIdentifier)
		{
			return m_vColumns.FirstOrDefault(c => c.Identifier == sIdentifier);
		}
	}
}
