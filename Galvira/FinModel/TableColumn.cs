using System;

namespace Galvira.FinModel
{
	/// <summary>A column of a view's table layout: id, title, width and style.</summary>
	public class TableColumn
	{
		/// <summary>A column.</summary>
		internal TableColumn(string sIdentifier, int nWidth, ModelDisplayStyle nStyle)
		{
			ColumnInfo = new TableColumnInfo(sIdentifier, Txt.Get("TableColumn_" + sIdentifier));
			Width = nWidth;
			DisplayStyle = nStyle;
		}


		/// <summary>The column id (the GetTableValue column).</summary>
		public string Identifier
		{
			get { return ColumnInfo.Identifier; }
		}

		/// <summary>The header title.</summary>
		public string Title
		{
			get { return ColumnInfo.Title; }
		}

		/// <summary>The width in points.</summary>
		public int Width { get; }

		/// <summary>Display flags (Autosizable: takes the width the window gives).</summary>
		public ModelDisplayStyle DisplayStyle { get; }

		/// <summary>What the column shows.</summary>
		public TableColumnInfo ColumnInfo { get; }
	}
}
