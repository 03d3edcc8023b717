using System;

namespace Galvira.FinModel
{
	/// <summary>The chevron of a row that expands (a batch or split master) or marks a transfer (None and noChevron are the same).</summary>
	public enum ModelChevronType
	{
		/// <summary>No chevron</summary>
		None = 0,
		/// <summary>No chevron (same as None)</summary>
		noChevron = None,
		/// <summary>A master row whose children are not known yet</summary>
		MasterExpandUnknown = 1,
		/// <summary>An expanded master row</summary>
		MasterExpanded = 2,
		/// <summary>A collapsed master row</summary>
		MasterCollapsed = 3,
		/// <summary>One side of a transfer between own accounts</summary>
		TransferSide = 4
	}
}
