using System;

namespace Galvira.BankingViews
{
	/// <summary>Whether a view offers a filter panel.</summary>
	public enum ModelObjectFilterPanelState
	{
		/// <summary>No filter panel</summary>
		None = 0,
		/// <summary>A filter panel, collapsed</summary>
		Hidden = 1,
		/// <summary>A filter panel, shown</summary>
		Visible = 2
	}
}
