using System;
using Galvira.BankingForms;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingViews
{
	/// <summary>A list of the banking window: the objects it shows (each view's GetObjects), its table layout, status line, quick search, filter and commands.</summary>
	public interface IModelObjectView : IDisposable
	{
		/// <summary>The view's id.</summary>
		ViewID ViewID { get; }

		/// <summary>The model.</summary>
		Model Model { get; }

		/// <summary>Raised when the view's objects changed (the table reloads).</summary>
		event EventHandler<EventArgs> Changed;

		/// <summary>The columns of the view's table.</summary>
		TableLayout TableLayout { get; }

		/// <summary>The column the table is sorted by at first.</summary>
		string SortColumn { get; }

		/// <summary>Where the table starts.</summary>
		TableScrollPosition DefaultScrollPosition { get; }

		/// <summary>The label of the status line (null = none).</summary>
		string StatusLabel { get; }

		/// <summary>The value of the status line as text.</summary>
		string StatusValueDisplayString { get; }

		/// <summary>The value of the status line (its colour).</summary>
		decimal StatusValue { get; }

		/// <summary>The badge of the view's tab (null = none).</summary>
		string BadgeText { get; }

		/// <summary>The quick search text (null = none).</summary>
		string QuickSearchText { get; }

		/// <summary>Filters the rows by a text.</summary>
		/// <param name="sText">Text to find (empty = all rows)</param>
		/// <param name="fImmediate">True to refresh at once</param>
		void QuickSearch(string sText, bool fImmediate);

		/// <summary>Whether the view has a filter panel.</summary>
		ModelObjectFilterPanelState FilterPanelState { get; }

		/// <summary>The object the filter panel edits (null = none).</summary>
		object FilterPanelObject { get; }

		/// <summary>The filter panel (null = none).</summary>
		FormPanel CreateFilterPanel();

		/// <summary>True while the filter panel is collapsed.</summary>
		bool FilterCollapsed { get; set; }

		/// <summary>Drops the filter.</summary>
		void ClearFilter();

		/// <summary>Restores the view's state of this session.</summary>
		void LoadSessionState();

		/// <summary>Keeps the view's state for this session.</summary>
		void SaveSessionState();

		/// <summary>The "new" command of the view (null where objects are not entered by hand).</summary>
		CommandInfo GetNewButton(IBankingFormHost aHost);

		/// <summary>The send and receive command (null where there is none).</summary>
		Command GetSendReceiveCommand(IBankingFormHost aHost);

		/// <summary>The check-all command (null where there is none).</summary>
		Command GetCheckAllCommand(IBankingFormHost aHost);

		/// <summary>The expand-all command (null where there is none).</summary>
		Command GetExpandAllCommand(IBankingFormHost aHost);

		/// <summary>The filter command (null where there is none).</summary>
		CommandInfo GetFilterCommand(IFormHost aHost);
	}
}
