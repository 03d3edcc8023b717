// Stand-in for Apple's AppKit framework (BankingZV runs on Linux): the console's user commands: click, type, select, open, rightclick, pick, key, menu, choose, cancel, close.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	internal static partial class ConsoleHost
	{
		// ---- click ----

		static void Click(string sRest)
		{
			if (sRest.Length == 0) {
				Complain("click #n|text");
				return;
			}
			ScreenEntry? aEntry = FindEntry(sRest);
			if (aEntry == null) {
				return;
			}
			NSView aView = aEntry.Value.View;
			NSToolbarItem aItem = aEntry.Value.Item;
			if ((aView == null && !aItem.Enabled) || (aView is NSControl aControl && !aControl.Enabled)) {
				Complain("disabled: " + sRest);
				return;
			}
			// a toolbar item: its action (AppKit forwards an item's action to its control view), else a click on its view
			if (aItem != null && (aView == null || (aItem.HostHasAction && aView is NSControl && !(aView is NSTextField)))) {
				aItem.Activate();
				return;
			}
			ClickView(aView);
		}

		/// <summary>What a mouse click does to the view.</summary>
		public static void ClickView(NSView aView)
		{
			NSWindow aWindow = aView.Window;
			if (aWindow != null && aView.AcceptsFirstResponder()) {
				aWindow.MakeFirstResponder(aView);
			}
			switch (aView)
			{
				case NSTableRowView aRow when aRow.Superview is NSTableView aTable:
					aTable.ClickRow(aTable.RowForView(aRow));
					return;
				case NSButton aButton:   // a pop-up button's click opens its menu for `pick`
					aButton.PerformClick(aButton);
					return;
				case NSTextField aField:
					if (aField.Window != null) {
						aField.Window.MakeFirstResponder(aField);
					}
					return;
				case NSControl aControl:
					aControl.PerformClick(aControl);
					return;
			}
			// a plain view: mouse down and up at its centre
			NSEvent aDown = _MouseEvent(aView, NSEventType.LeftMouseDown, aView.Bounds.GetMidX(), aView.Bounds.GetMidY());
			aView.MouseDown(aDown);
			NSEvent aUp = _MouseEvent(aView, NSEventType.LeftMouseUp, aView.Bounds.GetMidX(), aView.Bounds.GetMidY());
			aView.MouseUp(aUp);
		}

		static NSEvent _MouseEvent(NSView aView, NSEventType nType, nfloat x, nfloat y, nint nClicks = 1)
		{
			CGPoint aInWindow = aView.ConvertPointToView(new CGPoint(x, y), null);
			var aEvent = NSEvent.MouseEvent(nType, aInWindow, 0, _Now(), aView.Window?.WindowNumber ?? 0, null, 0, nClicks, 1);
			aEvent.Window = aView.Window;
			return aEvent;
		}

		static double _Now() => Environment.TickCount64 / 1000.0;

		/// <summary>
		/// A user's command is an event for the front window: click, select, open and pick pass a left mouse-down,
		/// rightclick a right mouse-down, type a key-down through the window's SendEvent (where the program watches
		/// for activity, e.g. to keep an open wallet alive). `key` sends its own event.
		/// </summary>
		static void SendUserEvent(string sCommand)
		{
			NSEventType nType;
			switch (sCommand)
			{
				case "click": case "select": case "open": case "pick": nType = NSEventType.LeftMouseDown; break;
				case "rightclick": nType = NSEventType.RightMouseDown; break;
				case "type": nType = NSEventType.KeyDown; break;
				default: return;
			}
			NSWindow aWindow = FrontWindow();
			if (aWindow == null) {
				return;
			}
			// Unlike events from real input, this key-down has empty characters and key code 0,
			// and the mouse-down sits at the window's origin. The window learns only that the user
			// did something, not what was pressed or where.
			NSEvent aEvent = nType == NSEventType.KeyDown
				? NSEvent.KeyEvent(nType, CGPoint.Empty, 0, _Now(), aWindow.WindowNumber, null, string.Empty, string.Empty, false, 0)
				: NSEvent.MouseEvent(nType, CGPoint.Empty, 0, _Now(), aWindow.WindowNumber, null, 0, 1, 1);
			aEvent.Window = aWindow;
			try {
				aWindow.SendEvent(aEvent);
			}
			catch (Exception ex) {
				// the program's SendEvent failed: say so, the command still runs
				WriteLine("! " + ex.GetType().Name + ": " + ex.Message);
				Console.Error.WriteLine(ex);
			}
		}

		// ---- type ----

		static void TypeText(string sRest)
		{
			SplitFirst(sRest, out string sWhat, out string sText);
			if (sWhat.Length == 0) {
				Complain("type #n|text text");
				return;
			}
			NSView aView = FindView(sWhat);
			if (aView == null) {
				return;
			}
			if (aView is NSTextField aLabel && !aLabel.Editable && !Unquote(sWhat).StartsWith("#", StringComparison.Ordinal)) {
				// a label's text names the editable field that follows it (as `show` lists them)
				aView = _EditableAfter(aLabel) ?? aView;
			}
			sText = Unquote(sText);
			switch (aView)
			{
				case NSTextField aField:
					if (!aField.Enabled || !aField.Editable) {
						Complain("not editable: " + sWhat);
						return;
					}
					aField.Window?.MakeFirstResponder(aField);
					aField.TypeText(sText);
					return;
				case NSDatePicker aPicker:
					if (!aPicker.Enabled) {
						Complain("disabled: " + sWhat);
						return;
					}
					if (!DateTime.TryParse(sText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime dtDate)) {
						Complain("not a date (yyyy-mm-dd): " + sText);
						return;
					}
					aPicker.ChooseDate((NSDate)dtDate);
					return;
				case NSTextView aTextView:
					if (!aTextView.Editable) {
						Complain("not editable: " + sWhat);
						return;
					}
					aTextView.Window?.MakeFirstResponder(aTextView);
					aTextView.TypeText(sText);
					return;
			}
			Complain("not a text field: " + sWhat);
		}

		/// <summary>The first enabled editable text field or text view after the view in the front window's `show` order, or null.</summary>
		static NSView _EditableAfter(NSView aView)
		{
			List<ScreenEntry> vEntries = Entries(FrontWindow());
			int nIndex = vEntries.FindIndex(e => e.View == aView);
			for (int i = nIndex + 1; nIndex >= 0 && i < vEntries.Count; i++) {
				switch (vEntries[i].View)
				{
					case NSTextField aField when aField.Editable && aField.Enabled:
						return aField;
					case NSTextView aText when aText.Editable:
						return aText;
				}
			}
			return null;
		}

		// ---- select / open ----

		static void Select(string sRest, bool fOpen)
		{
			SplitLast(sRest, out string sWhat, out string sIndex);
			string sCommand = fOpen ? "open" : "select";
			if (sWhat.Length == 0) {
				Complain(sCommand + " #n|text n");
				return;
			}
			NSView aView = FindView(sWhat);
			if (aView == null) {
				return;
			}
			if (aView is NSControl aControl && !aControl.Enabled) {
				Complain("disabled: " + sWhat);
				return;
			}
			bool fNumber = long.TryParse(sIndex, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n);
			switch (aView)
			{
				case NSTableView aTable:
					if (!fNumber || n < 0 || n >= aTable.RowCount) {
						Complain($"no row {sIndex} (0…{aTable.RowCount - 1})");
						return;
					}
					if (fOpen) {
						aTable.DoubleClickRow((nint)n);
					}
					else {
						aTable.ClickRow((nint)n);
					}
					if (!aTable.IsRowSelected((nint)n)) {
						WriteLine("(row " + n + " was not selected)");
					}
					return;
				case NSPopUpButton aPopup when !fOpen:
					{
						nint nItem = fNumber ? (nint)n : _PopupIndexOf(aPopup, Unquote(sIndex));
						if (nItem < 0 || nItem >= aPopup.ItemCount) {
							Complain($"no item {sIndex} (0…{aPopup.ItemCount - 1})");
							return;
						}
						if (aPopup.ItemAtIndex(nItem) is NSMenuItem aItem && (!aItem.Enabled || aItem.IsSeparatorItem)) {
							Complain("disabled: " + aItem.Title);
							return;
						}
						aPopup.ChooseItem(nItem);
						return;
					}
				case NSSegmentedControl aSegmented when !fOpen:
					if (!fNumber || n < 0 || n >= aSegmented.SegmentCount) {
						Complain($"no segment {sIndex} (0…{aSegmented.SegmentCount - 1})");
						return;
					}
					if (!aSegmented.IsEnabled((nint)n)) {
						Complain("disabled: segment " + n);
						return;
					}
					// Setting the selected segment in code sends no action in AppKit. OnActivated
					// stands in for the action that a real click on the segment would send.
					aSegmented.SelectedSegment = (nint)n;
					aSegmented.OnActivated();
					return;
				case NSTabView aTabView when !fOpen:
					if (!fNumber || n < 0 || n >= aTabView.Count) {
						Complain($"no tab {sIndex} (0…{aTabView.Count - 1})");
						return;
					}
					aTabView.SelectAt((nint)n);
					return;
				case NSSlider aSlider when !fOpen:
					if (!double.TryParse(sIndex, NumberStyles.Float, CultureInfo.InvariantCulture, out double dValue)) {
						Complain("not a number: " + sIndex);
						return;
					}
					aSlider.ChooseValue(dValue);
					return;
			}
			Complain($"can't {sCommand} in {aView.GetType().Name}");
		}

		static nint _PopupIndexOf(NSPopUpButton aPopup, string sTitle)
		{
			for (nint i = 0; i < aPopup.ItemCount; i++) {
				if (TitleMatches(aPopup.ItemAtIndex(i)?.Title ?? string.Empty, sTitle)) {
					return i;
				}
			}
			return -1;
		}

		// ---- rightclick / pick ----

		static void RightClick(string sRest)
		{
			string sWhat = sRest.Trim();
			nint nRow = -1;
			// "rightclick X n": a trailing number is a row, unless X alone is the whole argument
			SplitLast(sWhat, out string sHead, out string sLast);
			if (sHead.Length > 0 && long.TryParse(sLast, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)) {
				sWhat = sHead;
				nRow = (nint)n;
			}
			if (sWhat.Length == 0) {
				Complain("rightclick #n|text [row]");
				return;
			}
			NSView aView = FindView(sWhat);
			if (aView == null) {
				return;
			}
			if (aView is NSPopUpButton aPopup) {
				if (!aPopup.Enabled) {
					Complain("disabled: " + sWhat);
					return;
				}
				aPopup.PerformClick(aPopup);
				return;
			}
			CGPoint aPoint = new CGPoint(aView.Bounds.GetMidX(), aView.Bounds.GetMidY());
			if (aView is NSTableView aTable) {
				if (nRow >= 0) {
					if (nRow >= aTable.RowCount) {
						Complain($"no row {nRow} (0…{aTable.RowCount - 1})");
						return;
					}
					CGRect aRect = aTable.RectOfRow(nRow);
					aPoint = new CGPoint(aRect.GetMidX(), aRect.GetMidY());
				}
				// In AppKit the table sets its clicked row from the mouse itself. Here the host
				// sets it before the menu is looked up: the given row, or -1 when no row was
				// named. This lets menu validation and item actions see the row. It is set back to
				// -1 once the menu has closed or none was found.
				aTable.HostSetClickedRow(nRow);
				aTable.Window?.MakeFirstResponder(aTable);
			}
			NSEvent aEvent = _MouseEvent(aView, NSEventType.RightMouseDown, aPoint.X, aPoint.Y);
			aEvent.LocationInWindow = aView.ConvertPointToView(aPoint, null);
			// a click inside a table's row: that row is the clicked row
			for (NSView v = aView.Superview; v != null; v = v.Superview) {
				if (v is NSTableView aRowsTable) {
					aRowsTable.HostSetClickedRow(aRowsTable.RowForView(aView));
					break;
				}
			}
			// the view's menu, else its superviews' (as the right click passes up the responder chain)
			NSMenu aMenu = null;
			NSView aMenuView = aView;
			for (; aMenuView != null && aMenu == null; aMenuView = aMenu == null ? aMenuView.Superview : aMenuView) {
				aMenu = aMenuView.MenuForEvent(aEvent);
				if (aMenu != null) {
					break;
				}
			}
			if (aMenu == null) {
				for (NSView v = aView; v != null; v = v.Superview) {
					(v as NSTableView)?.HostSetClickedRow(-1);
				}
				Complain("no context menu on " + sWhat);
				return;
			}
			NSMenu.PopUpContextMenu(aMenu, aEvent, aMenuView);
			for (NSView v = aView; v != null; v = v.Superview) {
				(v as NSTableView)?.HostSetClickedRow(-1);   // the menu has closed
			}
		}

		/// <summary>Prints an open menu's items, numbered (a pop-up's selected item marked *).</summary>
		static void _PrintOpenMenu(NSMenu aMenu, NSView aView)
		{
			NSPopUpButton aPopup = aView as NSPopUpButton;
			if (aPopup != null && aPopup.Menu != aMenu) {
				aPopup = null;
			}
			WriteLine($"menu{(string.IsNullOrEmpty(aMenu.Title) ? string.Empty : " \"" + aMenu.Title + "\"")} (pick Title | cancel)");
			NSMenuItem[] vItems = aMenu.Items ?? new NSMenuItem[0];
			for (int i = 0; i < vItems.Length; i++) {
				NSMenuItem aItem = vItems[i];
				if (aItem.Hidden) {
					continue;
				}
				bool fSelected = aPopup != null && !aPopup.PullsDown && aPopup.IndexOfSelectedItem == i;
				WriteLine($"  {(fSelected ? "*" : " ")}{i}: {MenuItemLine(aItem)}");
			}
		}

		/// <summary>
		/// NSMenu.PopUpMenu's host: the open menu is printed and the console runs until `pick Title` (the item's action,
		/// or for a pop-up button its choice) or `cancel`; true when an item was chosen.
		/// </summary>
		internal static bool PopUpMenu(NSMenu aMenu, NSView aView)
		{
			var aSession = new ConsoleSession { Kind = ConsoleSessionKind.Menu, Menu = aMenu, CurrentMenu = aMenu, MenuView = aView };
			_PrintOpenMenu(aMenu, aView);
			Run(aSession);
			while (aSession.CurrentMenu != null && aSession.CurrentMenu != aMenu) {
				aSession.CurrentMenu.DidCloseForUser();
				aSession.CurrentMenu = aSession.CurrentMenu.Supermenu;
			}
			NSMenuItem aItem = aSession.ChosenItem;
			if (aItem == null) {
				return false;
			}
			if (aView is NSPopUpButton aPopup && aPopup.Menu == aMenu) {
				aPopup.ChooseItem(aMenu.IndexOf(aItem));
			}
			else {
				aItem.Activate();
			}
			return true;
		}

		static void Pick(string sRest)
		{
			string sWhat = Unquote(sRest);
			ConsoleSession aSession = TopSession;
			if (aSession == null || aSession.Kind != ConsoleSessionKind.Menu) {
				Complain("no menu open (rightclick or click first)");
				return;
			}
			NSMenu aMenu = aSession.CurrentMenu;
			NSMenuItem[] vItems = aMenu.Items ?? new NSMenuItem[0];
			int nIndex = Array.FindIndex(vItems, m => !m.Hidden && !m.IsSeparatorItem && m.Title == sWhat);
			if (nIndex < 0) {
				nIndex = Array.FindIndex(vItems, m => !m.Hidden && !m.IsSeparatorItem && TitleMatches(m.Title, sWhat));
			}
			if (nIndex < 0 && int.TryParse(sWhat, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) && n >= 0 && n < vItems.Length && !vItems[n].IsSeparatorItem) {
				nIndex = n;
			}
			if (nIndex < 0) {
				Complain("no item \"" + sWhat + "\"");
				return;
			}
			NSMenuItem aItem = vItems[nIndex];
			if (!aItem.Enabled) {
				Complain("disabled: " + aItem.Title);
				return;
			}
			if (aItem.HasSubmenu) {
				aItem.Submenu.WillOpenForUser();
				aSession.CurrentMenu = aItem.Submenu;
				_PrintOpenMenu(aItem.Submenu, null);
				return;
			}
			aSession.ChosenItem = aItem;
			aSession.Stop(1);
		}

		// ---- menu ----

		static void MenuPath(string sRest)
		{
			string sPath = Unquote(sRest);
			NSMenu aMenu = NSApplication.SharedApplication.MainMenu;
			if (aMenu == null) {
				Complain("no main menu");
				return;
			}
			string[] vParts = sPath.Split('/');
			for (int i = 0; i < vParts.Length; i++)
			{
				aMenu.WillOpenForUser();
				NSMenuItem[] vItems = aMenu.Items ?? new NSMenuItem[0];
				string sPart = vParts[i].Trim();
				NSMenuItem aItem = vItems.FirstOrDefault(m => !m.Hidden && !m.IsSeparatorItem && (m.Title == sPart || (m.Submenu != null && m.Submenu.Title == sPart)))
					?? vItems.FirstOrDefault(m => !m.Hidden && !m.IsSeparatorItem && (TitleMatches(m.Title, sPart) || (m.Submenu != null && TitleMatches(m.Submenu.Title, sPart))));
				if (aItem == null) {
					_CloseMenus(aMenu);
					Complain($"no menu item \"{sPart}\" in {(i == 0 ? "the main menu" : vParts[i - 1])}");
					return;
				}
				if (!aItem.Enabled) {
					_CloseMenus(aMenu);
					Complain("disabled: " + string.Join("/", vParts, 0, i + 1));
					return;
				}
				if (i == vParts.Length - 1) {
					if (aItem.HasSubmenu) {
						// the path ends at a submenu: print it
						aItem.Submenu.WillOpenForUser();
						_PrintOpenMenu(aItem.Submenu, null);
						_CloseMenus(aItem.Submenu);
						return;
					}
					_CloseMenus(aMenu);
					aItem.Activate();
					return;
				}
				if (!aItem.HasSubmenu) {
					_CloseMenus(aMenu);
					Complain($"\"{sPart}\" has no submenu");
					return;
				}
				aMenu = aItem.Submenu;
			}
		}

		/// <summary>Closes an open menu and the menus above it.</summary>
		static void _CloseMenus(NSMenu aMenu)
		{
			for (int nGuard = 0; aMenu != null && nGuard < 50; nGuard++) {
				aMenu.DidCloseForUser();
				aMenu = aMenu.Supermenu;
			}
		}

		// ---- key ----

		static readonly Dictionary<string, (ushort Code, string Chars)> s_vKeys = new Dictionary<string, (ushort, string)>(StringComparer.OrdinalIgnoreCase)
		{
			["return"] = (36, "\r"),
			["escape"] = (53, "\u001b"),
			["up"] = (126, "\uF700"),
			["down"] = (125, "\uF701"),
			["space"] = (49, " "),
			["c"] = (8, "c"),
			["delete"] = (51, "\u007f"),
			["tab"] = (48, "\t"),
			["left"] = (123, "\uF702"),
			["right"] = (124, "\uF703"),
		};

		static void Key(string sRest)
		{
			SplitLast(sRest, out string sWhat, out string sKey);
			// "cmd+c" style modifiers
			NSEventModifierMask nMask = 0;
			string[] vParts = sKey.Split('+');
			for (int i = 0; i < vParts.Length - 1; i++) {
				switch (vParts[i].ToLowerInvariant())
				{
					case "cmd": nMask |= NSEventModifierMask.CommandKeyMask; break;
					case "shift": nMask |= NSEventModifierMask.ShiftKeyMask; break;
					case "alt": case "option": nMask |= NSEventModifierMask.AlternateKeyMask; break;
					case "ctrl": nMask |= NSEventModifierMask.ControlKeyMask; break;
				}
			}
			string sName = vParts[vParts.Length - 1];
			if (!s_vKeys.TryGetValue(sName, out var aKey)) {
				Complain("key #n|text return|escape|up|down|space|c");
				return;
			}
			if (aKey.Code == 53 && TopSession != null && TopSession.Kind == ConsoleSessionKind.Menu) {
				TopSession.Stop(0);   // escape closes an open menu
				return;
			}
			NSWindow aWindow = FrontWindow();
			if (aWindow == null) {
				Complain("no window");
				return;
			}
			// escape closes a popover
			if (aKey.Code == 53 && nMask == 0 && aWindow is NSPopover.PopoverWindow aPopoverWindow && aPopoverWindow.Popover.Behavior != NSPopoverBehavior.ApplicationDefined) {
				aPopoverWindow.Popover.Close();
				return;
			}
			// escape on a modal window, a sheet or an alert: its Cancel button
			if (aKey.Code == 53 && nMask == 0 && (_WindowRole(aWindow).Length > 0 || NSAlert.HostAlertOf(aWindow) != null)) {
				NSButton aCancel = _FindButton(aWindow, b => b.KeyEquivalent == "\u001b")
					?? _FindButton(aWindow, b => string.Equals((b.Title ?? string.Empty).Trim(), "Cancel", StringComparison.OrdinalIgnoreCase));
				if (aCancel != null) {
					aCancel.PerformClick(aCancel);
					return;
				}
			}
			NSView aView = null;
			if (sWhat.Length > 0) {
				aView = FindView(sWhat);
				if (aView == null) {
					return;
				}
				if (aView.AcceptsFirstResponder()) {
					aWindow.MakeFirstResponder(aView);
				}
			}
			else {
				aView = aWindow.FirstResponder as NSView ?? aWindow.ContentView;
			}
			var aEvent = NSEvent.KeyEvent(NSEventType.KeyDown, CGPoint.Empty, nMask, _Now(), aWindow.WindowNumber, null, aKey.Chars, aKey.Chars, false, aKey.Code);
			aEvent.Window = aWindow;
			aWindow.SendEvent(aEvent);
			// Return in a text field sends its action (without one, Return goes on to the default button)
			if (aKey.Code == 36 && nMask == 0 && aView is NSTextField aReturnField && aReturnField.Enabled && aReturnField.HostHasAction) {
				aReturnField.OnActivated();
				return;
			}
			if (aView != null && aView.PerformKeyEquivalent(aEvent)) {
				return;
			}
			// then the whole window (its default button takes Return)
			if (aWindow.ContentView != null && aWindow.ContentView != aView && aWindow.ContentView.PerformKeyEquivalent(aEvent)) {
				return;
			}
			// an alert's buttons (they are not in its panel's views)
			NSAlert aAlert = NSAlert.HostAlertOf(aWindow);
			if (aAlert != null) {
				foreach (NSButton aButton in aAlert.Buttons ?? new NSButton[0]) {
					if (aButton.PerformKeyEquivalent(aEvent)) {
						return;
					}
				}
			}
			// space presses the focused button (full keyboard access)
			if (aKey.Code == 49 && nMask == 0 && aView is NSButton aFocused && !(aView is NSPopUpButton)) {
				aFocused.PerformClick(aFocused);
				return;
			}
			aView?.KeyDown(aEvent);
		}

		static NSButton _FindButton(NSWindow aWindow, Func<NSButton, bool> fnMatch)
		{
			return Entries(aWindow).Select(e => e.View).OfType<NSButton>().FirstOrDefault(b => b.Enabled && fnMatch(b));
		}

		// ---- panels ----

		/// <summary>The open or save panel the user looks at (front first, then any running one).</summary>
		static NSSavePanel _FrontPanel()
		{
			if (FrontWindow() is NSSavePanel aFront) {
				return aFront;
			}
			for (int i = s_vSessions.Count - 1; i >= 0; i--) {
				if (s_vSessions[i].Panel != null) {
					return s_vSessions[i].Panel;
				}
			}
			return null;
		}

		static void Choose(string sRest)
		{
			NSSavePanel aPanel = _FrontPanel();
			if (aPanel == null) {
				Complain("no open or save panel");
				return;
			}
			string sPath = Unquote(sRest);
			if (sPath.Length == 0) {
				Complain("choose /path");
				return;
			}
			// A leading "~/" is expanded to the user's home folder. Any other relative path is
			// taken from the panel's current directory, when it has one. GetFullPath then resolves
			// "." and ".." parts.
			if (sPath.StartsWith("~/", StringComparison.Ordinal)) {
				sPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), sPath.Substring(2));
			}
			else if (!Path.IsPathRooted(sPath) && aPanel.DirectoryUrl?.Path is string sDir && sDir.Length > 0) {
				sPath = Path.Combine(sDir, sPath);
			}
			sPath = Path.GetFullPath(sPath);
			if (aPanel is NSOpenPanel aOpen) {
				bool fDir = Directory.Exists(sPath);
				if (!fDir && !File.Exists(sPath)) {
					Complain("no such file or folder: " + sPath);
					return;
				}
				if (fDir && !aOpen.CanChooseDirectories) {
					Complain("the panel chooses files, not folders");
					return;
				}
				if (!fDir && !aOpen.CanChooseFiles) {
					Complain("the panel chooses folders, not files");
					return;
				}
			}
			else {
				string sParent = Path.GetDirectoryName(sPath);
				if (!string.IsNullOrEmpty(sParent) && !Directory.Exists(sParent)) {
					Complain("no such folder: " + sParent);
					return;
				}
			}
			// HostAnswer stands in for the user pressing the panel's OK button with this path
			// selected. For an open panel, the path has already been checked to exist and to be a
			// file or a folder that the panel allows.
			aPanel.HostAnswer(sPath);
		}

		/// <summary>The front window's close button (the title bar's red button): PerformClose, a beep when it has none.</summary>
		static void CloseFront()
		{
			NSWindow aWindow = FrontWindow();
			if (aWindow == null) {
				Complain("no window");
				return;
			}
			aWindow.PerformClose(null);
		}

		static void Cancel()
		{
			if (TopSession != null && TopSession.Kind == ConsoleSessionKind.Menu) {
				TopSession.Stop(0);
				return;
			}
			NSSavePanel aPanel = _FrontPanel();
			if (aPanel == null) {
				Complain("no open or save panel");
				return;
			}
			// A null answer stands in for the panel's Cancel button. When a menu session is on
			// top, cancel closes that menu instead and the panel is left open.
			aPanel.HostAnswer(null);
		}
	}
}
