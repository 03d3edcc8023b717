using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Galvira.Forms
{
	/// <summary>
	/// Command strip class
	/// </summary>
    public class CommandStrip : Command, IReadOnlyList<CommandInfo>
    {
		//Members
		private List<CommandInfo> m_vCommands;
		/// <summary>
		/// This marks a pending divider. AddDivider sets it and the next Add emits it, so
		/// AddDivider never leaves a leading, trailing or doubled divider.
		/// </summary>
		private bool m_fWantsDivider;

		public event EventHandler? CommandsCreated;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sMenuID">Menu ID</param>
		/// <param name="aHost">Form host</param>
		public CommandStrip(string sMenuID,IFormHost? aHost) : 
			base(sMenuID,aHost,CommandType.Menu)
		{
			m_vCommands = [];
			// OnCreate is virtual and runs from this constructor, so an override runs before the
			// derived constructor body and sees its fields uninitialised.
			OnCreate();
		}

		/// <summary>
		/// Dispose resources
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// Children are only removed from the list here, not disposed.
			m_vCommands.Clear();
			CommandsCreated = null;
		}

		/// <summary>
		/// Create the commands of this strip
		/// </summary>
		public virtual void OnCreate()
		{
		}

		/// <summary>
		/// Get number of commands
		/// </summary>
		public int Count
		{
			get
			{ 
				return m_vCommands.Count; 
			}
		}

		/// <summary>
		/// Get command
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		public CommandInfo this[int nIndex]
		{
			get
			{
				return m_vCommands[nIndex];
			}
		}

		/// <summary>
		/// Add command
		/// </summary>
		/// <param name="aCommand"></param>
		public void Add(CommandInfo aCommand)
		{
			// Add(A), AddDivider(), AddDivider(), Add(B) yields A, divider, B.
			if (m_fWantsDivider)
			{
				m_vCommands.Add(new CommandDivider());
				m_fWantsDivider = false;
			}

			m_vCommands.Add(aCommand);
		}

		/// <summary>
		/// Add divider
		/// </summary>
		public void AddDivider()
		{
			//Divider only if commands exist
			if (m_vCommands.Count > 0)
			{
				m_fWantsDivider = true;
			}
		}

		/// <summary>
		/// Add strip
		/// </summary>
		/// <param name="aCommandStrip"></param>
		public void AddStrip(CommandStrip aCommandStrip)
		{
			// Items go through Add, so a pending divider here precedes the first item. The same
			// instances then belong to both strips.
			foreach (CommandInfo aCommandInfo in (IReadOnlyList<CommandInfo>)aCommandStrip)
			{
				Add(aCommandInfo);
			}
		}

		/// <summary>
		/// Get command by its command ID
		/// </summary>
		/// <param name="sCommandID"></param>
		/// <returns></returns>
		public CommandInfo? Get(string sCommandID)
		{
			foreach (CommandInfo aCommandInfo in m_vCommands)
			{
				// The search is depth-first. A direct ID match wins before that item's submenu is
				// searched. A Menu item that is not a CommandStrip makes the cast throw.
				if (aCommandInfo.ID == sCommandID)
					return aCommandInfo;

				if (aCommandInfo.Type == CommandType.Menu)
				{
					CommandInfo? aLookupCommandInfo = ((CommandStrip)aCommandInfo).Get(sCommandID);
					if (aLookupCommandInfo != null)
						return aLookupCommandInfo;
				}
			}

			return default(CommandInfo);
		}

		/// <summary>
		/// Find command by its shortcut key
		/// </summary>
		/// <param name="nShortcutKey">Shortcut key</param>
		/// <returns></returns>
		public CommandInfo? FindShortcutKey(CommandShortcutKey nShortcutKey)
		{
			foreach (CommandInfo aCommandInfo in m_vCommands)
			{
				if (aCommandInfo.ShortcutKeys == nShortcutKey)
					return aCommandInfo;

				if (aCommandInfo.Type == CommandType.Menu)
				{
					CommandInfo? aLookupCommandInfo = ((CommandStrip)aCommandInfo).FindShortcutKey(nShortcutKey);
					if (aLookupCommandInfo != null)
						return aLookupCommandInfo;
				}
			}

			return null;
		}

		/// <summary>
		/// Find command by its command caption access key
		/// </summary>
		/// <param name="chAccessKey">Caption access key</param>
		/// <returns></returns>
		public CommandInfo? FindCaptionAccessKey(char chAccessKey)
		{
			// Only direct children are checked, so access keys need to be unique within one strip
			// level, not across submenus.
			foreach (CommandInfo aCommandInfo in m_vCommands)
			{
				if (aCommandInfo.MatchCaptionAccessKey(chAccessKey))
					return aCommandInfo;
			}

			return null;
		}

		/// <summary>
		/// Assign caption access key to commands witout them automatically
		/// </summary>
		/// <param name="fRecursive"></param>
		public void AssignCaptionAccessKeys(bool fRecursive)
		{
			foreach (CommandInfo aCommandInfo in m_vCommands)
			{
				// Submenus are handled before the item itself.
				if (fRecursive && aCommandInfo.Type == CommandType.Menu)
				{
					((CommandStrip)aCommandInfo).AssignCaptionAccessKeys(fRecursive);
				}

				if (aCommandInfo.Type != CommandType.Divider && !aCommandInfo.HasCaptionAccessText)
				{
					string sCaption = aCommandInfo.Name;
					if (!string.IsNullOrEmpty(sCaption))
					{
						// "_" goes before the first letter or digit not already used in this
						// strip. For "Open" with O taken, this gives "O_pen". If no character is
						// free, nothing is assigned.
						for (int nIndex = 0; nIndex < sCaption.Length; nIndex++)
						{
							// Only ASCII A–Z and 0–9 qualify, compared in invariant upper case.
							char chChar = char.ToUpperInvariant(sCaption[nIndex]);
							if ((chChar >= 'A' && chChar <= 'Z') || (chChar >= '0' && chChar <= '9'))
							{
								CommandInfo? aLookupCommandInfo = FindCaptionAccessKey(chChar);
								if (aLookupCommandInfo == null)
								{
									aCommandInfo.AutoCaptionAccessText = sCaption.Substring(0, nIndex) + "_" + sCaption.Substring(nIndex);
									break;
								}
							}
						}
					}
				}
			}
		}

		#region IEnumerator<T> implementation

		/// <summary>
		/// Get enumerator
		/// </summary>
		/// <returns></returns>
		public IEnumerator<CommandInfo> GetEnumerator()
		{
			return m_vCommands.GetEnumerator();
		}

		/// <summary>
		/// Get enumerator
		/// </summary>
		/// <returns></returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_vCommands.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Get filtered commands
		/// </summary>
		/// <param name="vsExcludeCommandIDs">Command IDs to exclude</param>
		/// <returns>Array of commands</returns>
		public CommandInfo[] GetFilteredCommands(string[]? vsExcludeCommandIDs)
		{
			// With no exclusions, the result is a copy of the whole list, dividers included.
			if (vsExcludeCommandIDs == null || vsExcludeCommandIDs.Length == 0)
				return m_vCommands.ToArray();

			List<CommandInfo> vCommandInfos = [];
			bool fWantsDivider = false;

			foreach (CommandInfo aCommandInfo in m_vCommands)
			{
				if (Array.IndexOf(vsExcludeCommandIDs, aCommandInfo.ID) < 0)
				{
					// Existing dividers are dropped and fresh ones inserted only between kept
					// commands, so exclusions leave no leading, doubled or trailing divider.
					if (aCommandInfo.Type == CommandType.Divider)
					{
						if (vCommandInfos.Count > 0)
							fWantsDivider = true;
					}
					else
					{
						if (fWantsDivider)
						{
							vCommandInfos.Add(new CommandDivider());
							fWantsDivider = false;
						}

						vCommandInfos.Add(aCommandInfo);
					}
				}
			}

			return vCommandInfos.ToArray();
		}

		/// <summary>
		/// Refresh command's isEnabled property
		/// </summary>
		/// <param name="aContext"></param>
		public override void RefreshEnabledState(object? aContext)
		{
			// The strip is enabled if at least one child Command is enabled. Every child is still
			// refreshed. An empty strip, or one holding only dividers, becomes disabled.
			bool fIsEnabled = false;
			foreach (CommandInfo aCommandInfo in m_vCommands)
			{
				Command? aCommand = aCommandInfo as Command;
				if (aCommand != null)
				{
					aCommand.RefreshEnabledState(aContext);
					if (!fIsEnabled && aCommand.IsEnabled)
					{
						fIsEnabled = true;	// Got 1 enabled command, so the menu is enabled
					}
				}
			}

			SetEnabled(fIsEnabled);
		}

		/// <summary>
		/// Execute command strip
		/// </summary>
		/// <param name="aContext"></param>
		public sealed override void Execute(object? aContext)
		{
			// A strip only holds commands and cannot be executed itself.
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Recreate commands
		/// </summary>
		public void RecreateCommands()
		{
			// The order is clear, rebuild, then notify, so CommandsCreated handlers see the new
			// list.
			ClearCommands();
			OnCreate();
			OnCommandsCreated(EventArgs.Empty);
		}

		/// <summary>
		/// Clear commands
		/// </summary>
		public virtual void ClearCommands()
		{
			m_vCommands.Clear();
			// The pending divider is reset so it does not carry into the rebuilt list.
			m_fWantsDivider = false;
		}

		/// <summary>
		/// On commands created
		/// </summary>
		/// <param name="e">Event args</param>
		protected virtual void OnCommandsCreated(EventArgs e)
		{
			if (CommandsCreated != null) CommandsCreated(this, e);
		}
	}
}
