// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the console's screen: the front window, `show`, `menus`, finding a view by #n or text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Foundation;

namespace AppKit
{
	internal static partial class ConsoleHost
	{
		/// <summary>One numbered line of `show`: a view and its depth; in the toolbar, the item on its first line (View null for an item without a view).</summary>
		internal struct ScreenEntry
		{
			public NSView View;
			public int Depth;
			public NSToolbarItem Item;
			public bool InToolbar;
		}

		/// <summary>The window the user looks at: the innermost modal window, alert or panel, else the key window; then its sheet.</summary>
		public static NSWindow FrontWindow()
		{
			NSWindow aWindow = TopModalSession?.Window;
			if (aWindow != null && !aWindow.IsVisible) {
				aWindow = null;   // a modal window that was closed while its loop still runs
			}
			if (aWindow == null) {
				aWindow = NSApplication.SharedApplication.KeyWindow;
			}
			if (aWindow == null) {
				aWindow = NSApplication.HostFrontmostVisibleWindow();
			}
			int nGuard = 0;
			while (aWindow != null && aWindow.AttachedSheet != null && nGuard++ < 20) {
				aWindow = aWindow.AttachedSheet;
			}
			return aWindow;
		}

		/// <summary>The numbered views of the front window, the same way each time.</summary>
		public static List<ScreenEntry> Entries(NSWindow aWindow)
		{
			var vEntries = new List<ScreenEntry>();
			if (aWindow == null) {
				return vEntries;
			}
			NSAlert aAlert = NSAlert.HostAlertOf(aWindow);
			if (aAlert != null) {
				if (aAlert.AccessoryView != null) {
					_Collect(aAlert.AccessoryView, 1, vEntries);
				}
				foreach (NSButton aButton in aAlert.Buttons ?? new NSButton[0]) {
					if (!aButton.Hidden) {
						vEntries.Add(new ScreenEntry { View = aButton, Depth = 1 });
					}
				}
				return vEntries;
			}
			if (aWindow is NSSavePanel) {
				return vEntries;
			}
			if (aWindow.ContentView != null) {
				_Collect(aWindow.ContentView, 1, vEntries);
			}
			// the toolbar after the content, so that the content's numbers stay the same
			NSToolbar aToolbar = aWindow.Toolbar;
			if (aToolbar != null && aToolbar.Visible) {
				foreach (NSToolbarItem aItem in aToolbar.VisibleItems ?? new NSToolbarItem[0]) {
					int nFirst = vEntries.Count;
					if (aItem.View == null) {
						if (aItem.Identifier != NSToolbar.NSToolbarSpaceItemIdentifier && aItem.Identifier != NSToolbar.NSToolbarFlexibleSpaceItemIdentifier) {
							vEntries.Add(new ScreenEntry { Item = aItem, Depth = 2 });
						}
					}
					else {
						_Collect(aItem.View, 2, vEntries);
					}
					for (int i = nFirst; i < vEntries.Count; i++) {
						ScreenEntry aEntry = vEntries[i];
						aEntry.InToolbar = true;
						aEntry.Item = i == nFirst ? aItem : null;
						vEntries[i] = aEntry;
					}
				}
			}
			return vEntries;
		}

		static void _Collect(NSView aView, int nDepth, List<ScreenEntry> vEntries)
		{
			if (aView == null || aView.Hidden) {
				return;
			}
			vEntries.Add(new ScreenEntry { View = aView, Depth = nDepth });
			if (aView is NSTableView aTable) {
				// one line per row (its cells' texts); a row's views are numbered too when it holds a control to use
				aTable.LayoutSubtreeIfNeeded();
				foreach (NSView aRow in aTable.Subviews ?? new NSView[0]) {
					if (aRow is NSTableRowView && !aRow.Hidden) {
						vEntries.Add(new ScreenEntry { View = aRow, Depth = nDepth + 1 });
						if (_HasControl(aRow)) {
							foreach (NSView aSub in aRow.Subviews ?? new NSView[0]) {
								_Collect(aSub, nDepth + 2, vEntries);
							}
						}
					}
				}
				return;
			}
			foreach (NSView aSub in aView.Subviews ?? new NSView[0]) {
				_Collect(aSub, nDepth + 1, vEntries);
			}
		}

