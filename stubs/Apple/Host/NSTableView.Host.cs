// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the row a right click hits (ClickedRow while the context menu is asked for).
using System;

namespace AppKit
{
	public partial class NSTableView
	{
		/// <summary>The console's right click on a row sets ClickedRow (-1: not on a row), as AppKit does before it asks for the menu.</summary>
		internal void HostSetClickedRow(nint nRow)
		{
			ClickedRow = nRow;
			ClickedColumn = nRow >= 0 ? 0 : -1;
		}

		/// <summary>The data source's object values of the row, one per visible column (the console's text for a drawn row).</summary>
		internal System.Collections.Generic.List<string> HostObjectValueTexts(nint nRow)
		{
			var vTexts = new System.Collections.Generic.List<string>();
			NSTableColumn[] vColumns = m_aColumns.Count > 0 ? m_aColumns.FindAll(c => !c.Hidden).ToArray() : new NSTableColumn[] { null };
			foreach (NSTableColumn aColumn in vColumns) {
				string sText = AskObjectValue(aColumn, nRow)?.Description;
				if (!string.IsNullOrEmpty(sText)) {
					vTexts.Add(sText.Replace("\n", " "));
				}
			}
			return vTexts;
		}
	}
}
