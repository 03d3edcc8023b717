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
	}
}