		/// <summary>True when the view holds a control a user works with (a button, an editable field, a pop-up…), not only labels.</summary>
		static bool _HasControl(NSView aView)
		{
			foreach (NSView aSub in aView.Subviews ?? new NSView[0]) {
				if (aSub.Hidden) {
					continue;
				}
				if (aSub is NSTextField aField ? aField.Editable : aSub is NSControl) {
					return true;
				}
				if (aSub is NSText || _HasControl(aSub)) {
					return true;
				}
			}
			return false;
		}

		// ---- show ----

		static void Show()
		{
			if (TopSession != null && TopSession.Kind == ConsoleSessionKind.Menu) {
				_PrintOpenMenu(TopSession.CurrentMenu, TopSession.CurrentMenu == TopSession.Menu ? TopSession.MenuView : null);
				return;
			}
			NSWindow aWindow = FrontWindow();
			if (aWindow == null) {
				WriteLine("(no window)");
				return;
			}
			NSAlert aAlert = NSAlert.HostAlertOf(aWindow);
			string sWhere = _WindowRole(aWindow);
			if (aAlert != null) {
				WriteLine($"{sWhere}alert \"{aAlert.MessageText}\" ({aAlert.AlertStyle})");
				if (!string.IsNullOrEmpty(aAlert.InformativeText)) {
					foreach (string sLine in aAlert.InformativeText.Split('\n')) {
						WriteLine("  " + sLine.TrimEnd('\r'));
					}
				}
			}
			else if (aWindow is NSSavePanel aPanel) {
				bool fOpen = aWindow is NSOpenPanel;
				WriteLine($"{sWhere}{(fOpen ? "open" : "save")} panel \"{_PanelTitle(aPanel)}\"");
				if (aPanel.DirectoryUrl != null) {
					WriteLine("  directory " + aPanel.DirectoryUrl.Path);
				}
				if (!fOpen && !string.IsNullOrEmpty(aPanel.NameFieldStringValue)) {
					WriteLine("  name " + aPanel.NameFieldStringValue);
				}
				WriteLine("  (answer: choose /path | cancel)");
				return;
			}
			else {
				WriteLine($"{sWhere}window \"{aWindow.Title}\" ({aWindow.GetType().Name})");
			}
			List<ScreenEntry> vEntries = Entries(aWindow);
			for (int i = 0; i < vEntries.Count; i++) {
				if (vEntries[i].InToolbar && (i == 0 || !vEntries[i - 1].InToolbar)) {
					WriteLine("  toolbar");
				}
				_PrintEntry(i + 1, vEntries[i]);
			}
		}

		static string _WindowRole(NSWindow aWindow)
		{
			if (aWindow.SheetParent != null) {
				return "sheet ";
			}
			foreach (ConsoleSession aSession in s_vSessions) {
				if (aSession.Window == aWindow && aSession.Kind != ConsoleSessionKind.Main) {
					return "modal ";
				}
			}
			return string.Empty;
		}

		static string _PanelTitle(NSSavePanel aPanel)
		{
			if (!string.IsNullOrEmpty(aPanel.Title)) {
				return aPanel.Title;
			}
			if (!string.IsNullOrEmpty(aPanel.Message)) {
				return aPanel.Message;
			}
			return aPanel.Prompt ?? string.Empty;
		}

