using System;
using AppKit;

namespace Galvira.Mac
	{
	/// <summary>
	/// A menu whose items keep the enabled state set by hand, and which calls <see cref="Revalidate"/> before it opens.
	/// </summary>
	public class Menu : NSMenu
		{
		private readonly MenuDelegate m_aDelegate;

		/// <summary>
		/// Creates a menu with this title.
		/// </summary>
		public Menu(string sTitle) : base(sTitle ?? string.Empty)
			{
			AutoEnablesItems = false;
			m_aDelegate = new MenuDelegate(this);
			Delegate = m_aDelegate;
			}

		/// <summary>
		/// Runs before the menu opens, so that its items can update their title, state and enabled state.
		/// </summary>
		public Action Revalidate { get; set; }

		/// <summary>
		/// The menu's delegate: runs <see cref="Revalidate"/> when the menu is about to open.
		/// </summary>
		private class MenuDelegate : NSMenuDelegate
			{
			private readonly Menu m_aMenu;

			public MenuDelegate(Menu aMenu)
				{
				m_aMenu = aMenu;
				}

			public override void MenuWillOpen(NSMenu aMenu)
				{
				m_aMenu.Revalidate?.Invoke();
				}

			public override void MenuWillHighlightItem(NSMenu aMenu, NSMenuItem aItem)
				{
				}
			}
		}
	}
