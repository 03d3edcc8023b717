using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Closes the banking window, which closes the wallet and brings the start window back.
	/// </summary>
	public class CommandAppLogout : CommandMain
	{
		/// <summary>The command's ID.</summary>
		public const string COMMANDID = "CommandAppLogout";

		private readonly IMainWindow m_aMainWindow;

		/// <summary>
		/// Creates the command of the banking window.
		/// </summary>
		/// <param name="aMainWindow">The banking window</param>
		public CommandAppLogout(IMainWindow aMainWindow) : base(COMMANDID, aMainWindow)
		{
			m_aMainWindow = aMainWindow;
			Name = Txt.Get(COMMANDID + "_Name");
			SetEnabled(true);
		}

		/// <summary>
		/// Closes the banking window, which closes the wallet and brings the start window back.
		/// </summary>
		public override void Execute()
		{
			m_aMainWindow.CommandAppLogout();
		}
	}
}