		static void _PrintEntry(int nNumber, ScreenEntry aEntry)
		{
			NSView aView = aEntry.View;
			var sb = new StringBuilder();
			sb.Append(' ', aEntry.Depth * 2);
			sb.Append('#').Append(nNumber.ToString(CultureInfo.InvariantCulture)).Append(' ');
			if (aView == null) {
				// a toolbar item without a view: its label
				sb.Append(aEntry.Item.GetType().Name).Append(" \"").Append(aEntry.Item.Label ?? string.Empty).Append('"');
				if (!aEntry.Item.Enabled) {
					sb.Append(" [off]");
				}
				WriteLine(sb.ToString());
				return;
			}
			if (aView is NSTableRowView && aView.Superview is NSTableView aRowTable) {
				nint nRow = aRowTable.RowForView(aView);
				var vTexts = new List<string>();
				foreach (NSView aCell in aView.Subviews ?? new NSView[0]) {
					var vCell = new List<string>();
					_CollectTexts(aCell, vCell);
					if (vCell.Count > 0) {
						vTexts.Add(string.Join(" ", vCell));
					}
				}
				if (vTexts.Count == 0) {
					// a drawn row: its accessibility text or tooltip, else the data source's object values
					string sRowText = _AccessibleText(aView) ?? aView.ToolTip;
					if (string.IsNullOrEmpty(sRowText)) {
						sRowText = (aView.Subviews ?? new NSView[0]).Select(v => _AccessibleText(v) ?? v.ToolTip).FirstOrDefault(t => !string.IsNullOrEmpty(t));
					}
					if (!string.IsNullOrEmpty(sRowText)) {
						vTexts.Add(sRowText.Replace("\n", " "));
					}
					else {
						vTexts.AddRange(aRowTable.HostObjectValueTexts(nRow));
					}
				}
				sb.Append("row ").Append(nRow.ToString(CultureInfo.InvariantCulture)).Append(": ").Append(string.Join(" | ", vTexts));
				if (aRowTable.IsRowSelected(nRow)) {
					sb.Append(" [selected]");
				}
				WriteLine(sb.ToString());
				return;
			}
			sb.Append(aView.GetType().Name);
			string sText = ViewText(aView, out bool fPlaceholder);
			if (!string.IsNullOrEmpty(sText)) {
				sb.Append(fPlaceholder ? " placeholder \"" : " \"").Append(sText.Replace("\n", "\\n")).Append('"');
			}
			if (aView is NSControl aControl && !aControl.Enabled) {
				sb.Append(" [off]");
			}
			if (aView is NSButton aButton && aButton.State == NSCellStateValue.On) {
				sb.Append(" [x]");
			}
			string sExtra = _ViewExtra(aView);
			if (!string.IsNullOrEmpty(sExtra)) {
				sb.Append(' ').Append(sExtra);
			}
			if (aEntry.Item != null && !string.IsNullOrEmpty(aEntry.Item.Label) && aEntry.Item.Label != sText) {
				sb.Append(" (label \"").Append(aEntry.Item.Label).Append("\")");
			}
			WriteLine(sb.ToString());
		}

		/// <summary>The text a user reads on the view: title, string value, or placeholder.</summary>
		public static string ViewText(NSView aView, out bool fPlaceholder)
		{
			fPlaceholder = false;
			switch (aView)
			{
				case NSPopUpButton aPopup:
					return aPopup.PullsDown ? _FirstItemTitle(aPopup) : aPopup.TitleOfSelectedItem ?? string.Empty;
				case NSButton aButton:
					// an image button: what it tells accessibility, else its tooltip
					return !string.IsNullOrEmpty(aButton.Title) ? aButton.Title : _AccessibleText(aButton) ?? aButton.ToolTip ?? string.Empty;
				case NSSecureTextField aSecure:
					if (string.IsNullOrEmpty(aSecure.StringValue)) {
						fPlaceholder = !string.IsNullOrEmpty(aSecure.PlaceholderString);
						return aSecure.PlaceholderString ?? string.Empty;
					}
					return new string('•', aSecure.StringValue.Length);
				case NSTextField aField:
					if (string.IsNullOrEmpty(aField.StringValue)) {
						fPlaceholder = !string.IsNullOrEmpty(aField.PlaceholderString);
						return aField.PlaceholderString ?? string.Empty;
					}
					return aField.StringValue;
				case NSText aText:
					return aText.Value ?? string.Empty;
				case NSSegmentedControl aSegmented:
					{
						var vLabels = new List<string>();
						for (nint i = 0; i < aSegmented.SegmentCount; i++) {
							string sLabel = aSegmented.GetLabel(i) ?? string.Empty;
							vLabels.Add(i == aSegmented.SelectedSegment ? "[" + sLabel + "]" : sLabel);
						}
						return string.Join(" | ", vLabels);
					}
				case NSSlider aSlider:
					return aSlider.DoubleValue.ToString(CultureInfo.InvariantCulture);
				case NSDatePicker aPicker:
					return aPicker.StringValue ?? string.Empty;
				case NSBox aBox:
					return aBox.Title ?? string.Empty;
				case NSTabView aTabView:
					return aTabView.TabLabels;
				case NSControl aControl:
					return aControl.StringValue ?? string.Empty;
			}
			return string.Empty;
		}

