/*
 * Builds AppKit menus from one or more CommandStrip collections and keeps them in step with the
 * commands. The Menu getter builds the menu once on first access: either a main menu, where
 * Menu-type commands become submenus, or a drop-down whose first item is a title item. Each built
 * item is stored in m_vItems under its command ID. RefreshAll later uses that map to update
 * enabled state, title, check state and image. Commands that need a context get it from the
 * supplied delegate at the moment they run, not when the menu is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Galvira.AppBase;
using Galvira.Mac;

namespace Galvira.Forms
{
    public class MacCommandStrip : IDisposable
    {
        /// <summary>
        /// The first strip supplies the menu name and the drop-down title; every strip's commands
        /// are added.
        /// </summary>
        private CommandStrip[] m_vCommandStrip;
        private Menu m_aMenu;

        private NSMenuItem m_aMenuItem;
        private NSMenuItem m_aDropDownTopMenuItem;
        /// <summary>
        /// Maps command ID to its menu item for RefreshAll. Adding an ID twice makes Dictionary.Add
        /// throw, which stops the menu build.
        /// </summary>
        private Dictionary<string, NSMenuItem> m_vItems = new Dictionary<string, NSMenuItem>();
        private bool m_fShowIcons = true;
        private bool m_fDropDownMenu = false;
        /// <summary>
        /// Called when a layout command runs and in RefreshAll; null means commands get a null
        /// context.
        /// </summary>
        private Func<object> m_aGetContext;

        public MacCommandStrip(CommandStrip aCommandStrip, bool fDropDownMenu = false, Func<object> aGetContext = null)
        {
            m_fDropDownMenu = fDropDownMenu;
            m_vCommandStrip = new CommandStrip[] { aCommandStrip };
            m_aGetContext = aGetContext;
        }

        /// <summary>
        /// This form always builds a main menu with no context delegate.
        /// </summary>
        public MacCommandStrip(CommandStrip[] vCommandStrip)
        {
            m_vCommandStrip = vCommandStrip;
        }

        public void Dispose()
        {
            if (m_aMenu != null)
            {
                m_aMenu = null;
            }

            if (m_vCommandStrip != null)
            {
                m_vCommandStrip = null;
            }

            m_vItems.Clear();
        }

        /// <summary>
        /// Built lazily on first access and then cached, so the drop-down choice made in the
        /// constructor is fixed from then on.
        /// </summary>
        public Galvira.Mac.Menu Menu
        {
            get
            {
                if (m_aMenu == null)
                {
                    if (m_fDropDownMenu)
                    {
                        m_aMenu = _CreateDropDownMenu(m_vCommandStrip);
                    }
                    else
                    {
                        m_aMenu = _CreateMainMenu(m_vCommandStrip);
                    }
                }
                return m_aMenu;
            }
        }

        /// <summary>
        /// A parent item whose submenu is Menu, for inserting this strip into a larger menu bar;
        /// reading it builds the menu.
        /// </summary>
        public NSMenuItem MenuItem
        {
            get
            {
                if (m_aMenuItem == null)
                {
                    m_aMenuItem = new NSMenuItem();
                    m_aMenuItem.Submenu = Menu;
                }
                return m_aMenuItem;
            }
        }

        public bool ShowIcons
        {
            get
            {
                return m_fShowIcons;
            }
            set
            {

            }
        }

        /// <summary>
        /// Null until the drop-down menu has been built by reading Menu.
        /// </summary>
        public NSMenuItem DropDownTopMenuItem
        {
            get { return m_aDropDownTopMenuItem; }
        }

        /// <summary>
        /// Recursive: a Menu-type command is cast to CommandStrip and built as a submenu by the
        /// same method. Its items go into the same m_vItems map.
        /// </summary>
        Galvira.Mac.Menu _CreateMainMenu(CommandStrip[] vCommandStrips)
        {
            Galvira.Mac.Menu aMenu = new Galvira.Mac.Menu(vCommandStrips[0].Name);
            foreach (var aCommandStrip in vCommandStrips)
            {
                foreach (var aCommand in aCommandStrip)
                {
                    if (aCommand.Type == CommandInfo.CommandType.Divider)
                    {
                        aMenu.AddItem(NSMenuItem.SeparatorItem);
                        continue;
                    }

                    NSMenuItem aItem = new NSMenuItem();
                    aItem.Title = aCommand.Name;
                    // ToolTip gets an empty string in place of a null description.
                    aItem.ToolTip = aCommand.Description ?? string.Empty;

                    if (aCommand.Type == CommandInfo.CommandType.Menu)
                    {
                        aItem.Submenu = _CreateMainMenu(new CommandStrip[] { (CommandStrip)aCommand });
                        aMenu.AddItem(aItem);
                        continue;
                    }
                    
                    if (!string.IsNullOrEmpty(aCommand.IconName) && m_fShowIcons)
                    {
                        aItem.Image = _GetImage(aCommand.IconName);
                        if (aItem.Image != null)
                        {
                            // Template images are tinted by AppKit to fit the menu's appearance.
                            aItem.Image.Template = true;
                        }
                    }

                    // An item gets a key equivalent only when the shortcut produces a non-empty
                    // key code; the modifiers come from the same shortcut.
                    string sKey = aCommand.ShortcutKeys.GetKeyCode();
                    if (!string.IsNullOrEmpty(sKey))
                    {
                        aItem.KeyEquivalent = sKey;
                        aItem.KeyEquivalentModifierMask = aCommand.ShortcutKeys.GetOptionCode();
                    }
                                        
                    // CommandMain is tested first and runs with no context. Other Command objects
                    // get the context below; anything else is added disabled.
                    CommandMain aMainCommand = aCommand as CommandMain;
                    if (aMainCommand != null)
                    {
                        m_vItems.Add(aMainCommand.ID, aItem);
                        aItem.State = _ConvertState(aMainCommand.CheckedState);
                        aItem.Enabled = aMainCommand.IsEnabled;
                        aItem.Activated += delegate (object e, EventArgs o) {
                            aMainCommand.Execute();
                        };
                    }
                    else
                    {
                        Command aLayoutCommand = aCommand as Command;
                        if (aLayoutCommand != null)
                        {
                            m_vItems.Add(aLayoutCommand.ID, aItem);
                            aItem.Enabled = aLayoutCommand.IsEnabled;
                            aItem.State = _ConvertState(aLayoutCommand.CheckedState);
                            aItem.Activated += delegate (object e, EventArgs o) {
                                //
                                // Command is executed within strip, so context could have changed
                                //

                                object oCommandContext = _GetContext();
                                aLayoutCommand.Execute(oCommandContext);
                            };
                        }
                        else
                        {
                            //
                            // Disabled by default
                            //

                            aItem.Enabled = false;
                        }
                    }

                    aMenu.AddItem(aItem);
                }
            }
            return aMenu;
        }

        /// <summary>
        /// Checked becomes On, Indeterminate becomes Mixed, and any other value becomes Off.
        /// </summary>
        NSCellStateValue _ConvertState(CommandCheckedState nState)
        {
            switch (nState)
            {
                case CommandCheckedState.Checked:
                    return NSCellStateValue.On;
                case CommandCheckedState.Indeterminate:
                    return NSCellStateValue.Mixed;
                default:
                    return NSCellStateValue.Off;
            }
        }

        /// <summary>
        /// Always takes its name and title item from the first strip. Unlike the main menu,
        /// Menu-type commands are not expanded into submenus here, and icons are added regardless
        /// of ShowIcons.
        /// </summary>
        Galvira.Mac.Menu _CreateDropDownMenu(CommandStrip[] vCommandStrips)
        {
            CommandStrip aCommandStrip = vCommandStrips[0];
            Galvira.Mac.Menu aMenu = new Galvira.Mac.Menu(aCommandStrip.Name ?? string.Empty);

            //
            // The top menu item carries the title of the drop down menu. This is separate
            // from the items that are displayed as commands.
            //

            m_aDropDownTopMenuItem = new NSMenuItem(aCommandStrip.Name ?? string.Empty);
            if (aCommandStrip.IconName != null)
            {
                m_aDropDownTopMenuItem.Image = FormIconsSourceCollection.Singleton.GetTemplate18px(aCommandStrip.IconName);
            }
            // The title item is added first, ahead of every command item.
            aMenu.AddItem(m_aDropDownTopMenuItem);

            NSMutableParagraphStyle paragStyle = new NSMutableParagraphStyle();
            paragStyle.SetParagraphStyle(NSParagraphStyle.Default);
            // Clipping cuts a long title at the edge instead of wrapping it.
            paragStyle.LineBreakMode = NSLineBreakMode.Clipping;
            NSDictionary parDict = NSDictionary.FromObjectsAndKeys(new NSObject[] { paragStyle },
                new NSObject[] { NSStringAttributeKey.ParagraphStyle });
            NSAttributedString paragraphText = new NSAttributedString(aCommandStrip.Name ?? string.Empty, parDict);
            m_aDropDownTopMenuItem.AttributedTitle = paragraphText;
            
            foreach (var vCommandStrip in vCommandStrips)
            {
                foreach (var aCommand in vCommandStrip)
                {
                    if (aCommand.Type == CommandInfo.CommandType.Divider)
                    {
                        aMenu.AddItem(NSMenuItem.SeparatorItem);
                        continue;
                    }

                    NSMenuItem aItem = new NSMenuItem();
                    aItem.Title = aCommand.Name;
                    aItem.ToolTip = aCommand.Description ?? string.Empty;

                    if (!string.IsNullOrEmpty(aCommand.IconName))
                    {
                        aItem.Image = FormIconsSourceCollection.Singleton.GetTemplate18px(aCommand.IconName);
                    }

                    string sKey = aCommand.ShortcutKeys.GetKeyCode();
                    if (!string.IsNullOrEmpty(sKey))
                    {
                        aItem.KeyEquivalent = sKey;
                        aItem.KeyEquivalentModifierMask = aCommand.ShortcutKeys.GetOptionCode();
                    }

                    CommandMain aMainCommand = aCommand as CommandMain;
                    if (aMainCommand != null)
                    {
                        aItem.Enabled = aMainCommand.IsEnabled;
                        aItem.State = _ConvertState(aMainCommand.CheckedState);
                        aItem.Activated += delegate (object e, EventArgs o) {
                            // Main command doesn't need a context
                            aMainCommand.Execute();
                        };
                        m_vItems.Add(aMainCommand.ID, aItem);
                    }
                    else
                    {
                        Command aLayoutCommand = aCommand as Command;
                        if (aLayoutCommand != null)
                        {
                            m_vItems.Add(aLayoutCommand.ID, aItem);

                            aItem.Enabled = aLayoutCommand.IsEnabled;
                            aItem.State = _ConvertState(aLayoutCommand.CheckedState);
                            aItem.Activated += delegate (object e, EventArgs o) {
                                //
                                // Command is executed within strip, so context could have changed
                                //

                                object oCommandContext = _GetContext();
                                aLayoutCommand.Execute(oCommandContext);
                            };
                        } else
                        {
                            // Not enabled at all
                            aItem.Enabled = false;
                        }
                    }

                    //
                    // Add item always, whether disable or enabled.
                    //
                    aMenu.AddItem(aItem);
                }
            }
            return aMenu;
        }

        /// <summary>
        /// Evaluated at each call, so a command receives the context current when it runs.
        /// </summary>
        private object _GetContext()
        {
            return (m_aGetContext == null ? null : m_aGetContext());
        }

        private NSImage _GetImage(string iconName)
        {

            if (string.IsNullOrEmpty(iconName))
            {
                return null;
            }
            NSColor aColor = AppThemeImplBase<NSColor>.Singleton.ShinyColorTextPrimary;
            // Every icon is loaded as an 18-pixel template from the shared icon collection.
            return FormIconsSourceCollection.Singleton.GetTemplate18px(iconName);
        }

        /// <summary>
        /// Returns null for an ID that was never added, which RefreshAll treats as "nothing to
        /// update".
        /// </summary>
        NSMenuItem _GetItem(string sID)
        {
            if (m_vItems.Any(kv => kv.Key == sID))
            {
                return m_vItems[sID];
            }
            return null;
        }

        /// <summary>
        /// Passing false disables every item whatever the command reports. Example: IsEnabled true
        /// with fOverrideEnabled false gives a disabled item.
        /// </summary>
        public void RefreshAll(bool fOverrideEnabled = true)
        {
            foreach (var aCommandStrip in m_vCommandStrip)
            {
                // The context is fetched once per strip and passed to RefreshEnabledState, so
                // commands update their state before their items are read.
                object aCommandContext = _GetContext();

                // For each category in Command Strip, refresh 
                // If commands are disabled, this is reflected in Commands
                aCommandStrip.RefreshEnabledState(aCommandContext);

                // Only items enumerated directly from each strip are visited, and only those that
                // are Command objects.
                foreach (var item in aCommandStrip)
                {
                    // Is it a command
                    Command aCommand = item as Command;
                    if (aCommand == null) continue;

                    NSMenuItem aMenuItem = _GetItem(aCommand.ID);
                    if (aMenuItem != null)
                    {
                        bool fEnabled = (aCommand.IsEnabled && fOverrideEnabled);
                        aMenuItem.Enabled = fEnabled;
                        aMenuItem.Title = aCommand.Name;
                        aMenuItem.State = _ConvertState(aCommand.CheckedState);

                        if (aMenuItem != null)
                        {
                            // The image is reloaded on every refresh, which also clears it when
                            // the command has no icon name.
                            aMenuItem.Image = _GetImage(aCommand.IconName);
                        }
                    }
                }
            }

            // Rebuilds the drop-down title from the first strip's name with the same clipping
            // style as when it was built.
            if (m_aDropDownTopMenuItem != null)
            {
                NSMutableParagraphStyle paragStyle = new NSMutableParagraphStyle();
                paragStyle.SetParagraphStyle(NSParagraphStyle.Default);
                paragStyle.LineBreakMode = NSLineBreakMode.Clipping;
                NSDictionary parDict = NSDictionary.FromObjectsAndKeys(new NSObject[] { paragStyle },
                    new NSObject[] { NSStringAttributeKey.ParagraphStyle });
                NSAttributedString paragraphText = 
                    new NSAttributedString(m_vCommandStrip[0].Name ?? string.Empty, parDict);
                m_aDropDownTopMenuItem.AttributedTitle = paragraphText;
            }

        }
    }
}
