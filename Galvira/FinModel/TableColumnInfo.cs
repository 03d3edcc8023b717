using System;

namespace Galvira.FinModel
{
	/// <summary>What a table column shows: its id (the GetTableValue column) and its title.</summary>
	public class TableColumnInfo
	{
		/// <summary>A column's info.</summary>
		internal TableColumnInfo(string sIdentifier, string sTitle)
		{
			Identifier = sIdentifier;
			Title = sTitle;
		}


		/// <summary>The column id.</summary>
		public string Identifier { get; }

		/// <summary>The header title.</summary>
		public string Title { get; }
	}
}
