using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Adds an offline account (name, IBAN, currency, opening balance).
	/// </summary>
	public class CommandNewAcct : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandNewAcct";

		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the command of the banking window.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public CommandNewAcct(IMainWindow aMainWindow) : base(COMMANDID, aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			Name = Txt.Get(COMMANDID + "_Name");
			OpensDialog = true;
			IconName = "ToolNewAcct";
			SetEnabled(true);
		}

		/// <summary>
		/// Adds an offline account (name, IBAN, currency, opening balance).
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.NewAccount();
		}
	}
}