		static string _FirstItemTitle(NSPopUpButton aPopup)
		{
			return aPopup.ItemCount > 0 ? aPopup.ItemAtIndex(0)?.Title ?? string.Empty : aPopup.Title ?? string.Empty;
		}

		static string _ViewExtra(NSView aView)
		{
			switch (aView)
			{
				case NSPopUpButton aPopup:
					return $"({aPopup.ItemCount} items{(aPopup.PullsDown ? ", pull-down" : string.Empty)})";
				case NSSlider aSlider:
					return $"({aSlider.MinValue.ToString(CultureInfo.InvariantCulture)}…{aSlider.MaxValue.ToString(CultureInfo.InvariantCulture)})";
				case NSTableView aTable:
					return $"({aTable.RowCount} rows)";
			}
			return null;
		}

		static void _CollectTexts(NSView aView, List<string> vTexts)
		{
			if (aView == null || aView.Hidden) {
				return;
			}
			int nBefore = vTexts.Count;
			string sText = ViewText(aView, out bool fPlaceholder);
			if (!string.IsNullOrEmpty(sText) && !fPlaceholder) {
				vTexts.Add(sText.Replace("\n", " "));
			}
			if (aView is NSTableView) {
				return;
			}
			foreach (NSView aSub in aView.Subviews ?? new NSView[0]) {
				_CollectTexts(aSub, vTexts);
			}
			if (vTexts.Count == nBefore && _AccessibleText(aView) is string sAccessible) {
				// a view that draws its texts: what it tells accessibility
				vTexts.Add(sAccessible.Replace("\n", " "));
			}
		}

		/// <summary>The view's accessibility label or title, null when it has none.</summary>
		static string _AccessibleText(NSView aView)
		{
			if (!string.IsNullOrWhiteSpace(aView.AccessibilityLabel)) {
				return aView.AccessibilityLabel.Trim();
			}
			if (!string.IsNullOrWhiteSpace(aView.AccessibilityTitle)) {
				return aView.AccessibilityTitle.Trim();
			}
			return null;
		}

		// ---- finding a view ----

		/// <summary>Finds "#n" or a visible text in the front window; prints "? …" and returns null when there is none (or it is a toolbar item without a view).</summary>
		public static NSView FindView(string sWhat)
		{
			ScreenEntry? aEntry = FindEntry(sWhat);
			if (aEntry != null && aEntry.Value.View == null) {
				Complain("a toolbar item without a view: " + Unquote(sWhat));
				return null;
			}
			return aEntry?.View;
		}

		/// <summary>Finds "#n" or a visible text (a toolbar item's label too) in the front window; prints "? …" and returns null when there is none.</summary>
		public static ScreenEntry? FindEntry(string sWhat)
		{
			sWhat = Unquote(sWhat);
			NSWindow aWindow = FrontWindow();
			if (aWindow == null) {
				Complain("no window");
				return null;
			}
			List<ScreenEntry> vEntries = Entries(aWindow);
			if (sWhat.StartsWith("#", StringComparison.Ordinal)) {
				if (int.TryParse(sWhat.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) && n >= 1 && n <= vEntries.Count) {
					return vEntries[n - 1];
				}
				Complain("no view " + sWhat);
				return null;
			}
			string _Text(ScreenEntry e) => e.View != null ? ViewText(e.View, out _) : e.Item.Label ?? string.Empty;
			// a button's title first, then any text, then the same ignoring case and a trailing ellipsis or colon
			int nFound = vEntries.FindIndex(e => e.View is NSButton && _Text(e) == sWhat);
			if (nFound < 0) {
				nFound = vEntries.FindIndex(e => _Text(e) == sWhat);
			}
			string sLoose = _Loose(sWhat);
			if (nFound < 0) {
				nFound = vEntries.FindIndex(e => e.View is NSButton && _Loose(_Text(e)) == sLoose);
			}
			if (nFound < 0) {
				nFound = vEntries.FindIndex(e => _Loose(_Text(e)) == sLoose);
			}
			if (nFound < 0) {
				// a toolbar item's label
				nFound = vEntries.FindIndex(e => e.Item != null && e.Item.Label == sWhat);
				if (nFound < 0 && sLoose.Length > 0) {
					nFound = vEntries.FindIndex(e => e.Item != null && _Loose(e.Item.Label) == sLoose);
				}
			}
			if (nFound < 0) {
				// a view's class name, when it is the only one of its class
				var vByClass = Enumerable.Range(0, vEntries.Count).Where(i => vEntries[i].View?.GetType().Name == sWhat).ToList();
				if (vByClass.Count == 1) {
					nFound = vByClass[0];
				}
			}
			if (nFound < 0 && aWindow is NSPopover.PopoverWindow aPopoverWindow && aPopoverWindow.Popover.Behavior == NSPopoverBehavior.Transient) {
				// a click outside a transient popover closes it and reaches the window below
				aPopoverWindow.Popover.Close();
				return FindEntry(sWhat);
			}
			if (nFound < 0) {
				Complain("no view \"" + sWhat + "\"");
				return null;
			}
			return vEntries[nFound];
		}

