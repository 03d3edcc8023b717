using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The commands that a notification may name (<c>ModelNotification.CommandID</c>, action Command): the banking
	/// window runs them from its command collection.
	/// </summary>
	public static class CommandNotification
	{
		/// <summary>
		/// Adds to the collection each command a notification may name, unless it is there already.
		/// </summary>
		/// <param name="vCommands">The window's command collection</param>
		/// <param name="aMainWindow">The banking window</param>
		public static void ProduceAll(CommandCollection vCommands, IMainWindow aMainWindow)
		{
			if (vCommands == null)
			{
				return;
			}
			_Add(vCommands, CommandNewAcct.COMMANDID, () => new CommandNewAcct(aMainWindow));
			_Add(vCommands, CommandShowLicense.COMMANDID, () => new CommandShowLicense(aMainWindow));
			_Add(vCommands, CommandShowSettings.COMMANDID, () => new CommandShowSettings(aMainWindow));
			_Add(vCommands, CommandEditAcctList.COMMANDID, () => new CommandEditAcctList(aMainWindow));
		}

		private static void _Add(CommandCollection vCommands, string sID, System.Func<CommandInfo> fnCreate)
		{
			if (vCommands.Get(sID) == null)
			{
				vCommands.Add(fnCreate());
			}
		}
	}
}
