using System;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The banking window's commands are made once: a menu takes a command from the window's collection, or makes it
	/// and adds it there.
	/// </summary>
	internal static class BankingCommands
	{
		/// <summary>
		/// The command of the ID from the collection, else a new one (added to the collection when there is one).
		/// </summary>
		public static CommandInfo Get(CommandCollection vCommands, string sID, Func<CommandInfo> fnCreate)
		{
			CommandInfo aCommand = vCommands?.Get(sID);
			if (aCommand == null)
			{
				aCommand = fnCreate();
				vCommands?.Add(aCommand);
			}
			return aCommand;
		}
	}
}
