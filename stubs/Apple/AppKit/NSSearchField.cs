// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): only the members the program calls.
using CoreGraphics;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A text field for a search term: typing raises Changed, then (as the search is sent) Activated, then EditingEnded.</summary>
	public partial class NSSearchField : NSTextField
	{
		public NSSearchField() { }
		public NSSearchField(CGRect frameRect) : base(frameRect) { }
		protected internal NSSearchField(NativeHandle handle) : base(handle) { }

		public virtual bool SendsSearchStringImmediately { get; set; }
		public virtual bool SendsWholeSearchString { get; set; }
		public virtual string RecentsAutosaveName { get; set; }
		public virtual string[] RecentSearches { get; set; } = new string[0];

		/// <summary>As the user types, the search field sends its action (unless it sends the whole search string, on Return only).</summary>
		internal override void HostTextTyped()
		{
			if (!SendsWholeSearchString)
				OnActivated();
		}
	}

	/// <summary>A toolbar item holding a search field (macOS 11).</summary>
	public partial class NSSearchToolbarItem : NSToolbarItem
	{
		public NSSearchToolbarItem(string itemIdentifier) : base(itemIdentifier) { }

		NSSearchField m_aSearchField;
		public virtual NSSearchField SearchField { get => m_aSearchField; set { m_aSearchField = value; View = value; } }
	}
}
