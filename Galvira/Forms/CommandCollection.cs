using System;
using System.Collections.Generic;

namespace Galvira.Forms
	{
	/// <summary>
	/// The commands of a window by ID: each command is made once and shared by the menus that show it.
	/// </summary>
	public class CommandCollection : IDisposable
		{
		private readonly Dictionary<string, CommandInfo> m_vCommands = new Dictionary<string, CommandInfo>();

		/// <summary>
		/// The command with this ID, or null.
		/// </summary>
		public CommandInfo Get(string sCommandID)
			{
			return m_vCommands.TryGetValue(sCommandID, out CommandInfo aCommand) ? aCommand : null;
			}

		/// <summary>
		/// Adds a command (a command with the same ID is replaced).
		/// </summary>
		public void Add(CommandInfo aCommand)
			{
			// The replaced command is not disposed here. Dispose only reaches the commands still
			// held.
			m_vCommands[aCommand.ID] = aCommand;
			}

		/// <summary>
		/// Runs the command with this ID, if there is one and it is enabled.
		/// </summary>
		public void ExecuteCommand(string sCommandID, object aContext)
			{
			// Only a Command runs; menus, dividers and unknown IDs do nothing. Its enabled state
			// is refreshed for this context before it is checked.
			if (Get(sCommandID) is Command aCommand)
				{
				aCommand.RefreshEnabledState(aContext);
				if (aCommand.IsEnabled)
					{
					aCommand.Execute(aContext);
					}
				}
			}

		/// <summary>
		/// Disposes all commands.
		/// </summary>
		public void Dispose()
			{
			foreach (CommandInfo aCommand in m_vCommands.Values)
				{
				aCommand.Dispose();
				}
			m_vCommands.Clear();
			}
		}
	}
