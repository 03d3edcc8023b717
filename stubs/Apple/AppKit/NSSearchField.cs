// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using CoreGraphics;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A text field for a search term: typing raises Changed, EditingEnded and (as the search is sent) Activated.</summary>
	public partial class NSSearchField : NSTextField
	{
		public NSSearchField() { }
		public NSSearchField(CGRect frameRect) : base(frameRect) { }
		protected internal NSSearchField(NativeHandle handle) : base(handle) { }

		public virtual bool SendsSearchStringImmediately { get; set; }
		public virtual bool SendsWholeSearchString { get; set; }
		public virtual string RecentsAutosaveName { get; set; }
		public virtual string[] RecentSearches { get; set; } = new string[0];
	}

	/// <summary>A toolbar item holding a search field (macOS 11).</summary>
	public partial class NSSearchToolbarItem : NSToolbarItem
	{
		public NSSearchToolbarItem(string itemIdentifier) : base(itemIdentifier) { }

		NSSearchField m_aSearchField;
		public virtual NSSearchField SearchField { get => m_aSearchField; set { m_aSearchField = value; View = value; } }
	}
}