		static string _Loose(string s)
		{
			s = (s ?? string.Empty).Trim();
			s = s.TrimEnd('…', ':', '.').Trim();
			return s.ToLowerInvariant();
		}

		/// <summary>True when a menu title matches what the user typed.</summary>
		public static bool TitleMatches(string sTitle, string sWhat)
		{
			return sTitle == sWhat || (_Loose(sTitle) == _Loose(sWhat) && _Loose(sWhat).Length > 0);
		}

		// ---- menus ----

		static void Menus()
		{
			NSMenu aMain = NSApplication.SharedApplication.MainMenu;
			if (aMain == null) {
				WriteLine("(no main menu)");
				return;
			}
			_PrintMenu(aMain, 0, new HashSet<NSMenu>());
		}

		static void _PrintMenu(NSMenu aMenu, int nDepth, HashSet<NSMenu> vSeen)
		{
			if (!vSeen.Add(aMenu)) {
				return;
			}
			aMenu.WillOpenForUser();
			try
			{
				foreach (NSMenuItem aItem in aMenu.Items ?? new NSMenuItem[0]) {
					if (aItem.Hidden) {
						continue;
					}
					WriteLine(new string(' ', nDepth * 2) + MenuItemLine(aItem));
					if (aItem.HasSubmenu && aItem.Submenu != null) {
						_PrintMenu(aItem.Submenu, nDepth + 1, vSeen);
					}
				}
			}
			finally
			{
				aMenu.DidCloseForUser();
			}
		}

		/// <summary>One item as the console prints it: title, key equivalent, [off], [x], a submenu mark.</summary>
		public static string MenuItemLine(NSMenuItem aItem)
		{
			if (aItem.IsSeparatorItem) {
				return "---";
			}
			var sb = new StringBuilder();
			string sTitle = aItem.Title;
			if (string.IsNullOrEmpty(sTitle) && aItem.Submenu != null) {
				sTitle = aItem.Submenu.Title;
			}
			sb.Append(sTitle ?? string.Empty);
			if (!string.IsNullOrEmpty(aItem.KeyEquivalent)) {
				sb.Append("  (").Append(_KeyName(aItem)).Append(')');
			}
			if (!aItem.Enabled) {
				sb.Append(" [off]");
			}
			if (aItem.State == NSCellStateValue.On) {
				sb.Append(" [x]");
			}
			if (aItem.HasSubmenu) {
				sb.Append(" >");
			}
			return sb.ToString();
		}

		static string _KeyName(NSMenuItem aItem)
		{
			var sb = new StringBuilder();
			NSEventModifierMask nMask = aItem.KeyEquivalentModifierMask;
			if ((nMask & NSEventModifierMask.ControlKeyMask) != 0) sb.Append("ctrl+");
			if ((nMask & NSEventModifierMask.AlternateKeyMask) != 0) sb.Append("alt+");
			if ((nMask & NSEventModifierMask.ShiftKeyMask) != 0) sb.Append("shift+");
			if ((nMask & NSEventModifierMask.CommandKeyMask) != 0) sb.Append("cmd+");
			string sKey = aItem.KeyEquivalent;
			switch (sKey)
			{
				case "\r": sKey = "return"; break;
				case "\u001b": sKey = "escape"; break;
				case "\b": case "\u007f": sKey = "delete"; break;
				case " ": sKey = "space"; break;
			}
			return sb.Append(sKey).ToString();
		}
	}
}
