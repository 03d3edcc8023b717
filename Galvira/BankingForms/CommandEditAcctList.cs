using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Opens the editor of accounts and groups.
	/// </summary>
	public class CommandEditAcctList : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandEditAcctList";

		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the command of the banking window.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public CommandEditAcctList(IMainWindow aMainWindow) : base(COMMANDID, aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			Name = Txt.Get(COMMANDID + "_Name");
			OpensDialog = true;
			SetEnabled(true);
		}

		/// <summary>
		/// Opens the editor of accounts and groups.
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.CommandEditAcctList();
		}
	}
}
