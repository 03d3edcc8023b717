/*
 * Mirrors a model ContextMenu as an NSMenu and keeps the two in step. The constructor walks the
 * model tree once and gives each native item an Identifier equal to its model item's ID. That ID
 * is the only link between the trees: clicks and validation use it to find model items, and name,
 * enabled and icon changes use it to find native items. Enabled states are refreshed from the
 * selection function before the menu opens, and during validation while no menu is open.
 * RemoveHandlers undoes the wiring in both directions and runs on the main thread on dispose.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
	public class ModelContextMenuMac : NSObject, INSMenuDelegate
	{
		private NSMenu m_aMenu;
		private ContextMenu m_aModelMenu;
		private Func<ModelObjectList> m_fnGetSelectedObjects;
		/// <summary>
		/// Counts menuWillOpen: calls not yet matched by menuDidClose:. Zero means the menu is
		/// closed.
		/// </summary>
		private int m_nMenusOpen;

		/*
		 * Constructors
		 */

		public ModelContextMenuMac(ContextMenu aModelMenu, Func<ModelObjectList> fnGetSelectedObjects)
		{
			m_aModelMenu = aModelMenu;
			m_fnGetSelectedObjects = fnGetSelectedObjects;
			m_aMenu = new NSMenu();
			m_aMenu.Title = aModelMenu.Name ?? string.Empty;
			// As delegate, this object receives menuWillOpen: and menuDidClose:, which drive
			// m_nMenusOpen and the enabled-state refresh.
			m_aMenu.Delegate = this;
			
			_CreateMenu(m_aMenu, aModelMenu);
		}

		/*
		 * Instance methods
		 */
		protected override void Dispose(bool disposing)
		{
			// AppKit objects belong on the main thread and Dispose can run elsewhere, so the
			// unhooking is marshalled there.
			NSThread.Current.InvokeOnMainThread(RemoveHandlers);
			base.Dispose(disposing);
		}

		public void RemoveHandlers()
		{
			// Clearing Target and Action stops native items calling back into this object. Menu
			// returns null afterwards.
			if (m_aMenu != null)
			{
				foreach (var aMenuItem in m_aMenu.Items ?? new NSMenuItem[0])
				{
					aMenuItem.Target = null;
					aMenuItem.Action = null;
				}

				m_aMenu.Delegate = null;
				m_aMenu = null;
			}

			// Model handlers are removed only when the model menu has items. The field is then
			// cleared, so ModelMenu returns null.
			if (m_aModelMenu != null && m_aModelMenu.Count > 0)
			{
				_RemoveModelHandlers(m_aModelMenu);

				m_aModelMenu = null;
			}
		}

		/*
		 * Instance properties
		 */

		public NSMenu Menu
		{
			get { return m_aMenu; }
		}

		public ContextMenu ModelMenu
		{
			get { return m_aModelMenu; }
		}

		/*
		 * Event handlers
		 */

		private void _ModelItem_EnabledChanged(object sender, EventArgs e)
		{
			var aMenuItem = (ContextMenuItem)sender;
			// Finds the native twin by the shared ID, searching submenus too.
			var aMenuItemMac = _FindMenuItem(aMenuItem.ID, m_aMenu);
			aMenuItemMac.Enabled = aMenuItem.IsEnabled;
		}

		private void _ModelItem_NameChanged(object sender, EventArgs e)
		{
			var aMenuItem = (ContextMenuItem)sender;
			var aMenuItemMac = _FindMenuItem(aMenuItem.ID, m_aMenu);
			aMenuItemMac.Title = aMenuItem.Name;
		}

		private void _ModelItem_IconChanged(object sender, EventArgs e)
		{
			ContextMenuItem sourceItem = (ContextMenuItem)sender;
			var targetItem = _FindMenuItem(sourceItem.ID, m_aMenu);
			targetItem.Image = _GetIcon(sourceItem);
		}

		/*
		 * Private methods
		 */

		private void _RemoveModelHandlers(CommandStrip aModelMenu)
		{
			// Recurses into submenus, so handlers attached at any depth are removed.
			foreach (CommandInfo aMenuItem in aModelMenu)
			{
				aMenuItem.NameChanged -= _ModelItem_NameChanged;

				var aMenuitemModel = aMenuItem as CommandMain;
				if (aMenuitemModel != null)
					aMenuitemModel.EnabledChanged -= _ModelItem_EnabledChanged;

				var aContextItem = aMenuItem as ContextMenuItem;
				if (aContextItem != null)
					aContextItem.IconChanged -= _ModelItem_IconChanged;

				var aSubmenu = aMenuItem as CommandStrip;
				if (aSubmenu != null)
					_RemoveModelHandlers(aSubmenu);
			}
		}

		private void _CreateMenu(NSMenu aMenu, CommandStrip aModelMenu)
		{
			foreach (CommandInfo aMenuItem in aModelMenu)
			{
				if (aMenuItem.Type == CommandInfo.CommandType.Separator)
				{
					NSMenuItem.SeparatorItem.Identifier = aMenuItem.ID;
					aMenu.AddItem(NSMenuItem.SeparatorItem);
					continue;
				}

				if (aMenuItem.Type == CommandInfo.CommandType.Submenu)
				{
					var aMenuItemPopup = new NSMenuItem(aMenuItem.Name);
					aMenuItemPopup.Identifier = aMenuItem.ID;
					aMenuItemPopup.Submenu = new NSMenu(aMenuItem.Name ?? string.Empty);
					// Builds the child menu recursively. The submenu entry itself gets no target
					// or action.
					_CreateMenu(aMenuItemPopup.Submenu, aMenuItem as CommandStrip);
					aMenu.AddItem(aMenuItemPopup);
					continue;
				}

				string sMenuText = aMenuItem.Name;

				// For example, a model name of Export with OpensDialog set shows as Export....
				if (aMenuItem.OpensDialog)
				{
					sMenuText += "...";
				}

				var aMenuItemMac = new NSMenuItem(sMenuText);
				// The key code and modifier mask come from the model's shortcut. With no key code,
				// the item gets no key equivalent.
				string sShortcutKey = aMenuItem.ShortcutKeys.GetKeyCode();

				if (!string.IsNullOrEmpty(sShortcutKey))
				{
					aMenuItemMac.KeyEquivalent = sShortcutKey;
					aMenuItemMac.KeyEquivalentModifierMask = aMenuItem.ShortcutKeys.GetOptionCode();
				}

				// Only CommandMain items carry an enabled state to copy and track.
				var aMenuitemModel = aMenuItem as CommandMain;

				if (aMenuitemModel != null)
				{
					aMenuitemModel.EnabledChanged += _ModelItem_EnabledChanged;
					aMenuItemMac.Enabled = aMenuitemModel.IsEnabled;
				}

				aMenuItem.NameChanged += _ModelItem_NameChanged;
				aMenuItemMac.Identifier = aMenuItem.ID;
				aMenuItemMac.Image = _GetIcon(aMenuItem);
				aMenuItemMac.Target = this;
				// The selector matches the Export on _MenuItem_Clicked, so clicks come back to
				// this object with the native item as argument.
				aMenuItemMac.Action = new ObjCRuntime.Selector("MenuItem_Clicked:");
				aMenu.AddItem(aMenuItemMac);
			}
		}

		private void _SetupShortCutKey(NSMenuItem aMenuItem, CommandShortcutKey nShortCutKeys)
		{
			if (nShortCutKeys == CommandShortcutKey.None)
				return;

			if (nShortCutKeys == CommandShortcutKey.F2 || nShortCutKeys == CommandShortcutKey.Delete)
				return;

			// Masks off modifiers and maps only the letters A to Z, in lowercase. None, F2 and
			// Delete return before that.
			CommandShortcutKey nKey = (nShortCutKeys & CommandShortcutKey.KeyCode);

			if (nKey != CommandShortcutKey.None && (int)nKey >= 'A' && (int)nKey <= 'Z')
			{
				aMenuItem.KeyEquivalent = nKey.ToString().ToLower();
			}
		}

		[Export("menuWillOpen:")]
		public void MenuWillOpen(NSMenu aMenu)
		{
			// Only an open with no earlier open still unclosed raises WillOpen and refreshes the
			// whole tree from the current selection.
			if (m_nMenusOpen < 1)
			{
				if (WillOpen != null)
				{
					WillOpen(this, EventArgs.Empty);
				}

				ModelObjectList aSelectedObjects = m_fnGetSelectedObjects();
				m_aModelMenu.RefreshEnabledState(aSelectedObjects);
			}

			m_nMenusOpen++;
		}

		[Export("menuDidClose:")]
		public void MenuDidClose(NSMenu aMenu)
		{
			m_nMenusOpen--;
		}

		[Export("MenuItem_Clicked:")]
		private void _MenuItem_Clicked(NSMenuItem aMenuItem)
		{
			// Maps the native item back through its Identifier. Only Command objects run, and they
			// receive the current selection.
			CommandInfo aCommand = _FindItem(aMenuItem.Identifier, m_aModelMenu);
			var aCommandModel = aCommand as Command;

			if (aCommandModel != null)
			{
				ModelObjectList aSelectedObjects = m_fnGetSelectedObjects();
				aCommandModel.Execute(aSelectedObjects);
			}
		}

		[Export("validateMenuItem:")]
		private bool _ValidateMenuItem(NSMenuItem aMenuItem)
		{
			CommandInfo aCommand = _FindItem(aMenuItem.Identifier, m_aModelMenu);

			// When no menu is open, for example while a key equivalent is checked, validation
			// refreshes this one item itself. While a menu is open, MenuWillOpen has already
			// refreshed the tree.
			if (m_nMenusOpen < 1)
			{
				ModelObjectList aSelectedObjects = m_fnGetSelectedObjects();
				var aMenuModel = aCommand as ContextMenu;

				if (aMenuModel != null)
				{
					aMenuModel.RefreshEnabledState(aSelectedObjects);
				}

				var aMenuItemModel = aCommand as ContextMenuItem;

				if (aMenuItemModel != null)
				{
					aMenuItemModel.RefreshEnabledState(aSelectedObjects);
				}
			}

			var aCommandModel = aCommand as Command;
			// Items that are missing or are not Command objects validate as disabled.
			return (aCommandModel != null && aCommandModel.IsEnabled);
		}

		private NSMenuItem _FindMenuItem(string sID, NSMenu aMenu)
		{
			// Depth-first: the first match wins, and null comes back when nothing matches.
			foreach (var aMenuItem in aMenu.Items)
			{
				if (aMenuItem.Identifier == sID)
				{
					return aMenuItem;
				}

				if (aMenuItem.Submenu != null)
				{
					var aFoundMenuItem = _FindMenuItem(sID, aMenuItem.Submenu);

					if (aFoundMenuItem != null)
						return aFoundMenuItem;
				}
			}

			return null;
		}

		/// <summary>
		/// Same depth-first order as _FindMenuItem, over the model tree, descending into any
		/// CommandStrip.
		/// </summary>
		private CommandInfo _FindItem(string sID, CommandStrip aMenu)
		{
			foreach (CommandInfo aMenuItem in aMenu)
			{
				if (aMenuItem.ID == sID)
				{
					return aMenuItem;
				}

				CommandStrip aMenuItemStrip = aMenuItem as CommandStrip;

				if (aMenuItemStrip != null)
				{
					CommandInfo aInfoItem = _FindItem(sID, aMenuItemStrip);

					if (aInfoItem != null)
						return aInfoItem;
				}
			}

			return null;
		}

		private NSImage _GetIcon(CommandInfo aInfoItem)
		{
			string sIconName = aInfoItem.IconName;

			// Items without an icon name get no image.
			if (string.IsNullOrEmpty(sIconName))
				return null;

			var aImage = FormIconsSourceCollection.Singleton.GetTemplate18px(sIconName);
			return aImage; // already sized at 18x18
		}

		private NSImage _ResizeImage(NSImage aImage)
		{
			if (aImage != null)
			{
				// Scales the image to 18 by 18 and marks it as a template, so AppKit tints it for
				// the menu's appearance.
				aImage = Image.Resize(aImage, new CGSize(18, 18));
				aImage.Template = true;
				return aImage;
			}

			return aImage;
		}

		/*
		 * Events
		 */

		public event EventHandler WillOpen; // Fired when we are about to open a menu

		/*
		 * INSMenuDelegate methods
		 */

		public void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
		{
		}
	}
}
